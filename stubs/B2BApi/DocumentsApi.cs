// Stands in for the backend endpoints of the document pages beyond their entity sets: a document's state change from
// the document list, and the document's provisioning settings (JSON text kept in the document's row).
using System.Text.Json;
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels.Core;

namespace B2BApi;

public static class DocumentsApi
{
    /// <summary>The length of the settings column; longer text fails in the database.</summary>
    public const int ProvisioningSettingsLength = 4000;

    static IResult ApiError(ApiErrorType errorType, string message, int status = 400) =>
        Results.Json(new { errorType, message }, statusCode: status);

    static JsonObject Document(Store s, Guid uid) => s["document"].FirstOrDefault(r => Store.GuidOf(r, "Uid") == uid);

    /// <summary>Gives a document a state of its type: the state's number, name and colour.</summary>
    public static void SetState(JsonObject document, JsonObject state)
    {
        document["DocumentState"] = state["type"]?.DeepClone();
        document["DocumentStateName"] = state["name"]?.DeepClone();
        document["DocumentStateColor"] = state["color"]?.DeepClone();
        document["AdminCss"] = state["color"]?.DeepClone();
    }

    /// <summary>The states of a document's type (store property DocumentType of the state rows).</summary>
    public static IEnumerable<JsonObject> StatesOf(Store s, JsonObject document) =>
        s["documentstate"].Where(st => st["DocumentType"]?.ToJsonString() == document["DocumentType"]?.ToJsonString());

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapPost("Document/UpdateDocumentState({document},{state})", (Store s, string document, string state) =>
        {
            lock (s.Sync)
            {
                var row = Guid.TryParse(document, out var uid) ? Document(s, uid) : null;
                if (row == null) return ApiError(ApiErrorType.ClientException, "ItemNotFound", 404);
                var newState = StatesOf(s, row).FirstOrDefault(st => Store.GuidOf(st, "uid") is { } g && g.ToString() == state);
                if (newState == null) return ApiError(ApiErrorType.ClientException, "UnknownDocumentState");
                SetState(row, newState);
                return Results.Ok();
            }
        });

        api.MapGet("GetDocumentProvisioningSettings/{document:guid}", (Store s, Guid document) =>
        {
            lock (s.Sync)
            {
                var row = Document(s, document);
                if (row == null) return ApiError(ApiErrorType.ClientException, "ItemNotFound", 404);
                return Results.Text((string)row["ProvisioningSettings"] ?? "", "application/json");
            }
        });

        // The edited settings arrive as raw text: it must be JSON, and fit the settings column of a stored document.
        api.MapPost("SaveDocumentProvisioningSettings/{document:guid}", async (Store s, Guid document, HttpRequest request) =>
        {
            var text = await new StreamReader(request.Body).ReadToEndAsync();
            try { using var _ = JsonDocument.Parse(text); }
            catch (JsonException) { return ApiError(ApiErrorType.JsonError, "JsonError"); }
            lock (s.Sync)
            {
                var row = Document(s, document);
                if (row == null) return ApiError(ApiErrorType.ClientException, "ItemNotFound", 404);
                if (text.Length > ProvisioningSettingsLength) return ApiError(ApiErrorType.SqlError, "String or binary data would be truncated");
                row["ProvisioningSettings"] = text;
                return Results.Ok();
            }
        });
    }
}
