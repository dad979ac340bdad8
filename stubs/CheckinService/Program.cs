// Stand-in for the check-in service, which can't be reached from this machine. It serves only the
// three calls the program makes, PATCH /v1/endpoints, GET /v1/spaces and PATCH /v1/reservations,
// for the sites in sites.json, and keeps what it is sent in memory. Replies are {"data": ...} or
// {"error": {code, title, status, message, reason}} with a matching HTTP status.
// Start: dotnet run --project stubs/CheckinService -- --urls http://127.0.0.1:5080
using System.Text.Json.Nodes;

var sites = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sites.json")))!.AsArray();
var endpoints = new List<JsonObject>();
var reservations = new Dictionary<string, JsonObject>();
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

// The site whose access token the request carries, or null.
JsonNode? Site(HttpRequest request) =>
    sites.FirstOrDefault(s => (string?)s!["accessToken"] == request.Headers["access-token"].ToString());

IResult Error(int status, string title, string message) =>
    Results.Json(new { error = new { code = status, title, status, message, reason = title } }, statusCode: status);

IResult Unauthorized() => Error(401, "Unauthorized", "access-token is not valid");

app.MapMethods("/v1/endpoints", new[] { "PATCH" }, async (HttpRequest request) =>
{
    var site = Site(request);
    if (site == null) return Unauthorized();
    var form = await request.ReadFormAsync();
    if (form["token"] != (string?)site["id"]) return Error(404, "Not Found", "site " + form["token"] + " not found");
    var endpoint = new JsonObject { ["integrationId"] = Guid.NewGuid().ToString() };
    foreach (var field in new[] { "action", "token", "method", "url" }) endpoint[field] = form[field].ToString();
    lock (endpoints) endpoints.Add(endpoint);
    Console.WriteLine("endpoint " + endpoint.ToJsonString());
    return Results.Json(new { data = endpoint });
});

app.MapGet("/v1/spaces", (HttpRequest request) =>
{
    var site = Site(request);
    if (site == null) return Unauthorized();
    var spaces = site["spaces"]!.AsArray();
    return Results.Json(new { data = new { list = spaces, total = spaces.Count } });
});

app.MapMethods("/v1/reservations", new[] { "PATCH" }, async (HttpRequest request) =>
{
    var site = Site(request);
    if (site == null) return Unauthorized();
    var booking = (await JsonNode.ParseAsync(request.Body))!.AsObject();
    var space = (string?)booking["parentSpaceId"];
    if (!site["spaces"]!.AsArray().Any(s => (string?)s!["id"] == space))
        return Error(404, "Not Found", "space " + space + " is unknown");
    var key = (string?)booking["pmsNumber"] ?? "";
    lock (reservations)
    {
        booking["id"] = reservations.TryGetValue(key, out var stored) ? (string?)stored["id"] : Guid.NewGuid().ToString();
        booking["hostelId"] = (string?)site["id"];
        reservations[key] = booking;
    }
    Console.WriteLine("reservation " + booking.ToJsonString());
    return Results.Json(new { data = booking });
});

app.Run();
