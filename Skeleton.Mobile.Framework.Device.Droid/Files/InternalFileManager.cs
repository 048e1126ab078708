/*
 * Manages one file or folder inside the app's private files directory, with its path fixed at
 * construction as FilesDir joined with the given relative path. A SemaphoreSlim with one slot
 * serialises the operations of this instance, so a write, read, move or delete never overlaps
 * another through the same object. Synchronous members block on the semaphore and asynchronous
 * ones await it. Blocking stream work runs inside Task.Run so the caller's thread is freed.
 * Separate instances for the same path each have their own semaphore and do not exclude one
 * another.
 */
using Android.Content;
using Java.IO;
using Skeleton.Mobile.Framework.Device.Files;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Droid.Files
{
    class InternalFileManager : AbsInternalFileManager
    {
        Context context;

        /// <summary>
        /// The semaphore has one slot. Each guarded member takes it and gives it back in finally,
        /// so an exception cannot leave it held. It is not reentrant, so a member holding it must
        /// not call another member that also takes it.
        /// </summary>
        SemaphoreSlim semaphore;

        public InternalFileManager(Context context, string filePath) : base(filePath)
        {
            this.context = context;
            // A filePath of "logs/app.txt" gives FilesDir/logs/app.txt. A rooted filePath would
            // replace FilesDir, because Path.Combine keeps the last rooted part.
            AbsolutePath = System.IO.Path.Combine(this.context.FilesDir.AbsolutePath, filePath);

            semaphore = new SemaphoreSlim(1);
        }

        public override async Task WriteLineToFile(string line)
        {
           await semaphore.WaitAsync();

            try
            {
                // AppendText creates a missing file but not its folder. For a nested path,
                // CreateDirectory or CreateFile must already have run.
                using (StreamWriter writer = System.IO.File.AppendText(AbsolutePath))
                {
                    // WriteLine adds the platform line terminator after the text.
                    await Task.Run(() => { writer.WriteLine(line); });
                }  
            }
            finally
            {
                semaphore.Release();
            }            
        }

        public override async Task<string> ReadAllText()
        {
            await semaphore.WaitAsync();

            try
            {
                using (var reader = System.IO.File.OpenText(AbsolutePath))
                {
                    // The file must exist because OpenText throws otherwise. The semaphore is
                    // still released in finally.
                    return await Task.Run<string>(() => { return reader.ReadToEnd(); });
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        public override bool Exists()
        {
            // A blocking Wait means a caller on the UI thread stalls while an async operation on
            // this instance holds the slot.
            semaphore.Wait();

            try
            {
                return System.IO.File.Exists(AbsolutePath);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public override bool ExistsDirectory()
        {
            semaphore.Wait();

            try
            {
                return System.IO.Directory.Exists(AbsolutePath);
            }
            finally
            {
                semaphore.Release();
            }            
        }

        public override async Task<byte[]> GetBytes()
        {         
            await semaphore.WaitAsync();

            byte[] result;

            try
            {                
                using (FileStream reader = System.IO.File.OpenRead(AbsolutePath))
                {
                    // The buffer is sized from Length, which reads the file size afresh from
                    // FileInfo on each access.
                    result = new byte[Length];
                    await Task.Run(() => { reader.Read(result, 0, result.Length); });
                }
            }
            finally
            {
                semaphore.Release();
            }
            
            return result;
        }

        public override async Task WriteBytes(byte[] data)
        {
            // Both shorter overloads pass through to the three-argument form. With offset 4 on a
            // 10-byte array, count is 6 and bytes 4 to 9 are written.
            await WriteBytes(data, 0, data.Length);
        }

        public override async Task WriteBytes(byte[] data, int offset)
        {
            await WriteBytes(data, offset, data.Length - offset);
        }

        public override async Task WriteBytes(byte[] data, int offset, int count)
        {
            await semaphore.WaitAsync();

            try
            {                
                // File.Create truncates an existing file, so the file ends up holding only the
                // given bytes. Unlike CreateAndWriteBytes, this requires the parent folder to
                // exist already.
                using (FileStream writer = System.IO.File.Create(AbsolutePath))
                {
                    await Task.Run(() => { writer.Write(data, offset, count); });
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Keeps the last newSize bytes and drops the start of the file. For a 100-byte file and
        /// newSize 60, offset is 40, and bytes 40 to 99 are written back as a 60-byte file. If
        /// newSize is at least Length, or is zero or negative so that offset reaches the array
        /// length, the file is left unchanged.
        /// </summary>
        public override async Task ResizeFile(int newSize)
        {
            // GetBytes, Delete and WriteBytes each take the semaphore on their own. Another
            // operation on this instance can therefore run between these steps.
            byte[] data = await GetBytes();
            int offset = (int)(Length - newSize);

            if (0 < offset && offset < data.Length)
            {
                await Delete();
                await WriteBytes(data, offset);
            }
        }

        /// <summary>
        /// Length is not guarded by the semaphore. FileInfo.Length throws FileNotFoundException
        /// when the file is missing.
        /// </summary>
        public override long Length => new System.IO.FileInfo(AbsolutePath).Length; 

        public override async Task Move(string newFilePath)
        {
            await semaphore.WaitAsync();

            try
            {
                // newFilePath is used as given and is not joined with FilesDir. AbsolutePath is
                // not changed here, so this instance keeps pointing at the old location.
                await Task.Run(() => { System.IO.File.Move(AbsolutePath, newFilePath); });
            }
            finally
            {
                semaphore.Release();
            }            
        }

        public override async Task Delete()
        {
            await semaphore.WaitAsync();

            try
            {
                await Task.Run(() => { System.IO.File.Delete(AbsolutePath); });
            }
            finally
            {
                semaphore.Release();
            }            
        }

        public override async Task DeleteDirectory(bool recursive = false)
        {
            await semaphore.WaitAsync();

            try
            {
                // Without recursive, Directory.Delete throws for a folder that is not empty.
                await Task.Run(() => { System.IO.Directory.Delete(AbsolutePath, recursive); });
            }
            finally
            {
                semaphore.Release();
            }            
        }

        public override void CreateDirectory()
        {
            // This creates the parent folder of AbsolutePath, not AbsolutePath itself, so the
            // instance's own path can then be created as a file.
            string directoryPath = System.IO.Path.GetDirectoryName(AbsolutePath);

            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// Does the same as the parameterless form, creating only the parent of the given path, but
        /// for any path passed in.
        /// </summary>
        private void CreateDirectory(string directoryPath)
        {            
            string parentPath = System.IO.Path.GetDirectoryName(directoryPath);

            if (!System.IO.Directory.Exists(parentPath))
            {
                System.IO.Directory.CreateDirectory(parentPath);
            }
        }

        public override void CreateFile()
        {
            semaphore.Wait();

            try { 
                // A missing file is created after its parent folder, while an existing file keeps
                // its contents.
                if (!System.IO.File.Exists(AbsolutePath))
                {
                    CreateDirectory();
                    // The stream returned by File.Create is closed at once so that later
                    // operations can open the file.
                    System.IO.File.Create(AbsolutePath).Dispose();
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        public override async Task CreateAndWriteBytes(byte[] data)
        {
            await CreateAndWriteBytes(data, 0, data.Length);
        }

        public override async Task CreateAndWriteBytes(byte[] data, int offset)
        {
            await CreateAndWriteBytes(data, offset, data.Length - offset);
        }

        public override async Task CreateAndWriteBytes(byte[] data, int offset, int count)
        {
            await semaphore.WaitAsync();

            try { 
                // The parent folder is created first, then FileMode.Create creates the file or
                // truncates an existing one.
                CreateDirectory();

                using (FileStream writer = new FileStream(AbsolutePath, FileMode.Create, FileAccess.Write))
                {
                    await Task.Run(() => { writer.Write(data, offset, count); });
                }                            
            }
            finally
            {
                semaphore.Release();
            }
        }

        public override async Task CopyToExternalStorage()
        {
            string fileName = System.IO.Path.GetFileName(AbsolutePath);

            // The copy goes to a Backup folder under the app's external files directory, under the
            // same file name.
            Java.IO.File file = new Java.IO.File(context.GetExternalFilesDir("Backup"), fileName);
            // CreateNewFile runs before the semaphore is taken and returns false without error
            // when the file already exists. FileMode.Create below then overwrites that file.
            file.CreateNewFile();

            await semaphore.WaitAsync();

            try
            {                
                using (FileStream input = System.IO.File.OpenRead(AbsolutePath))
                {
                    using (FileStream output = System.IO.File.Open(file.AbsolutePath, FileMode.Create))
                    {
                        await Task.Run(() => { input.CopyTo(output); });
                    }
                }
            }
            finally
            {
                semaphore.Release();
            }                          
        }

        public override async Task<IEnumerable<string>> FileList()
        {
            // The semaphore is taken with a blocking Wait inside Task.Run, so the waiting ties up
            // a pool thread rather than the caller's thread.
            return await Task.Run(() => {
                IEnumerable<string> output = null;

                semaphore.Wait();

                try {
                    // A missing folder gives null rather than an empty sequence, so callers must
                    // check for null.
                    if (System.IO.Directory.Exists(AbsolutePath))
                    {
                        // EnumerateFiles returns full paths and is read lazily as the caller
                        // iterates, which happens after the semaphore has been released.
                        output = System.IO.Directory.EnumerateFiles(AbsolutePath);
                    }
                }
                finally
                {
                    semaphore.Release();
                }
                return output;
            });            
        }

        public override async Task<IEnumerable<string>> DirectoryList()
        {
            return await Task.Run(() => {
                IEnumerable<string> output = null;

                semaphore.Wait();

                try { 
                    if (System.IO.Directory.Exists(AbsolutePath))
                    {
                        output = System.IO.Directory.EnumerateDirectories(AbsolutePath);
                    }
                }
                finally
                {
                    semaphore.Release();
                }
                return output;
            });            
        }        
    }         
}
