/*
 * Base class for file-backed logs: it appends text through an internal file manager and keeps the
 * file's size bounded. After every append, CheckLogLength compares the file length with MaxLogSize
 * and, when it is over, has the file manager shrink the file to NewLogSize. Reads, byte export,
 * clearing and copying to external storage all go through the same file manager. Subclasses supply
 * the log name and file name.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Device.Files;

namespace Skeleton.Mobile.Framework.Error.Log
{
    /// <summary>
    /// Class for working with logs
    /// </summary>
    public abstract class Log
    {
        /// <summary>
        /// Both limits are compared against fileManager.Length: once the file goes past 20,000,000
        /// it is cut to 6,000,000, leaving room to grow before the next trim.
        /// </summary>
        private const int DEFAULT_MAX_SIZE = 20000000;
        private const int DEFAULT_NEW_SIZE = 6000000;

        private AbsInternalFileManager fileManager;

        /// <summary>
        /// Set only while ResizeFile is awaited, so a second resize requested in that window is
        /// skipped instead of overlapping.
        /// </summary>
        private bool resizingLog;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileManager">File manager of text file, where info about exceptions is stored</param>
        protected Log(AbsInternalFileManager fileManager)
        {
            this.MaxLogSize = DEFAULT_MAX_SIZE;
            this.NewLogSize = DEFAULT_NEW_SIZE;
            this.fileManager = fileManager;
            // Creates the directory up front so the first write has a place to go.
            this.fileManager.CreateDirectory();
            this.resizingLog = false;
        }

        /// <summary>
        /// Add message to the log
        /// </summary>
        /// <param name="errorDescription">The content of the log message</param>
        protected virtual async Task AddMessageToLog(string errorDescription)
        {
            if (this.fileManager == null)
            {
                throw new LogNotInitException();
            }
            else
            {
                // The record is written first and the size check comes after, so the file can
                // exceed MaxLogSize by up to one record until it is trimmed.
                await fileManager.WriteLineToFile(errorDescription);

                // Check the length of log
                await this.CheckLogLength();
            }
        }

        /// <summary>
        /// Writes the entire contents of log
        /// </summary>
        public virtual async Task<string> LoadAllRecords()
        {
            return await this.fileManager.ReadAllText();
        }

        /// <summary>
        /// Writes the last 'count' records of the log
        /// </summary>
        public virtual async Task<string> LoadLastRecords(int count)
        {
            return await this.fileManager.ReadFromEnd(count);
        }

        /// <summary>
        /// Returns log content as byte array
        /// </summary>
        public virtual async Task<byte[]> LogToBinary()
        {
            // Returns null when there is no manager or no file yet, rather than throwing.
            if (this.fileManager != null && this.fileManager.Exists())
            {
                return await this.fileManager.GetBytes();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Clears the log
        /// </summary>
        public virtual async Task ClearLog()
        {
            if (this.fileManager == null)
            {
                throw new LogNotInitException();
            }
            else
            {
                await this.fileManager.Delete();
            }
        }

        /// <summary>
        /// Copies the file with logs to external storage
        /// </summary>
        /// <returns></returns>
        public async Task CopyToExternalStorage()
        {
            await this.fileManager.CopyToExternalStorage();
        }

        /// <summary>
        /// Length of file where log is recorded
        /// </summary>
        public long Length
        {
            get
            {
                long length = 0L;

                if (this.fileManager != null)
                {
                    try
                    {
                        // A missing file reads as length zero, so CheckLogLength does not resize a
                        // log that has not been written yet.
                        length = fileManager.Length;
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        length = 0L;
                    }
                }
                else
                {
                    throw new LogNotInitException();
                }

                return length;
            }
        }

        /// <summary>
        /// Resizes log
        /// </summary>
        public virtual async Task ResizeLog(int newSize = DEFAULT_NEW_SIZE)
        {
            if (this.fileManager == null)
            {
                throw new LogNotInitException();
            }
            else
            {
                // Reads fileManager.Length directly rather than the Length property, so a missing
                // file's exception is not turned into zero here. Nothing happens when the file is
                // at or under newSize or a resize is under way. For example, with the default
                // newSize a 7,000,000 file is trimmed and a 5,000,000 one is left alone.
                if (this.fileManager.Length > newSize && !this.resizingLog)
                {
                    this.resizingLog = true;

                    try
                    {
                        Device.Device.Instance.DebugLog.AddMessage("Resize log");

                        await this.fileManager.ResizeFile(newSize);
                    }
                    finally
                    {
                        // Cleared in finally so a failed resize does not block later ones.
                        this.resizingLog = false;
                    }
                }
            }
        }

        /// <summary>
        /// If size of log is greater than MaxLogSize, resize the log (log gets smaller to NewLogSize)
        /// </summary>
        protected async Task CheckLogLength()
        {
            // The comparison is strictly greater, so a file of exactly MaxLogSize is kept as it
            // is.
            if (this.Length > this.MaxLogSize)
            {
                await this.ResizeLog(this.NewLogSize);
            }
        }

        /// <summary>
        /// Max size of log
        /// </summary>
        protected int MaxLogSize { get; set; }

        /// <summary>
        /// Size of log after its resizing
        /// </summary>
        protected int NewLogSize { get; set; }

        /// <summary>
        /// Name of the log
        /// </summary>
        public abstract string LogName { get; protected set; }

        /// <summary>
        /// Name of the log file
        /// </summary>
        protected abstract string LogFileName { get; set; }

        /// <summary>
        /// Absolute path to log file
        /// </summary>
        public virtual string AbsolutePath
        {
            get
            {
                if (this.fileManager != null)
                {
                    // Null when there is no file manager.
                    return this.fileManager.AbsolutePath;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
