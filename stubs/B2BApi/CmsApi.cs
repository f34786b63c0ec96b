// Stands in for the backend endpoints of the CMS pages: the settings of a web application's page (path) and the
// structured content (news, banners) as its edit form reads and saves it, over the store's rows (sets GetAllPages,
// structuredcontentheadernew and structuredcontenttype).
using System.Text.Json;
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels;

namespace B2BApi;

public static class CmsApi
{
    const string Pages = "GetAllPages", Content = "structuredcontentheadernew";

    /// <summary>The edit form's names of the content row's list names; the other fields keep their names.</summary>
    static readonly (string Model, string Row)[] Renamed =
        [("Uid", "uid"), ("Name", "title"), ("Description", "description"), ("From", "content_date"), ("To", "expire_date"), ("Active", "is_active")];
    static readonly string[] Kept = ["TypeUid", "Content", "CustomLink", "Image", "ImageType", "File", "FileName", "FileType"];

    static IResult ApiError(string message, int status) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static JsonObject Find(Store s, string set, string property, Guid uid) => s[set].FirstOrDefault(r => Store.GuidOf(r, property) == uid);

    static JsonObject Page(Store s, Guid path, Guid application) =>
        s[Pages].FirstOrDefault(r => Store.GuidOf(r, "PathId") == path && Store.GuidOf(r, "ApplicationId") == application);

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapGet("GetPathByUid/{path:guid}/{application:guid}", (Store s, Guid path, Guid application) =>
        {
            lock (s.Sync) return Page(s, path, application) is { } row ? Results.Json(row) : ApiError("ItemNotFound", 404);
        });

        api.MapPost("PostPathSettings", (Store s, AspnetPathModel page) =>
        {
            lock (s.Sync)
            {
                var rows = s[Pages];
                var index = rows.IndexOf(Page(s, page.PathId, page.ApplicationId));
                if (index < 0) return ApiError("ItemNotFound", 404);
                rows[index] = JsonSerializer.SerializeToNode(page).AsObject();
                return Results.Json(rows[index]);
            }
        });

        api.MapGet("GetStructureContentHeader({uid:guid})", (Store s, Guid uid) =>
        {
            lock (s.Sync)
            {
                var row = Find(s, Content, "uid", uid);
                if (row == null) return ApiError("ItemNotFound", 404);
                var model = new JsonObject();
                foreach (var (name, stored) in Renamed) model[name] = row[stored]?.DeepClone();
                foreach (var name in Kept) model[name] = row[name]?.DeepClone();
                return Results.Json(model);
            }
        });

        // Adds the content, or changes the one of the same Uid; its layout (news 0, banner 1) is its type's.
        api.MapPost("PostStructuredContentHeader", (Store s, NewStructureContentNewsModel content) =>
        {
            lock (s.Sync)
            {
                var type = Find(s, "structuredcontenttype", "Uid", content.TypeUid);
                if (type == null) return ApiError("UnknownContentType", 400);
                var model = JsonSerializer.SerializeToNode(content).AsObject();
                var row = Find(s, Content, "uid", content.Uid);
                if (row == null) s[Content].Add(row = new JsonObject());
                foreach (var (name, stored) in Renamed) row[stored] = model[name]?.DeepClone();
                foreach (var name in Kept) row[name] = model[name]?.DeepClone();
                row["Type"] = new JsonObject { ["structured_content_type"] = type["structured_content_type"]?.DeepClone() };
                return Results.Ok();
            }
        });

        api.MapPut("RemoveStructureContentImage({uid:guid})", (Store s, Guid uid) =>
        {
            lock (s.Sync)
            {
                var row = Find(s, Content, "uid", uid);
                if (row == null) return ApiError("ItemNotFound", 404);
                row["Image"] = null;
                row["ImageType"] = null;
                return Results.Ok();
            }
        });

        api.MapDelete("DeleteStructuredContent({uid:guid})", (Store s, Guid uid) =>
        {
            lock (s.Sync) return s[Content].Remove(Find(s, Content, "uid", uid)) ? Results.NoContent() : ApiError("ItemNotFound", 404);
        });
    }
}
