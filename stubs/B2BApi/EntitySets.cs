// Stands in for the backend's OData entity sets behind the app's grids and dropdowns (api/{set}): one table maps each
// data-manager URL to its row model and store set; one generic handler reads (OData $filter/$orderby/$skip/$top/$count/
// $select applied with Microsoft.AspNetCore.OData) and saves (POST, PUT/PATCH/DELETE by key) the store's rows.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin.ViewModels.Core;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;

namespace B2BApi;

/// <summary>A data-manager URL: api/{Name}[/{segment}|({segment},...)], its row model and the store set holding its rows.</summary>
/// <param name="Segments">Names of the values a path suffix carries (comma-separated), each a filter on the row.</param>
/// <param name="Map">Explicit "context:property" lines (';'-separated) for a header, query or segment value whose property
/// is not found by its name; a dotted property is nested; a property the model lacks is kept in the store row only.</param>
/// <param name="Seed">The store set (seed file name without .json); by default the name.</param>
public record EntitySet(string Name, Type Type, string Segments = null, string Map = null, string Seed = null)
{
    public string StoreSet => Seed ?? Name.Replace('/', '.');
}

public static class EntitySets
{
    public static readonly EntitySet[] Table =
    [
        // Clients
        new("client", typeof(ClientsGridModel), Map: "ClientType:ClientType"),
        new("masterclientusermodels", typeof(UserModel)),
        new("allclientgroups", typeof(ClientGroup)),
        new("combopartners", typeof(ClientsGridModel), Seed: "client"),
        new("clientdirrection", typeof(ClientDirrection), Map: "ClientId:client_uid"),
        new("clientusers", typeof(ClientUserModel), Map: "ClientId:ClientId"),
        new("PaymentMethodBySpecificClient", typeof(PaymentMethodModel), Map: "ClientId:ClientUid"),
        new("ShippingMethodBySpecificClient", typeof(ShippingMethodModel), Map: "ClientId:ClientUid"),
        new("ClientApiKeyCalls", typeof(ApiKeyCall), Map: "ClientId:client_uid"),
        new("ClientTargetBonus", typeof(ClientTargetBonusModel)),
        new("BonusesPerClient", typeof(FceBonusesPerClientView)),
        new("ClientsBasicInfo", typeof(ClientBasicInfoModel)),
        new("ClientGroupsBasicInfo", typeof(ClientGroupBasicInfoModel)),
        new("comboclients", typeof(ClientsGridModel), Seed: "client"),
        new("clientlocation", typeof(ClientLocation)),
        // Sales items
        new("salesitemmodels", typeof(SalesItemModel)),
        new("salesitem", typeof(SalesItem)),
        new("measureunit", typeof(MeasureUnitModel)),
        new("salesitemprice", typeof(SalesItemPriceModel)),
        new("salespricegroup", typeof(SalesPriceGroup)),
        new("currency", typeof(CurrencyModel)),
        new("salesitemattributevalues", typeof(SalesItemAttributeValueModel), Map: "SalesItemId:SalesItemUid"),
        new("attributedefinition", typeof(AttributeDefinitionModel)),
        new("SalesItemsCommentsGrid", typeof(SalesItemComment), Map: "sales_item_uid:SalesItem.uid"),
        new("salesitemimage", typeof(SalesItemImage), Map: "SalesItemId:SalesItemUid"),
        new("warehousesalesitem", typeof(WarehouseSalesItemModel), Map: "SalesItemId:SalesItemUid"),
        new("warehouse", typeof(WarehouseModel)),
        new("salesitemgroup", typeof(SalesItemGroupGridModel), Segments: "ParentUid"),
        new("Autors", typeof(AutorModel)),
        new("PriceGroup", typeof(SalesPriceGroupModel)),
        new("GetSalesList", typeof(SalesListModel)),
        new("SalesListItems", typeof(SalesItemModel), Segments: "SalesListUid"),
        new("GetListTypeForCbx", typeof(KeyValueModel)),
        new("salesdiscount", typeof(GuidNameModel)),
        // Documents and logistics
        new("GetDocuments", typeof(DocumentModel), Seed: "document"),
        new("DocumentInvoice", typeof(DocumentModel), Segments: "DispatchDocumentUid", Seed: "document"),
        new("DocumentDocumentStatesPerDocumentType", typeof(DocumentState), Segments: "DocumentType", Seed: "documentstate"),
        new("DocumentState", typeof(DocumentState)),
        new("DocumentType", typeof(DocumentTypeModel)),
        new("TransportDocument", typeof(TransportDocumentModel)),
        new("DispatchDocument", typeof(DispatchDocumentModel), Segments: "TransportDocumentUid"),
        new("Settlements", typeof(KeyValueModel)),
        new("Streets", typeof(KeyValueModel), Segments: "City"),
        new("Routes", typeof(B2BAdmin.Models.Route)),
        new("allusers", typeof(User)),
        new("RouteClients", typeof(RouteClient), Map: "routeUid:route_uid"),
        // Config settings
        new("PaymentMethod", typeof(PaymentMethodModel)),
        new("PaymentMethodClient", typeof(Client), Segments: "PaymentMethodClientUid"),
        new("ShippingMethodPriceRange", typeof(ShippingMethodPriceRange), Segments: "ShippingMethodPriceUid",
            Map: "ShippingMethodPriceUid:terms_shipping_method_uid"),
        new("ShippingMethodClient", typeof(Client), Segments: "ShippingMethodUid"),
        new("ShippingMethodWarehouse", typeof(Warehouse), Segments: "ShippingMethodWarehouseUid"),
        new("CommentTypesGrid", typeof(ClientCommentType), Seed: "commenttypes"),
        new("Disclaimers", typeof(Disclaimer)),
        new("SiteSettings", typeof(SiteSettingsModel)),
        new("GetAspnetApplications", typeof(AspnetApplicationModel), Seed: "applications"),
        new("GetApplications", typeof(AspnetApplicationModel), Seed: "applications"),
        new("BSConfig", typeof(BSConfigModel)),
        new("InterfaceConfig", typeof(InterfaceConfigModel)),
        new("NotificationSendingServices", typeof(NotificationSendingService)),
        new("NotificationTemplates", typeof(NotificationTemplateModel)),
        new("NotificationEvents", typeof(NotificationEvent)),
        // CMS, reports, tasks
        new("GetAllPages", typeof(AspnetPathModel)),
        new("structuredcontentheadernew", typeof(StructuredContentHeader), Segments: "TypeUid,Type",
            Map: "Type:Type.structured_content_type"),
        new("structuredcontenttype", typeof(StructuredContentType)),
        new("report/bySalesPerson", typeof(ReportBySalesPersonModel)),
        new("PowerBIReports", typeof(PowerBIReportByClientModel)),
        new("ProjectManagment/Tasks", typeof(WtTask), Map: "CommercialistUid:CommercialistUid;ClientUid:ClientUid", Seed: "tasks"),
        // The Calculus lookups of the interface-configuration view (/testpage)
        new("GetCalculusAllTipoviCenovnika", typeof(Calculus_TipoviCenovnika)),
        new("GetCalculusAllVrsteDokumenata", typeof(Calculus_VrstaDokumenta)),
        new("GetCalculusAllWarehouses", typeof(Calculus_PodaciOrgJed)),
        // ERP tables (read-only grids and the Calculus interface-config lookups)
        .. new[]
        {
            "CalculusZaduzenjeKomitenata", "CalculusCenovnikArtUsl", "CalculusDajAkcijskiPopust", "CalculusDajUslovePlacanja", "CalculusGrupaArtUsl",
            "CalculusGrupeKomitenta", "CalculusPodaciArtikla", "CalculusPodaciKomitenta", "CalculusPodaciKomitentaOstalo",
            "CalculusStanjeArtikla", "CalculusVrednostiSvojstavaArtikla", "CalculusPodaciOrgJed", "CalculusTipoviCenovnika",
            "CalculusVrednostiSvojstava", "CalculusVrstaDokumenta", "InFormoAkcija", "InFormoDrzava", "InFormoKomitent",
            "InFormoKomitentCene", "InFormoMestoIsporuke", "InFormoRoba", "InFormoRobaKompozitni", "InFormoRobaPosebni",
            "InFormoRobaStanje", "InFormoRobnaGrupa", "InFormoSyncLog", "PantheonAtributtes", "PantheonCassasconto",
            "PantheonCategoryDefinition", "PantheonClientData", "PantheonClientMovements", "PantheonClientPricegroup",
            "PantheonClientRabate", "PantheonDocumentHeader", "PantheonDocumentItem", "PantheonExchangeRate",
            "PantheonDokumentiHead:PantheonPantheonDokumentiHead", "PantheonDokumentItem:PantheonPantheonDokumentiItem",
            "PantheonProductData:PantheonProductdata", "PantheonProductPrice:PantheonProductprice",
            "PantheonProductStock:PantheonProductstock",
            "PantheonSalesPerson", "PantheonSyncLog", "PantheonWarehouses",
        }.Select(ErpSet),
    ];

