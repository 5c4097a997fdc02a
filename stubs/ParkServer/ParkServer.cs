// Stand-in for the park's web API and for api.weather.gov: serves the park server's routes and the
// weather forecast routes from JSON data files, read at each request from its data folder:
// parks/PARK.json (events, pokerRun, ads), points/LAT,LON.json (forecast, hourly) and images/.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace ParkServer;

public sealed class Server : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string data;

    public Server(string url, string dataFolder)
    {
        Url = url.TrimEnd('/');
        data = dataFolder;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        _ = Serve();
    }

    public string Url { get; }

    public static void Main(string[] args)
    {
        using var server = new Server(args.Length > 0 ? args[0] : "http://127.0.0.1:8080", args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data"));
        Console.WriteLine("park server on " + server.Url);
        Thread.Sleep(Timeout.Infinite);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            try
            {
                var (status, type, body) = Answer(context.Request);
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                await context.Response.OutputStream.WriteAsync(body);
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    (int, string, byte[]) Answer(HttpListenerRequest request)
    {
        var path = WebUtility.UrlDecode(request.Url!.AbsolutePath).Trim('/').Split('/');
        if (path is ["api", var route])
        {
            if (request.Headers["waiverapikey"] == null)
            {
                return Text(401, "no waiverapikey");
            }
            var parkName = request.QueryString["parkName"] ?? "";
            var file = Path.Combine(data, "parks", Path.GetFileName(parkName) + ".json");
            if (!File.Exists(file))
            {
                return Envelope(false, "Unknown park: " + parkName, null);
            }
            var park = JsonNode.Parse(File.ReadAllText(file))!;
            switch (route)
            {
                case "GetAppEvents":
                    var events = park["events"]?.DeepClone();
                    foreach (var e in events?.AsArray() ?? new JsonArray())
                    {
                        // Event images are served here, so their paths are made into this server's URLs.
                        if (e!["Image"]?.GetValue<string>() is string image && image.StartsWith('/'))
                        {
                            e["Image"] = Url + image;
                        }
                    }
                    return Envelope(true, "", events);
                case "GetPokerRun":
                    return Envelope(true, "", park["pokerRun"]?.DeepClone());
                case "GetAds":
                    var ads = park["ads"]?.AsArray();
                    return Envelope(true, "", ads == null || ads.Count == 0 ? null : ads[Random.Shared.Next(ads.Count)]!.DeepClone());
            }
        }
        else if (path is ["images", var name] && File.Exists(Path.Combine(data, "images", name)))
        {
            return (200, "image/png", File.ReadAllBytes(Path.Combine(data, "images", name)));
        }
        else if (path is ["points", var point, "forecast", ..] && path.Length <= 4)
        {
            if (string.IsNullOrEmpty(request.UserAgent))
            {
                return Text(403, "a User-Agent is required");
            }
            var file = Path.Combine(data, "points", Path.GetFileName(point) + ".json");
            var forecast = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file))![path.Length == 4 ? path[3] : "forecast"] : null;
            if (forecast != null)
            {
                return (200, "application/geo+json", Encoding.UTF8.GetBytes(forecast.ToJsonString()));
            }
        }
        return Text(404, "not found");
    }

    static (int, string, byte[]) Envelope(bool success, string message, JsonNode? data) =>
        (200, "application/json", Encoding.UTF8.GetBytes(new JsonObject
        {
            ["success"] = success,
            ["message"] = message,
            ["exceptionResult"] = "",
            ["data"] = data,
            ["stackTrace"] = "",
        }.ToJsonString()));

    static (int, string, byte[]) Text(int status, string text) => (status, "text/plain", Encoding.UTF8.GetBytes(text));

    public void Dispose() => listener.Close();
}
