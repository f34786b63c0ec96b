// Stands in for the backend's task actions of the task list, over the store's tasks (seed/tasks.json; the list itself is
// the entity set ProjectManagment/Tasks): the clients that have tasks, a task created or edited from the side panel,
// marked done (work_state 1) or deleted (work_state 9).
using System.Text.Json.Nodes;
using B2BAdmin.ViewModels;

namespace B2BApi;

public static class TasksApi
{
    static IResult ApiError(string message, int status = 400) => Results.Json(new { errorType = 2, message }, statusCode: status);

    static JsonObject FindTask(Store s, string uid) =>
        Guid.TryParse(uid, out var g) ? s["tasks"].FirstOrDefault(t => Store.GuidOf(t, "uid") == g) : null;

    /// <summary>A client's name from the client list the side panel picks from, else from the client data.</summary>
    static string ClientName(Store s, Guid client) =>
        (string)s["client"].Concat(s["clientinfo"]).FirstOrDefault(c => (Store.GuidOf(c, "uid") ?? Store.GuidOf(c, "Uid")) == client)?["Name"];

    static IResult SetState(Store s, string uid, int state)
    {
        lock (s.Sync)
        {
            var task = FindTask(s, uid);
            if (task == null) return ApiError("ItemNotFound", 404);
            task["work_state"] = state;
            return Results.Ok();
        }
    }

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapGet("TasksClients", (Store s) =>
        {
            lock (s.Sync)
                return Results.Json(s["tasks"].Select(t => t["Client"]).OfType<JsonObject>().DistinctBy(c => Store.GuidOf(c, "uid"))
                    .Select(c => new { Uid = Store.GuidOf(c, "uid"), Name = (string)c["name"] }).OrderBy(c => c.Name).ToList());
        });

        // A task without Uid is new; the empty Guid as salesperson or client is none.
        api.MapPost("ProjectManagment/NewTask", (Store s, PMNewTask task) =>
        {
            lock (s.Sync)
            {
                var row = task.Uid == null ? null : FindTask(s, task.Uid.ToString());
                if (task.Uid != null && row == null) return ApiError("ItemNotFound", 404);
                if (row == null) s["tasks"].Add(row = new JsonObject { ["uid"] = Guid.NewGuid().ToString(), ["work_state"] = 0 });
                var client = task.ClientUid is { } c && c != Guid.Empty ? c.ToString() : null;
                var user = task.UserUid is { } u && u != Guid.Empty ? u.ToString() : null;
                row["subject"] = task.TaskName;
                row["post_date"] = task.StartDate;
                row["limit_date"] = task.DueDate;
                row["client_uid"] = client;
                row["Client"] = client == null ? null : new JsonObject { ["uid"] = client, ["name"] = ClientName(s, task.ClientUid.Value) ?? task.ClientName };
                row["TaskSections"] = new JsonArray(new JsonObject { ["text"] = task.Description });
                row["TaskAssignedUsers"] = user == null ? new JsonArray() : new JsonArray(new JsonObject { ["user_uid"] = user });
                row["CommercialistUid"] = user ?? Guid.Empty.ToString();
                row["ClientUid"] = client ?? Guid.Empty.ToString();
                return Results.Json(row);
            }
        });

        api.MapPost("ProjectManagment/DoneTask({uid})", (Store s, string uid) => SetState(s, uid, 1));
        api.MapDelete("ProjectManagment/DeleteTask({uid})", (Store s, string uid) => SetState(s, uid, 9));
    }
}