    /// <summary>"PantheonProductData:PantheonProductdata" is api/GetPantheonProductData with rows Pantheon_ProductdataModel.</summary>
    static EntitySet ErpSet(string spec)
    {
        var (url, model) = spec.Contains(':') ? (spec.Split(':')[0], spec.Split(':')[1]) : (spec, spec);
        var erp = new[] { "Calculus", "InFormo", "Pantheon" }.First(model.StartsWith);
        var type = typeof(WarehouseModel).Assembly.GetType($"B2BAdmin.ViewModels.{erp}_{model[erp.Length..]}Model", throwOnError: true);
        return new EntitySet("Get" + url, type);
    }

    /// <summary>The context headers the code sends; each filters (and on save fills) the property its name says.</summary>
    public static readonly string[] ContextHeaders =
        ["ClientId", "SalesItemId", "ClientType", "routeUid", "PaymentMethodClientUid", "ShippingMethodPriceUid", "ShippingMethodWarehouseUid"];

    public static readonly IEdmModel Model = BuildModel();

    static IEdmModel BuildModel()
    {
        var builder = new ODataConventionModelBuilder();
        foreach (var set in Table)
        {
            var entity = builder.AddEntityType(set.Type);
            if (!entity.Keys.Any()) foreach (var key in KeyProperties(set.Type)) entity.HasKey(key);
            builder.AddEntitySet(new string(set.Name.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray()), entity);
        }
        return builder.GetEdmModel();
    }

