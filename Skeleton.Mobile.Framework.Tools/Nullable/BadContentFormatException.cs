using System;

namespace Skeleton.Mobile.Framework.Tools.Nullable
{
    /// <summary>
    /// The server's answer could not be read; Content holds what it sent.
    /// </summary>
    public class BadContentFormatException : Exception
    {
        public string Content { get; }

        public BadContentFormatException(string content, Exception inner = null) : base("The content has a bad format.", inner)
        {
            Content = content;
        }
    }
}
