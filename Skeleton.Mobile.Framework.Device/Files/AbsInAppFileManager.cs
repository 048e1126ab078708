/*
 * Read-only access to the files bundled with the app (assets), by path.
 */
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Files
{
    /// <summary>
    /// Droid.Device casts its instance of this class to IContextTool, so an implementation used
    /// there must also implement IContextTool, or construction of the Device fails.
    /// </summary>
    public abstract class AbsInAppFileManager
    {
        public abstract Task<string> ReadAllText(string filePath);
        public abstract Task<string[]> ReadAllLines(string filePath);
        public abstract Task<string[]> ReadAllLines(string filePath, string encodingName);
        public abstract bool ExistsDirectory(string path);
        public abstract bool Exists(string filePath);
        public abstract Task<byte[]> GetBytes(string filePath);
        public abstract long GetLength(string filePath);
    }
}