    /// <summary>[Key] properties; else the one named Uid or Id; else the first.</summary>
    public static PropertyInfo[] KeyProperties(Type type)
    {
        var props = type.GetProperties();
        var keyed = props.Where(p => p.IsDefined(typeof(KeyAttribute))).ToArray();
        if (keyed.Length > 0) return keyed;
        var named = props.FirstOrDefault(p => p.Name.Equals("uid", StringComparison.OrdinalIgnoreCase) || p.Name.Equals("id", StringComparison.OrdinalIgnoreCase));
        return [named ?? props[0]];
    }

    public static EntitySet Find(string path, out string rest)
    {
        var set = Table.Where(s => path.StartsWith(s.Name, StringComparison.OrdinalIgnoreCase)
                && (path.Length == s.Name.Length || path[s.Name.Length] is '/' or '('))
            .MaxBy(s => s.Name.Length);
        rest = set == null ? null : path[set.Name.Length..];
        return set;
    }

    public static void Map(WebApplication app) =>
        app.MapMethods("/api/{**path}", ["GET", "POST", "PUT", "PATCH", "DELETE"], Handle);

    static IResult Error(ApiErrorType type, string message, int status) =>
        Results.Json(new ApiError { errorType = type, message = message }, statusCode: status);

    static async Task<IResult> Handle(string path, HttpContext http, Store store, Microsoft.Extensions.Options.IOptions<Microsoft.AspNetCore.Http.Json.JsonOptions> json)
    {
        var set = Find(path ?? "", out var rest);
        if (set == null) return Error(ApiErrorType.ServerException, "UnknownEntitySet", 404);
        var opts = json.Value.SerializerOptions;
        var method = http.Request.Method;

        // The path suffix: "/a/b", "(a,b)", "/a(key)", "(a,b)(key)" or "/key": segment values first; a value beyond the named
        // segments is the key (the last parenthesized group, else the last part).
        var first = rest.IndexOf('(');
        var parts = (first < 0 ? rest : rest[..first]).Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        var groups = Regex.Matches(rest, @"\(([^)]*)\)").Select(m => m.Groups[1].Value).ToList();
        var names = (set.Segments ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        string key = null;
        if (parts.Count + groups.Sum(g => g.Split(',').Length) > names.Length)
        {
            var list = groups.Count > 0 ? groups : parts;
            key = list[^1];
            list.RemoveAt(list.Count - 1);
        }
        parts.AddRange(groups.SelectMany(g => g.Split(',')));
        var context = Context(set, http.Request, names.Zip(parts).ToDictionary(p => p.First, p => Uri.UnescapeDataString(p.Second)));
        var text = method is "POST" or "PUT" or "PATCH" ? await new StreamReader(http.Request.Body).ReadToEndAsync() : null;

        lock (store.Sync)
        {
            var rows = store[set.StoreSet];
            var scoped = rows.Where(r => context.All(c => string.Equals(Text(At(r, c.Path)), c.Value, StringComparison.OrdinalIgnoreCase))).ToList();
            var keyProps = KeyProperties(set.Type);
            JsonObject existing = key == null ? null : scoped.FirstOrDefault(r => KeyMatches(r, keyProps, key));
            if (key != null && existing == null && method != "POST") return Error(ApiErrorType.ClientException, "ItemNotFound", 404);

            if (method == "GET")
            {
                if (existing != null) return Results.Json(Shape(existing, set.Type, opts), opts);
                try
                {
                    var page = (ODataPage)typeof(EntitySets).GetMethod(nameof(Query), BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(set.Type).Invoke(null, [scoped, http.Request, opts]);
                    var value = new JsonArray(page.Rows.Select(r => (JsonNode)Select(JsonSerializer.SerializeToNode(r, set.Type, opts).AsObject(), http.Request)).ToArray());
                    // A plain GET (no query string at all) is a plain list, as the app's own HttpClient calls expect.
                    if (http.Request.QueryString.HasValue == false) return Results.Json(value, opts);
                    // This stub adds @odata.count to every response that has a query string, with
                    // or without $count=true. The OData protocol includes the count only when
                    // $count=true is requested.
                    return Results.Json(new JsonObject { ["@odata.count"] = page.Count, ["value"] = value }, opts);
                }
                catch (TargetInvocationException e) when (e.InnerException is ODataException)
                {
                    return Error(ApiErrorType.ClientException, "InvalidQuery", 400);
                }
            }

            if (method == "DELETE") { rows.Remove(existing); return Results.NoContent(); }

            JsonObject body;
            try { body = JsonNode.Parse(text) as JsonObject; }
            catch (JsonException) { body = null; }
            if (body == null) return Error(ApiErrorType.ClientException, "InvalidData", 400);

            // PATCH merges the given model properties into the stored row; POST and PUT take the whole row.
            var row = method == "PATCH" ? existing.DeepClone().AsObject() : new JsonObject();
            var modelProps = set.Type.GetProperties();
            foreach (var (name, node) in body)
            {
                var prop = modelProps.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (prop != null) row[prop.Name] = node?.DeepClone();
            }
            object model;
            try { model = row.Deserialize(set.Type, opts); }
            catch (JsonException) { return Error(ApiErrorType.ClientException, "InvalidData", 400); }
            var missing = modelProps.FirstOrDefault(p => p.GetCustomAttribute<RequiredAttribute>() is { } req && !req.IsValid(p.GetValue(model)));
            if (missing != null) return Error(ApiErrorType.ClientException, "FieldRequired", 400);

            var saved = JsonSerializer.SerializeToNode(model, set.Type, opts).AsObject();
            if (existing != null)   // keep what the store holds beyond the model (the context properties)
                foreach (var (name, node) in existing)
                    if (!saved.ContainsKey(name)) saved[name] = node?.DeepClone();
            foreach (var c in context) SetAt(saved, c.Path, c.Node);

            if (method == "POST")
            {
                foreach (var k in keyProps.Where(k => IsEmpty(saved[k.Name])))
                    saved[k.Name] = NewKey(k.PropertyType, rows, k.Name);
                if (rows.Any(r => keyProps.All(k => Text(r[k.Name]) == Text(saved[k.Name]))))
                    return Error(ApiErrorType.ItemExists, "ItemExists", 400);
                rows.Add(saved);
                return Results.Json(Shape(saved, set.Type, opts), opts, statusCode: 201);
            }
            foreach (var k in keyProps) saved[k.Name] = existing[k.Name]?.DeepClone();
            rows[rows.IndexOf(existing)] = saved;
            return Results.Json(Shape(saved, set.Type, opts), opts);
        }
    }

    record ODataPage(int Count, List<object> Rows);

    /// <summary>Applies $filter and $orderby with ODataQueryOptions over the rows as T, counts, then $skip and $top.</summary>
    static ODataPage Query<T>(List<JsonObject> rows, HttpRequest request, JsonSerializerOptions opts)
    {
        var options = new ODataQueryOptions<T>(new ODataQueryContext(Model, typeof(T), null), request);
        var settings = new ODataQuerySettings { HandleNullPropagation = HandleNullPropagationOption.True, EnsureStableOrdering = false };
        var all = rows.Select(r => r.Deserialize<T>(opts)).ToList().AsQueryable();
        // $expand is listed among the options ApplyTo ignores, and nothing later applies it, so
        // this stub accepts $expand and never inlines related rows. An OData service that supports
        // $expand returns the expanded navigation properties.
        var filtered = ((IQueryable<T>)options.ApplyTo(all, settings,
            AllowedQueryOptions.Skip | AllowedQueryOptions.Top | AllowedQueryOptions.Select | AllowedQueryOptions.Expand | AllowedQueryOptions.Count)).ToList();
        IEnumerable<T> page = filtered;
        if (options.Skip != null) page = page.Skip(options.Skip.Value);
        if (options.Top != null) page = page.Take(options.Top.Value);
        return new ODataPage(filtered.Count, page.Cast<object>().ToList());
    }

    /// <summary>$select keeps the named properties (matched case-insensitively).</summary>
    static JsonObject Select(JsonObject row, HttpRequest request)
    {
        var select = request.Query["$select"].ToString();
        if (string.IsNullOrWhiteSpace(select)) return row;
        var names = select.Split(',', StringSplitOptions.TrimEntries);
        foreach (var name in row.Select(p => p.Key).ToList())
            if (!names.Contains(name, StringComparer.OrdinalIgnoreCase)) row.Remove(name);
        return row;
    }

    record ContextValue(string Path, string Value, JsonNode Node);

    /// <summary>
    /// The values that scope a request: path segments, context headers and plain (non-$) query parameters. Each goes to
    /// the property of the Map line naming it, else to the model property its name says (ClientId: ClientId, ClientUid,
    /// client_uid, client_id), else (a segment only) to a store property of its own name; otherwise it is ignored.
    /// </summary>
    static List<ContextValue> Context(EntitySet set, HttpRequest request, Dictionary<string, string> segments)
    {
        var values = new Dictionary<string, (string Value, bool Segment)>(StringComparer.OrdinalIgnoreCase);
        foreach (var h in ContextHeaders) if (request.Headers.TryGetValue(h, out var v)) values[h] = (v.ToString(), false);
        foreach (var q in request.Query.Where(q => !q.Key.StartsWith('$'))) values[q.Key] = (q.Value.ToString(), false);
        foreach (var s in segments) values[s.Key] = (s.Value, true);

        var map = (set.Map ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(':'))
            .ToDictionary(l => l[0].Trim(), l => l[1].Trim(), StringComparer.OrdinalIgnoreCase);
        var result = new List<ContextValue>();
        foreach (var (name, (value, segment)) in values)
        {
            if (string.IsNullOrWhiteSpace(value)) continue;
            var path = map.GetValueOrDefault(name) ?? ByName(set.Type, name) ?? (segment ? name : null);
            if (path == null) continue;
            result.Add(new ContextValue(path, value, Typed(set.Type, path, value)));
        }
        return result;
    }

    static string Norm(string name) => name.Replace("_", "").ToLowerInvariant();

    static string ByName(Type type, string name)
    {
        var n = Norm(name);
        var candidates = new List<string> { n };
        if (n.EndsWith("uid")) candidates.Add(n[..^3] + "id");
        else if (n.EndsWith("id")) candidates.Add(n[..^2] + "uid");
        return type.GetProperties().FirstOrDefault(p => candidates.Contains(Norm(p.Name)))?.Name;
    }

    /// <summary>The value as a JSON node of the property's type (a string where the model has no such property).</summary>
    static JsonNode Typed(Type type, string path, string value)
    {
        PropertyInfo prop = null;
        foreach (var part in path.Split('.'))
        {
            prop = type?.GetProperty(part);
            type = prop?.PropertyType;
        }
        if (prop == null) return JsonValue.Create(value);
        var target = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
        try { return JsonSerializer.SerializeToNode(TypeDescriptor.GetConverter(target).ConvertFromInvariantString(value), target); }
        catch (Exception) { return JsonValue.Create(value); }
    }

    static JsonNode At(JsonObject row, string path)
    {
        JsonNode node = row;
        foreach (var part in path.Split('.')) node = (node as JsonObject)?[part];
        return node;
    }

    static void SetAt(JsonObject row, string path, JsonNode value)
    {
        var parts = path.Split('.');
        foreach (var part in parts[..^1])
            row = row[part] as JsonObject ?? (JsonObject)(row[part] = new JsonObject());
        row[parts[^1]] = value.DeepClone();
    }

    static string Text(JsonNode node) => node is not JsonValue v ? null
        : v.GetValueKind() == JsonValueKind.String ? JsonSerializer.Deserialize<string>(v.ToJsonString()) : v.ToJsonString();

    static bool IsEmpty(JsonNode node) => Text(node) is null or "" or "0" or "00000000-0000-0000-0000-000000000000";

    static JsonNode NewKey(Type type, List<JsonObject> rows, string name)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(Guid) || type == typeof(string)) return JsonNode.Parse($"\"{Guid.NewGuid()}\"");   // as a seed row holds it
        return JsonValue.Create(rows.Select(r => long.TryParse(Text(r[name]), out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1);
    }

    /// <summary>A key as the URL carries it: 5, abc-guid, 'text', guid'...', or Name=value,Other='x' for a compound key.</summary>
    static bool KeyMatches(JsonObject row, PropertyInfo[] keys, string key)
    {
        static string Bare(string s) => (s.Trim().StartsWith("guid'") ? s.Trim()[4..] : s.Trim()).Trim('\'');
        var parts = key.Split(',');
        if (parts.Length == 1 && !key.Contains('=')) return string.Equals(Text(row[keys[0].Name]), Bare(Uri.UnescapeDataString(key)), StringComparison.OrdinalIgnoreCase);
        return parts.Select(p => p.Split('=', 2)).All(p => p.Length == 2
            && keys.FirstOrDefault(k => k.Name.Equals(p[0].Trim(), StringComparison.OrdinalIgnoreCase)) is { } k
            && string.Equals(Text(row[k.Name]), Bare(Uri.UnescapeDataString(p[1])), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The row as its model shows it: the model's properties only, with their exact names.</summary>
    static JsonNode Shape(JsonObject row, Type type, JsonSerializerOptions opts) =>
        JsonSerializer.SerializeToNode(row.Deserialize(type, opts), type, opts);
}
