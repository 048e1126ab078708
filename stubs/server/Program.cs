// Stand-in for the app's web services: host setup, request log, data/runtime folders and the /files/ downloads.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using StubServer;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
});
var app = builder.Build();

Store.DataDir = Store.FindDataDir(app.Environment.ContentRootPath);
Store.StateDir = Environment.GetEnvironmentVariable("TELDANEX_SERVER_STATE");
if (string.IsNullOrEmpty(Store.StateDir))
{
    Store.StateDir = Path.Combine(Path.GetTempPath(), "stub-server-state");
}
Directory.CreateDirectory(Store.StateDir);
Console.WriteLine($"data: {Store.DataDir}");
Console.WriteLine($"runtime state: {Store.StateDir}");

app.Use(async (context, next) =>
{
    Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString}");
    await next();
});

AppApi.Map(app);
SoapApi.Map(app);

app.MapGet("/files/{**path}", (HttpRequest request, string path) =>
{
    string[] parts = path.Split('/');
    if (parts.Length == 2 && (parts[0] == "custompage" || parts[0] == "news") && parts[1].EndsWith(".zip"))
    {
        string folder = Path.Combine(Store.DataDir, parts[0] == "custompage" ? "custompages" : "news", Path.GetFileNameWithoutExtension(parts[1]));
        return Directory.Exists(folder) ? Results.Bytes(Store.Zip(folder), "application/zip") : Results.NotFound();
    }

    string file = Path.Combine(Store.DataDir, path);
    if (!new[] { "public", "private", "photos" }.Contains(parts[0]) || !File.Exists(file))
    {
        return Results.NotFound();
    }

    if (file.EndsWith(".xml"))
    {
        string xml = File.ReadAllText(file).Replace("{server}", Store.ServerUrl(request));
        return Results.Bytes(new UTF8Encoding(false).GetBytes(xml), "application/xml; charset=utf-8");
    }

    return Results.Bytes(File.ReadAllBytes(file), file.EndsWith(".png") ? "image/png" : "application/octet-stream");
});

app.Run();
