// Stand-in for the app's web services: the REST calls under /api/ that the backend's web repositories make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    record CheckStateResult(string Message, bool? ShowPage, bool? IsUpdate, bool? IsContinue, int? Code);

    record WSResult(bool IsChange, string Url, DateTime? Date, int? Code, string Message);

    record CustomPageResult(int ID, string DisplayName, string Url, DateTime? DateUpdate);

    record NewsEntry(int ID, int ID_CustomPage, string DisplayName, string Perex, int? ID_Document, string DocumentHash, DateTime? DateUpdate);

    record NewsResult(int ID, int ID_CustomPage, string DisplayName, string Perex, string Url, int? ID_Document, DateTime? DateUpdate, string DocumentHash);

    record User(string Login, string Password, string File);

    record DocumentResult(int ID, string Hash, byte[] Content, string ContentType);

    static class AppApi
    {
        static T Read<T>(string name)
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(Store.DataDir, name)));
        }

        // Public or private XML: IsChange when the client has no date or an older one than the file's.
        static WSResult XmlResult(HttpRequest request, string folder, string name, string date)
        {
            string file = Path.Combine(Store.DataDir, folder, name);
            if (!File.Exists(file))
            {
                return new WSResult(false, null, null, 404, $"Data \"{name}\" nejsou k dispozici.");
            }
            DateTime dataDate = Store.LastWrite(file);
            return new WSResult(Store.IsChanged(dataDate, Store.ParseClientDate(date)), $"{Store.ServerUrl(request)}/files/{folder}/{name}", dataDate, null, null);
        }

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/CheckState", () => Read<CheckStateResult>("state.json"));

            app.MapGet("/api/ApplicationPublic", (HttpRequest request, string Lang, string Date) =>
                XmlResult(request, "public", Lang + ".xml", Date));

            app.MapGet("/api/TeldaNexUserLogin", (HttpRequest request, string UserName, string Password, string Date) =>
            {
                User user = Read<List<User>>("users.json").FirstOrDefault(x => x.Login == UserName && x.Password == Password);
                if (user == null)
                {
                    return new WSResult(false, null, null, 401, "Neplatné uživatelské jméno nebo heslo.");
                }
                return XmlResult(request, "private", user.File, Date);
            });

            app.MapGet("/api/custompage", (HttpRequest request, string DateUpdate) =>
            {
                DateTime? since = Store.ParseClientDate(DateUpdate);
                var pages = new List<CustomPageResult>();
                foreach (string folder in Directory.GetDirectories(Path.Combine(Store.DataDir, "custompages")))
                {
                    string index = Path.Combine(folder, "index.html");
                    DateTime date = Store.LastWrite(folder);
                    if (int.TryParse(Path.GetFileName(folder), out int id) && File.Exists(index) && Store.IsChanged(date, since))
                    {
                        string title = Regex.Match(File.ReadAllText(index), "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value.Trim();
                        pages.Add(new CustomPageResult(id, title, $"{Store.ServerUrl(request)}/files/custompage/{id}.zip", date));
                    }
                }
                return pages.OrderBy(x => x.ID).ToList();
            });

            app.MapGet("/api/news", (HttpRequest request, string DateUpdate) =>
            {
                DateTime? since = Store.ParseClientDate(DateUpdate);
                return Read<List<NewsEntry>>("news.json")
                    .Where(x => since == null || (x.DateUpdate != null && Store.IsChanged(x.DateUpdate.Value, since)))
                    .Select(x => new NewsResult(x.ID, x.ID_CustomPage, x.DisplayName, x.Perex, $"{Store.ServerUrl(request)}/files/news/{x.ID_CustomPage}.zip", x.ID_Document, x.DateUpdate, x.DocumentHash))
                    .ToList();
            });

            // Document service: ?id=&hash=&width=&height=&mode=; the stored image is sent as it is (no resizing).
            app.MapGet("/api/Framework/Document/Detail", (int id, string hash) =>
            {
                string file = Path.Combine(Store.DataDir, "documents", id + ".png");
                if (!File.Exists(file))
                {
                    return Results.NotFound();
                }
                return Results.Json(new DocumentResult(id, hash, File.ReadAllBytes(file), "image/png"));
            });
        }
    }
}
