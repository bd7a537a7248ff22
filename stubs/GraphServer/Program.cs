// Stand-in for the Microsoft Graph v1.0 service (not reachable here): answers the /me calls the program
// makes, on 127.0.0.1, for the mailbox named by the bearer token "local:<address>" in the mailbox store.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GraphServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("MBOXEXPORT_GRAPH_PORT") ?? "5099";
            string store = Environment.GetEnvironmentVariable("MBOXEXPORT_MAILSTORE");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--store" && i + 1 < args.Length)
                {
                    store = args[++i];
                }
                else if (i == 0 && int.TryParse(args[i], out _))
                {
                    port = args[i];
                }
            }
            if (string.IsNullOrEmpty(store) || !Directory.Exists(store))
            {
                Console.Error.WriteLine("No mailbox store: set MBOXEXPORT_MAILSTORE or pass --store DIR (an existing directory).");
                Environment.Exit(2);
            }
            store = Path.GetFullPath(store);

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();

            app.Use(async (ctx, next) =>
            {
                string auth = ctx.Request.Headers.Authorization.ToString();
                // Any bearer token of the form local:<address> is accepted without validation,
                // unlike Graph, which requires a signed OAuth access token; the address only
                // selects a directory of the store.
                string address = auth.StartsWith("Bearer local:", StringComparison.Ordinal) ? auth.Substring(13).Trim() : "";
                if (address.Length == 0)
                {
                    await Error(ctx, 401, "InvalidAuthenticationToken", "Access token is empty or not valid.");
                    return;
                }
                string root = Directory.GetDirectories(store).FirstOrDefault(d => string.Equals(Path.GetFileName(d), address, StringComparison.OrdinalIgnoreCase));
                if (root == null)
                {
                    await Error(ctx, 404, "MailboxNotEnabledForRESTAPI", "The mailbox is either inactive, soft-deleted, or is hosted on-premise.");
                    return;
                }
                ctx.Items["mbx"] = new Mailbox(root);
                try
                {
                    await next(ctx);
                }
                catch (StoreException e)
                {
                    await Error(ctx, e.Status, e.Code, e.Message);
                }
            });

            var me = app.MapGroup("/v1.0/me");
            me.MapGet("/mailFolders", (HttpContext c) => Page(c, M(c).MailFolders(""), 10));
            me.MapPost("/mailFolders", (HttpContext c, Body b) => Json(201, M(c).CreateMailFolder("", b.Json)));
            me.MapGet("/mailFolders/{id}/childFolders", (HttpContext c, string id) => Page(c, M(c).MailFolders(id), 10));
            me.MapPost("/mailFolders/{id}/childFolders", (HttpContext c, string id, Body b) => Json(201, M(c).CreateMailFolder(id, b.Json)));
            me.MapGet("/mailFolders/{id}/messages", (HttpContext c, string id) => Page(c, M(c).Messages(id), 10));
            me.MapPost("/mailFolders/{id}/messages", (HttpContext c, string id, Body b) => Json(201, M(c).CreateMessage(id, b.Json)));
            me.MapPost("/mailFolders/{id}/messages/{mid}/attachments", (HttpContext c, string mid, Body b) => Json(201, M(c).AddAttachment(mid, b.Json)));
            me.MapGet("/messages/{mid}/$value", (HttpContext c, string mid) => Results.Bytes(M(c).MessageContent(mid), "text/plain"));
            me.MapGet("/messages/{mid}/attachments", (HttpContext c, string mid) => Page(c, M(c).Attachments(mid), 1000));
            me.MapGet("/messages/{mid}/attachments/{aid}", (HttpContext c, string mid, string aid) => Json(200, M(c).Attachment(mid, aid)));
            me.MapDelete("/messages/{mid}/attachments/{aid}", (HttpContext c, string mid, string aid) =>
            {
                M(c).DeleteAttachment(mid, aid);
                return Results.NoContent();
            });
            me.MapGet("/contacts", (HttpContext c) => Page(c, M(c).Contacts(""), 10));
            me.MapPost("/contacts", (HttpContext c, Body b) => Json(201, M(c).CreateContact("", b.Json)));
            me.MapGet("/contactFolders", (HttpContext c) => Page(c, M(c).ContactFolders(), 10));
            me.MapPost("/contactFolders", (HttpContext c, Body b) => Json(201, M(c).CreateContactFolder(b.Json)));
            me.MapGet("/contactFolders/{id}/contacts", (HttpContext c, string id) => Page(c, M(c).Contacts(id), 10));
            me.MapPost("/contactFolders/{id}/contacts", (HttpContext c, string id, Body b) => Json(201, M(c).CreateContact(id, b.Json)));
            me.MapGet("/calendars", (HttpContext c) => Page(c, M(c).Calendars(), 10));
            me.MapPost("/calendars", (HttpContext c, Body b) => Json(201, M(c).CreateCalendar(b.Json)));
            me.MapGet("/calendars/{id}/events", (HttpContext c, string id) => Page(c, M(c).Events(id), 10));
            me.MapPost("/calendars/{id}/events", (HttpContext c, string id, Body b) => Json(201, M(c).CreateEvent(id, b.Json)));
            me.MapMethods("/calendars/{id}/events/{eid}", new[] { "PATCH" }, (HttpContext c, string eid, Body b) =>
                Json(200, M(c).UpdateEvent(eid, b.Json)));
            app.MapFallback(c => Error(c, 400, "BadRequest", "Unsupported request: " + c.Request.Method + " " + c.Request.Path));

            Console.WriteLine("Graph stand-in listening on http://127.0.0.1:" + port + "/v1.0, store " + store);
            app.Run();
        }

        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static Mailbox M(HttpContext c)
        {
            return (Mailbox)c.Items["mbx"];
        }

        private static IResult Json(int status, JsonNode node)
        {
            return Results.Content(node.ToJsonString(Plain), "application/json", null, status);
        }

        // One page of a listing: $top and $skip as Graph reads them, with @odata.nextLink while more remain.
        private static IResult Page(HttpContext c, System.Collections.Generic.IReadOnlyList<Func<JsonObject>> items, int defaultTop)
        {
            int top = int.TryParse(c.Request.Query["$top"], out int t) && t > 0 ? t : defaultTop;
            int skip = int.TryParse(c.Request.Query["$skip"], out int s) && s > 0 ? s : 0;
            var result = new JsonObject { ["value"] = new JsonArray(items.Skip(skip).Take(top).Select(f => (JsonNode)f()).ToArray()) };
            if (skip + top < items.Count)
            {
                var r = c.Request;
                result["@odata.nextLink"] = r.Scheme + "://" + r.Host + r.PathBase + r.Path + "?%24top=" + top + "&%24skip=" + (skip + top);
            }
            return Json(200, result);
        }

        private static Task Error(HttpContext c, int status, string code, string message)
        {
            c.Response.StatusCode = status;
            c.Response.ContentType = "application/json";
            // The error body carries only code and message, while Graph also adds an innerError
            // object with request details.
            var body = new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };
            return c.Response.WriteAsync(body.ToJsonString(Plain));
        }
    }

    // A request's JSON body. Duplicate property names, as the SDK sends with AdditionalData, keep the last value.
    public class Body
    {
        public JsonObject Json { get; private set; }

        public static async ValueTask<Body> BindAsync(HttpContext c)
        {
            using var doc = await JsonDocument.ParseAsync(c.Request.Body);
            var json = Node(doc.RootElement) as JsonObject ?? throw new StoreException(400, "RequestBodyRead", "The request body is not a JSON object.");
            return new Body { Json = json };
        }

        private static JsonNode Node(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (var p in e.EnumerateObject())
                    {
                        o[p.Name] = Node(p.Value);
                    }
                    return o;
                case JsonValueKind.Array:
                    return new JsonArray(e.EnumerateArray().Select(Node).ToArray());
                case JsonValueKind.Null:
                    return null;
                default:
                    return JsonValue.Create(e.Clone());
            }
        }
    }

    public class StoreException : Exception
    {
        public StoreException(int status, string code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }

        public int Status { get; }

        public string Code { get; }
    }
}
