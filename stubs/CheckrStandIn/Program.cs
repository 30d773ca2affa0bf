// Stand-in for the Checkr background-check API, which cannot be reached from here. It answers the
// two calls the program makes, creating a candidate and creating an invitation, with ids made per
// request and the fields the program reads. It keeps the candidates it created and refuses an
// invitation for any other. Point the setting Checkr:BaseUrl at it, e.g.
//   dotnet run --project stubs/CheckrStandIn --urls http://127.0.0.1:5055
// and Checkr:BaseUrl = http://127.0.0.1:5055/v1/. Requests without an API key (Basic-auth user
// name) are refused, as Checkr refuses them.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
var candidates = new ConcurrentDictionary<string, bool>();

bool HasApiKey(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    if (!header.StartsWith("Basic ", StringComparison.Ordinal))
        return false;
    var user = Encoding.UTF8.GetString(Convert.FromBase64String(header["Basic ".Length..])).Split(':')[0];
    return user.Length > 0;
}

string Now() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");

app.MapPost("/v1/candidates", async (HttpRequest request) =>
{
    if (!HasApiKey(request))
        return Results.Unauthorized();
    var body = await JsonNode.ParseAsync(request.Body) ?? new JsonObject();
    var id = Guid.NewGuid().ToString("N");
    body["id"] = id;
    body["object"] = "candidate";
    body["uri"] = $"/v1/candidates/{id}";
    body["created_at"] = Now();
    candidates[id] = true;
    return Results.Json(body, statusCode: 201);
});

app.MapPost("/v1/invitations", async (HttpRequest request) =>
{
    if (!HasApiKey(request))
        return Results.Unauthorized();
    var body = await JsonNode.ParseAsync(request.Body) ?? new JsonObject();
    if (string.IsNullOrEmpty(body["candidate_id"]?.GetValue<string>()))
        return Results.BadRequest(new { error = "candidate_id is required" });
    if (!candidates.ContainsKey(body["candidate_id"]!.GetValue<string>()))
        return Results.NotFound(new { error = "Not Found" });
    var id = Guid.NewGuid().ToString("N");
    return Results.Json(new
    {
        id,
        @object = "invitation",
        uri = $"/v1/invitations/{id}",
        status = "pending",
        invitation_url = $"{request.Scheme}://{request.Host}/invitations/{id}",
        package = body["package"]?.GetValue<string>(),
        candidate_id = body["candidate_id"]!.GetValue<string>(),
        created_at = Now(),
        expires_at = DateTime.UtcNow.AddDays(7).ToString("yyyy-MM-ddTHH:mm:ssZ")
    }, statusCode: 201);
});

app.Run();
