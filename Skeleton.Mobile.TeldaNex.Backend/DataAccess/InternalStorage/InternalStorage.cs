/*
 * Puts data into the device's internal file storage. CopyFilesToInternalStorage maps each embedded
 * resource under the ProjectData prefix back to a folder path and copies it only when missing, so
 * existing files are kept. CopyTo overwrites a named file with given bytes.
 */
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Tools.Stream;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.InternalStorage
{
    static class InternalStorage
    {
        private const string DataAssetsFolder = "Skeleton.Mobile.TeldaNex.Backend.Assets.ProjectData.";


        public static async Task CopyFilesToInternalStorage()
        {
            var assembly = typeof(InternalStorage).GetTypeInfo().Assembly;
            var fileNames = (from resourceName in assembly.GetManifestResourceNames() where resourceName.StartsWith(DataAssetsFolder) select resourceName).ToArray();

            foreach (var file in fileNames)
            {
                // Resource names join folders with dots, so every dot becomes a slash and then
                // only the last slash is turned back into the extension dot; for example
                // pages.cs_CZ.about.index.html becomes pages/cs_CZ/about/index.html.
                string newFileName = file.Replace(DataAssetsFolder, "").Replace(".", "/");
                
                int lastIndex = newFileName.LastIndexOf('/');

                string newFile = newFileName.Remove(lastIndex, 1).Insert(lastIndex, ".");
                await CopyFileIfNotExist(CheckCustomPagePath(newFile), file);
            }
        }

        private static string CheckCustomPagePath(string newFileName)
        {
            string[] name = newFileName.Split('/');
            // The path needs at least four segments and a five-character second segment containing
            // an underscore; for example, pages/cs_CZ/about/index.html becomes
            // pages/cs-CZ/about/index.html.
            if (name.Length >= 4 && name[1].Contains("_") && name[1].Length == 5)
            {
                name[1] = name[1].Replace("_", "-");
                newFileName = string.Join("/", name);
            }
            return newFileName;
        }


        public static async Task CopyTo(byte[] data, string fileName)
        {
            AbsInternalFileManager dataManager = Device.Instance.GetInternalFileManager(fileName);
            // The existing file is deleted first, so the new bytes replace it rather than being
            // added to it.
            if (dataManager.Exists())
            {
                await dataManager.Delete();
            }
            await dataManager.CreateAndWriteBytes(data);
        }

        private static async Task CopyFileIfNotExist(string newFile, string assetsFile)
        {
            AbsInternalFileManager dataManager = Device.Instance.GetInternalFileManager(newFile);
            // An existing file is never overwritten by the embedded copy.
            if (!dataManager.Exists())
            {
                using Stream localDataStream = typeof(InternalStorage).GetTypeInfo().Assembly.GetManifestResourceStream(assetsFile);
                await dataManager.CreateAndWriteBytes(localDataStream.GetByteArray());
            }
        }
    }
}
