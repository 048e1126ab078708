using System.IO;

namespace Skeleton.Mobile.Framework.Tools.Stream
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream from its current position to its end.
        /// </summary>
        public static byte[] GetByteArray(this System.IO.Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
