// Stand-in for Xamarin.Android's Java.Lang / Java.IO / Java.Net / Java.Util bindings: plain .NET types with the members the Android folders call.
using System;
using System.Globalization;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        // A .NET value carried by this object (a string put into an adapter, for example).
        internal readonly object Value;

        public Object()
        {
        }

        /// <summary>
        /// Both arguments are ignored, so no Java peer is wrapped, whereas the binding's
        /// constructor takes over the given JNI handle.
        /// </summary>
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        internal Object(object value)
        {
            Value = value;
        }

        public Class Class => new Class(GetType());

        public static implicit operator Object(string value) => value == null ? null : new Object(value);

        internal static Object Wrap(object value) => value as Object ?? (value == null ? null : new Object(value));

        internal static object Unwrap(object value) => value is Object o && o.Value != null ? o.Value : value;

        public override bool Equals(object obj) => Value != null ? Equals(Value, Unwrap(obj)) : ReferenceEquals(this, obj);

        public override int GetHashCode() => Value != null ? Value.GetHashCode() : base.GetHashCode();

        public override string ToString() => Value != null ? Value.ToString() : base.ToString();

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Does nothing in this stub; in the binding, disposing releases the object's JNI
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Class : Object
    {
        internal Class(Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        public static Class FromType(Type type) => new Class(type);

        public override string ToString() => "class " + Type.FullName;
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message = null, System.Exception inner = null) : base(message, inner)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception(string message = null) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message = null) : base(message)
        {
        }
    }

    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message = null) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message = null) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            // GetFullPath also collapses "." and ".." segments, which Java's getAbsolutePath keeps
            // as written.
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child))
        {
        }

        public string AbsolutePath { get; }

        // Creates the file when it does not exist yet; true when it was created.
        public bool CreateNewFile()
        {
            if (System.IO.File.Exists(AbsolutePath))
                return false;
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath)))
                throw new IOException("No such file or directory: " + AbsolutePath);
            using (new FileStream(AbsolutePath, FileMode.CreateNew))
            {
            }
            return true;
        }

        public override string ToString() => AbsolutePath;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message = null) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message = null) : base(message)
        {
        }
    }
}

namespace Java.Net
{
    public class SocketException : Java.IO.IOException
    {
        public SocketException(string message = null) : base(message)
        {
        }
    }

    public class ConnectException : SocketException
    {
        public ConnectException(string message = null) : base(message)
        {
        }
    }

    public class SocketTimeoutException : Java.IO.IOException
    {
        public SocketTimeoutException(string message = null) : base(message)
        {
        }
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        private readonly string language;
        private readonly string country;

        public Locale(string language) : this(language, "")
        {
        }

        public Locale(string language, string country)
        {
            this.language = (language ?? "").ToLowerInvariant();
            this.country = (country ?? "").ToUpperInvariant();
        }

        // The process culture (en_US when the process has the invariant culture, as Java's default).
        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                if (string.IsNullOrEmpty(culture.Name))
                    return new Locale("en", "US");
                var parts = culture.Name.Split('-');
                return new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1] : "");
            }
        }

        public static Locale English => new Locale("en");

        public string ISO3Language => language.Length == 0 ? "" : Culture(language).ThreeLetterISOLanguageName;

        public string ISO3Country => country.Length == 0 ? "" : new RegionInfo(country).ThreeLetterISORegionName;

        public string GetDisplayLanguage(Locale inLocale)
        {
            if (language.Length == 0)
                return "";
            var culture = Culture(language);
            // Java names the language in inLocale's own language for any locale and throws on
            // null; here only a matching language gets the native name, and every other inLocale,
            // null included, gets the English name.
            if (inLocale != null && inLocale.language == language)
                return culture.NativeName;
            return culture.EnglishName;
        }

        private static CultureInfo Culture(string name) => CultureInfo.GetCultureInfo(name);

        public override string ToString() => country.Length == 0 ? language : language + "_" + country;

        public override bool Equals(object obj) => obj is Locale l && l.language == language && l.country == country;

        public override int GetHashCode() => ToString().GetHashCode();
    }
}
