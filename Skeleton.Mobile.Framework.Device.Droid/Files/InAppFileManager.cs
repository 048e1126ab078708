/*
 * Reads files bundled in the app package through the AssetManager of the held Context, giving
 * text, lines, raw bytes and existence checks. Each path is relative to the assets root, and each
 * call opens and closes its own stream. RefreshContext swaps the Context used by later calls, so
 * one instance can outlive a Context change. The length of an asset cannot be asked for and
 * throws.
 */
using Android.Content;
using Java.IO;
using Skeleton.Mobile.Framework.Device.Droid.ContextTools;
using Skeleton.Mobile.Framework.Device.Files;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Droid.Files
{
    public class InAppFileManager : AbsInAppFileManager, IContextTool
    {
        Context context;

        public InAppFileManager(Context context)
        {
            this.context = context;
        }

        public void RefreshContext(Context context)
        {
            this.context = context;
        }

        public override async Task<string> ReadAllText(string filePath)
        {
            // Without an encoding, StreamReader reads UTF-8 and switches encoding if the stream
            // starts with a byte order mark.
            using (var reader = new System.IO.StreamReader(context.Assets.Open(filePath)))
            {
                return await reader.ReadToEndAsync();
            }
        }

        public override async Task<string[]> ReadAllLines(string filePath, string encodingName)
        {
            List<string> output = new List<string>();
            // encodingName is resolved by Encoding.GetEncoding, so it must be a name that method
            // knows, such as "utf-8". An unknown name throws.
            using (var reader = new System.IO.StreamReader(context.Assets.Open(filePath), System.Text.Encoding.GetEncoding(encodingName)))
            {
                // Lines are read until EndOfStream and come back without their line breaks. An
                // empty asset gives an empty array.
                while (!reader.EndOfStream)
                {
                    output.Add(await reader.ReadLineAsync());
                }
            }
            return output.ToArray();
        }

        public override async Task<string[]> ReadAllLines(string filePath)
        {
            List<string> output = new List<string>();
            using (var reader = new System.IO.StreamReader(context.Assets.Open(filePath)))
            {
                while (!reader.EndOfStream)
                {
                    output.Add(await reader.ReadLineAsync());
                }
            }
            return output.ToArray();
        }

        public override bool ExistsDirectory(string path)
        {
            // AssetManager.List returns the entries under path. An existing but empty folder, or a
            // plain file, therefore reports false.
            return context.Assets.List(path).Length > 0;
        }

        public override bool Exists(string filePath)
        {
            System.IO.Stream stream = null;

            bool output;
            // Opening the asset is the only existence test. The Java IOException thrown for a
            // missing path becomes false, and a stream opened on success is closed right after.
            try
            {
                stream = context.Assets.Open(filePath);
                output = true;
            }      
            catch (IOException)
            {
                output = false;
            }

            stream?.Dispose();
            return output;
        }

        public override async Task<byte[]> GetBytes(string filePath)
        {         
            using (var reader = context.Assets.Open(filePath))
            {
                using (var output = new System.IO.MemoryStream())
                {
                    // The whole asset is copied into memory, so the array length equals the asset
                    // size.
                    await reader.CopyToAsync(output);
                    return output.ToArray();
                }
            }
        }        

        public override long GetLength(string filePath)
        {
            // No length is offered here. A caller can read GetBytes and take the length of the
            // array instead.
            throw new System.NotSupportedException();
        }        
    }
}
