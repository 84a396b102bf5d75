// Stand-in for the IPS web server, which is not available. It answers the calls that
// IPSClientService makes (see ../../../shared/ips-server.md) from a small JSON data file and
// writes each uploaded file into a folder, so a run can read back what arrived.
//
//   dotnet run --project stubs/IPSServer -- [--urls http://127.0.0.1:PORT] [--data FILE] [--uploads FOLDER]
//
// --urls     where to listen; 127.0.0.1 only. Default http://127.0.0.1:5080 (port 0 picks a free
//            port; the address in use is printed on start). ASPNETCORE_URLS works as well.
// --data     the data file (users and the customer -> plant -> unit -> equipment tree); default
//            ips-data.json beside the program (a copy of stubs/IPSServer/ips-data.json).
// --uploads  where uploads are stored, as FOLDER/{customer}/{plant}/{unit}/{equipment}/
//            {yyyyMMdd-HHmmss-fff}-{filename}; default ips-uploads in the current directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace IPSServer
{
    public static class Program
    {
        private const string DefaultUrl = "http://127.0.0.1:5080";
        private const string Challenge = "Basic realm=\"IPS\"";
        private const string Customers = "/api/v1/customers";
        private const string NoteKey = "IPSServer.Note";

        private static IpsData _data;
        private static string _uploadsFolder;

        public static async Task<int> Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();

            var urls = builder.Configuration[WebHostDefaults.ServerUrlsKey];
            if (string.IsNullOrWhiteSpace(urls))
            {
                urls = DefaultUrl;
                builder.WebHost.UseUrls(urls);
            }
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Scheme != "http" || uri.Host != "127.0.0.1")
                {
                    Console.Error.WriteLine("IPS stand-in: listens on http://127.0.0.1:PORT only, not '" + url + "'");
                    return 2;
                }
            }

            var dataPath = Path.GetFullPath(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "ips-data.json"));
            _uploadsFolder = Path.GetFullPath(builder.Configuration["uploads"] ?? "ips-uploads");
            try
            {
                _data = IpsData.Load(dataPath);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("IPS stand-in: cannot use data file " + dataPath + ": " + e.Message);
                return 1;
            }

            builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            app.Use(LogRequest);
            app.Use(Authenticate);

            app.MapGet(Customers, () => ListOrNotFound(_data.Customers));
            app.MapGet(Customers + "/{c}/plants", (string c) => ListOrNotFound(Customer(c)?.Plants));
            app.MapGet(Customers + "/{c}/plants/{p}/units", (string c, string p) => ListOrNotFound(Plant(c, p)?.Units));
            app.MapGet(Customers + "/{c}/plants/{p}/units/{u}/equipment",
                (string c, string p, string u) => ListOrNotFound(Unit(c, p, u)?.Equipment));
            app.MapPost(Customers + "/{c}/plants/{p}/units/{u}/equipment/{e}/files", Upload);

            await app.StartAsync();
            Console.WriteLine("IPS stand-in listening on " + string.Join(", ", app.Urls) + " (base URL "
                + app.Urls.First().TrimEnd('/') + "/api/v1/)");
            Console.WriteLine("data: " + dataPath + " (" + _data.Customers.Count + " customers; users: "
                + string.Join(", ", _data.Users.Select(user => user.UserName)) + ")");
            Console.WriteLine("uploads: " + _uploadsFolder);
            await app.WaitForShutdownAsync();
            return 0;
        }

        /// <summary>
        /// Writes one line a request: time, method, path, status and a note (why a 401, what was
        /// stored, which exception).
        /// </summary>
        private static async Task LogRequest(HttpContext context, RequestDelegate next)
        {
            Exception failure = null;
            try
            {
                await next(context);
            }
            catch (Exception e)
            {
                failure = e;
                context.Items[NoteKey] = e.GetType().Name + ": " + e.Message;
                if (!context.Response.HasStarted)
                {
                    context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                }
            }
            var note = context.Items[NoteKey] as string;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " "
                + context.Request.Method + " " + context.Request.Path + context.Request.QueryString + " "
                + context.Response.StatusCode + (note == null ? "" : " " + note));
            if (failure != null && context.Response.HasStarted)
            {
                throw failure;
            }
        }

        /// <summary>
        /// Basic authentication against the data file's users on every route. A request without
        /// credentials, or with wrong ones, gets 401 and the challenge; .NET's HttpClientHandler
        /// answers the first with a retry carrying its NetworkCredential and gives up on the second.
        /// </summary>
        private static Task Authenticate(HttpContext context, RequestDelegate next)
        {
            string header = context.Request.Headers.Authorization;
            if (string.IsNullOrEmpty(header))
            {
                context.Items[NoteKey] = "(no credentials)";
            }
            else if (TryReadBasic(header, out var userName, out var password) && _data.IsUser(userName, password))
            {
                return next(context);
            }
            else
            {
                context.Items[NoteKey] = "(rejected " + (userName == null ? "header" : "user '" + userName + "'") + ")";
            }
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            context.Response.Headers.WWWAuthenticate = Challenge;
            return Task.CompletedTask;
        }

        private static bool TryReadBasic(string header, out string userName, out string password)
        {
            userName = null;
            password = null;
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            string text;
            try
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }
            var colon = text.IndexOf(':');
            if (colon < 0)
            {
                return false;
            }
            userName = text.Substring(0, colon);
            password = text.Substring(colon + 1);
            return true;
        }

        private static IpsCustomer Customer(string c) => IpsData.Find(_data.Customers, c);

        private static IpsPlant Plant(string c, string p) => IpsData.Find(Customer(c)?.Plants, p);

        private static IpsUnit Unit(string c, string p, string u) => IpsData.Find(Plant(c, p)?.Units, u);

        private static IResult ListOrNotFound(IEnumerable<IpsItem> items)
        {
            return items == null ? NotFound() : Results.Json(IpsData.ToList(items));
        }

        private static IResult NotFound()
        {
            return Error(StatusCodes.Status404NotFound, "no such customer, plant, unit or equipment");
        }

        private static IResult Error(int status, string message)
        {
            return Results.Json(new Dictionary<string, string> { ["Error"] = message }, statusCode: status);
        }

        /// <summary>
        /// Stores every file part of a multipart/form-data body under the equipment's folder and
        /// answers 201 with the stored path, relative to the uploads folder.
        /// </summary>
        private static async Task<IResult> Upload(HttpContext context, string c, string p, string u, string e)
        {
            if (IpsData.Find(Unit(c, p, u)?.Equipment, e) == null)
            {
                return NotFound();
            }
            if (!context.Request.HasFormContentType)
            {
                return Error(StatusCodes.Status400BadRequest, "expected multipart/form-data");
            }
            IFormCollection form;
            try
            {
                form = await context.Request.ReadFormAsync(context.RequestAborted);
            }
            catch (Exception ex) when (ex is InvalidDataException || ex is IOException)
            {
                return Error(StatusCodes.Status400BadRequest, "unreadable form: " + ex.Message);
            }
            if (form.Files.Count == 0)
            {
                return Error(StatusCodes.Status400BadRequest, "no file part");
            }

            var folder = Path.Combine(_uploadsFolder, c, p, u, e);
            Directory.CreateDirectory(folder);
            var stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture);
            var stored = new List<string>();
            foreach (var file in form.Files)
            {
                var name = SafeFileName(file.FileName);
                var path = Path.Combine(folder, stamp + "-" + name);
                for (var n = 2; File.Exists(path); n++)
                {
                    path = Path.Combine(folder, stamp + "-" + n + "-" + name);
                }
                using (var target = new FileStream(path, FileMode.CreateNew))
                {
                    await file.CopyToAsync(target, context.RequestAborted);
                }
                stored.Add(Path.GetRelativePath(_uploadsFolder, path).Replace('\\', '/'));
            }

            context.Items[NoteKey] = "stored " + string.Join(", ", stored);
            var answer = new Dictionary<string, object> { ["Stored"] = stored[0] };
            if (stored.Count > 1)
            {
                answer["Files"] = stored;
            }
            return Results.Json(answer, statusCode: StatusCodes.Status201Created);
        }

        /// <summary>
        /// The file name without any directory part (either separator) or characters a file name
        /// cannot hold.
        /// </summary>
        private static string SafeFileName(string fileName)
        {
            var name = (fileName ?? "").Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            foreach (var invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }
            return name.Trim() == "" || name == "." || name == ".." ? "upload" : name;
        }
    }
}
