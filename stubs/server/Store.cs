// Stand-in for the app's web services: data and runtime folders, dates, zips and the server's own URL.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    static class Store
    {
        public static string DataDir;
        public static string StateDir;

        // data/ next to the project: walk up from the build output; else the content root's data/.
        public static string FindDataDir(string contentRoot)
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "data", "state.json")))
                {
                    return Path.Combine(dir.FullName, "data");
                }
            }
            return Path.GetFullPath(Path.Combine(contentRoot, "data"));
        }

        public static string ServerUrl(HttpRequest request)
        {
            return $"{request.Scheme}://{request.Host}";
        }

        // Dates go out without offset, to the second.
        public static DateTime Seconds(DateTime date)
        {
            return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
        }

        public static DateTime LastWrite(string path)
        {
            if (Directory.Exists(path))
            {
                return Seconds(Directory.GetFiles(path, "*", SearchOption.AllDirectories).Select(File.GetLastWriteTime).DefaultIfEmpty(DateTime.MinValue).Max());
            }
            return Seconds(File.GetLastWriteTime(path));
        }

        // The client sends back a date this server gave, as "o": with no offset, with Z or with +hh:mm
        // ('+' arrives as a space). The wall-clock part is that date; the offset only tells how the
        // client stored it, so it is dropped.
        public static DateTime? ParseClientDate(string value)
        {
            Match match = Regex.Match(value ?? string.Empty, @"^(\d{4}-\d\d-\d\dT\d\d:\d\d(:\d\d(\.\d+)?)?)(Z|[ +-]\d\d:\d\d)?$");
            if (match.Success && DateTime.TryParse(match.Groups[1].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return date;
            }
            return null;
        }

        public static bool IsChanged(DateTime dataDate, DateTime? clientDate)
        {
            return clientDate == null || clientDate < dataDate;
        }

        // Zip of a page folder: file entries only, relative paths with '/'.
        public static byte[] Zip(string folder)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                    {
                        zip.CreateEntryFromFile(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
