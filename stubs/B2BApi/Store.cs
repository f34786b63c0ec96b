// Stands in for the B2B backend's database: an in-memory store of JSON rows, one entity set per seed/*.json file.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace B2BApi;

public class Store
{
    static readonly JsonDocumentOptions ReadOptions = new() { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    /// <summary>The day the seeds take as today.</summary>
    public static readonly DateTime SeedDay = new(2026, 12, 13);

    /// <summary>The whole days from SeedDay to the day the store starts: Load moves every seeded date by them.</summary>
    public static readonly int DayShift = (DateTime.Today - SeedDay).Days;

    /// <summary>Entity sets by name (the seed file name without ".json"), case-insensitive.</summary>
    public Dictionary<string, List<JsonObject>> Sets { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The client each user (oid) has selected; a user without an entry gets the first of their clients.</summary>
    public Dictionary<Guid, Guid> SelectedClients { get; } = new();

    /// <summary>The application ids of the last accepted call per admin endpoint ("RemoveCache", "ResetApi").</summary>
    public Dictionary<string, List<Guid>> LastCalls { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Lock this object while reading or changing the store from a request.</summary>
    public object Sync { get; } = new();

    /// <summary>The rows of a set; an unknown set is created empty.</summary>
    public List<JsonObject> this[string set]
    {
        get
        {
            if (!Sets.TryGetValue(set, out var rows)) Sets[set] = rows = new List<JsonObject>();
            return rows;
        }
    }

    /// <summary>Loads every *.json file of a folder; each holds a JSON array of objects.</summary>
    public static Store Load(string folder)
    {
        var store = new Store();
        foreach (var file in Directory.GetFiles(folder, "*.json"))
        {
            var text = Regex.Replace(File.ReadAllText(file), @"(?<="")\d{4}-\d{2}-\d{2}(?=[T""])", m =>
                DateTime.ParseExact(m.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(DayShift).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            var array = JsonNode.Parse(text, documentOptions: ReadOptions)!.AsArray();
            store.Sets[Path.GetFileNameWithoutExtension(file)] = array.Select(n => n!.AsObject().DeepClone().AsObject()).ToList();
        }
        return store;
    }

    /// <summary>Finds the seed folder: next to the assembly (copied to output), else under the content root.</summary>
    public static string SeedFolder(string contentRoot)
    {
        var besideAssembly = Path.Combine(AppContext.BaseDirectory, "seed");
        return Directory.Exists(besideAssembly) ? besideAssembly : Path.Combine(contentRoot, "seed");
    }

    /// <summary>Reads a Guid property of a row (null when missing or not a Guid).</summary>
    public static Guid? GuidOf(JsonObject row, string property) =>
        row[property] is JsonValue v && v.TryGetValue(out string s) && Guid.TryParse(s, out var g) ? g : null;
}
