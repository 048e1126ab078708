/*
 * One file (or folder) in the app's internal storage, addressed by a path relative to it. The
 * platform fills in AbsolutePath and the file operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Files
{
    public abstract class AbsInternalFileManager
    {
        protected AbsInternalFileManager(string filePath)
        {
        }

        public string AbsolutePath { get; protected set; }

        public abstract Task WriteLineToFile(string line);
        public abstract Task<string> ReadAllText();
        public abstract bool Exists();
        public abstract bool ExistsDirectory();
        public abstract Task<byte[]> GetBytes();
        public abstract Task WriteBytes(byte[] data);
        public abstract Task WriteBytes(byte[] data, int offset);
        public abstract Task WriteBytes(byte[] data, int offset, int count);
        /// <summary>
        /// Keeps the last newSize bytes of the file.
        /// </summary>
        public abstract Task ResizeFile(int newSize);
        /// <summary>
        /// Throws FileNotFoundException for a missing file.
        /// </summary>
        public abstract long Length { get; }
        public abstract Task Move(string newFilePath);
        public abstract Task Delete();
        public abstract Task DeleteDirectory(bool recursive = false);
        /// <summary>
        /// Creates the folder that holds the file.
        /// </summary>
        public abstract void CreateDirectory();
        public abstract void CreateFile();
        public abstract Task CreateAndWriteBytes(byte[] data);
        public abstract Task CreateAndWriteBytes(byte[] data, int offset);
        public abstract Task CreateAndWriteBytes(byte[] data, int offset, int count);
        public abstract Task CopyToExternalStorage();
        public abstract Task<IEnumerable<string>> FileList();
        public abstract Task<IEnumerable<string>> DirectoryList();

        /// <summary>
        /// The last count lines (records) of the file.
        /// </summary>
        public virtual async Task<string> ReadFromEnd(int count)
        {
            var lines = (await ReadAllText()).Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None).ToList();
            if (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
            {
                lines.RemoveAt(lines.Count - 1);
            }
            return string.Join(Environment.NewLine, lines.Skip(Math.Max(0, lines.Count - count)));
        }
    }
}
