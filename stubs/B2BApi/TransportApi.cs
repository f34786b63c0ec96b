// Stands in for the backend's transport and dispatch endpoints (transport documents, their shipments and invoices,
// couriers, drivers, receipt numbers, labels and manifests) over the store's rows, and for the local courier service
// under /delivery/, which hands a transport document's shipments to its courier and records each request.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin.ViewModels.Core;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;

namespace B2BApi;

public static class TransportApi
{
    const string Transports = "TransportDocument", Shipments = "DispatchDocument", Documents = "document", Couriers = "deliverycompany";
    static readonly JsonSerializerOptions Read = new() { PropertyNameCaseInsensitive = true };

    /// <summary>A refusal as the logistics pages read it: a list of (Id, Name), the first Name shown.</summary>
    static IResult Refused(string id, string name) => Results.Json(new[] { new KeyValueModel { Id = id, Name = name } }, statusCode: 400);

    static string Text(JsonObject r, string p) => r?[p] is JsonValue v && v.TryGetValue(out string t) ? t : null;
    static int Int(JsonObject r, string p) => r?[p] is JsonValue v && v.TryGetValue(out int i) ? i : 0;
    static decimal Dec(JsonObject r, string p) => r?[p] is JsonValue v && v.TryGetValue(out decimal d) ? d : 0;
    static bool Bool(JsonObject r, string p) => r?[p] is JsonValue v && v.TryGetValue(out bool b) && b;
    static JsonObject ByUid(List<JsonObject> rows, Guid? uid, string key = "Uid") => rows.FirstOrDefault(r => uid != null && Store.GuidOf(r, key) == uid);
    static List<JsonObject> ShipmentsOf(Store s, Guid? td) => s[Shipments].Where(d => Store.GuidOf(d, "TransportDocumentUid") == td).ToList();
    static JsonObject TransportOf(Store s, JsonObject shipment) => ByUid(s[Transports], Store.GuidOf(shipment, "TransportDocumentUid"));
    static bool IsOpen(JsonObject td) => Int(td, "DocumentState") is 0 or 7 or 60;
    /// <summary>An open invoice in no shipment.</summary>
    static bool IsUnassignedInvoice(JsonObject d) => Int(d, "DocumentType") == 0 && Int(d, "DocumentState") == 0 && Store.GuidOf(d, "DispatchDocumentUid") == null;
    static List<KeyValueModel> States(Store s) => s["transportstates"].Select(t => new KeyValueModel { Id = Text(t, "Id"), Name = Text(t, "Name") }).ToList();

    /// <summary>Sets a transport document's or shipment's state with its name and badge colour.</summary>
    static void SetState(Store s, JsonObject row, int state)
    {
        var known = s["transportstates"].FirstOrDefault(t => Text(t, "Id") == state.ToString(CultureInfo.InvariantCulture));
        row["DocumentState"] = state;
        row["DocumentStateName"] = Text(known, "Name");
        row["ColorClass"] = Text(known, "ColorClass");
        row["CssAdmin"] = Text(known, "ColorClass");
    }

    /// <summary>An invoice's state (open 0, assigned to transport 60) with its name and colour from the invoice states.</summary>
    static void SetInvoiceState(Store s, JsonObject invoice, int state)
    {
        var known = s["documentstate"].FirstOrDefault(t => Int(t, "DocumentType") == 0 && Int(t, "type") == state);
        invoice["DocumentState"] = state;
        invoice["DocumentStateName"] = Text(known, "name");
        invoice["AdminCss"] = Text(known, "color");
    }

    /// <summary>A transport document's courier, driver and state names.</summary>
    static void Describe(Store s, JsonObject td)
    {
        var courier = ByUid(s[Couriers], Store.GuidOf(td, "DeliveryCompanyUid"), "uid");
        td["DeliveryCompanyName"] = Text(courier, "name");
        td["IsInternalDeliveryCompany"] = Bool(courier, "isInternal");
        td["Driver"] = Text(ByUid(s["drivers"], Store.GuidOf(td, "DriverUid"), "Id"), "Name");
        SetState(s, td, Int(td, "DocumentState"));
    }

    /// <summary>The one state change a transport document allows: open to awaiting processing, accepted to taken; its shipments follow.</summary>
    static string ChangeState(Store s, JsonObject td, int to)
    {
        var from = Int(td, "DocumentState");
        if (from == to) return null;
        if (!(from == 0 && to == 60 || from == 11 && to == 2)) return "TransportDocument_StateCannotChange";
        var shipments = ShipmentsOf(s, Store.GuidOf(td, "Uid"));
        if (shipments.Count == 0) return "TransportDocument_HasNoDispatchDocuments";
        SetState(s, td, to);
        foreach (var d in shipments.Where(d => Int(d, "DocumentState") != 7)) SetState(s, d, to);
        return null;
    }

    /// <summary>Zip, post office and PAK from the register; the address is valid when the settlement has the street.</summary>
    static bool Address(Store s, JsonObject d)
    {
        var city = s["settlements"].FirstOrDefault(c => Text(c, "Id") == Text(d, "City"));
        var street = s["streets"].FirstOrDefault(t => city != null && Text(t, "City") == Text(city, "Id") && Text(t, "Id") == Text(d, "Street"));
        d["CityName"] = Text(city, "Name");
        d["StreetName"] = Text(street, "Name");
        d["Zip"] = Text(city, "Zip");
        d["PostOffice"] = Text(city, "PostOffice");
        d["Pak"] = Text(street, "Pak");
        d["IsAddressValid"] = street != null && !string.IsNullOrWhiteSpace(Text(d, "StreetNumber"));
        return street != null;
    }

    /// <summary>A shipment's recipient and address as the courier takes them; null when they are complete.</summary>
    static IResult Check(Store s, JsonObject d)
    {
        if (string.IsNullOrWhiteSpace(Text(d, "Name"))) return Refused("Name", "The recipient's name is required.");
        if (!Address(s, d)) return Refused("Street", $"The street '{Text(d, "Street")}' is not known in '{Text(d, "City")}'.");
        if (string.IsNullOrWhiteSpace(Text(d, "StreetNumber"))) return Refused("StreetNumber", "The street number is required.");
        return null;
    }

    /// <summary>Puts a shipment into a transport document: its courier (a new courier drops the receipt number and label), state and sender.</summary>
    static void Place(Store s, JsonObject d, JsonObject td)
    {
        var courier = ByUid(s[Couriers], Store.GuidOf(td, "DeliveryCompanyUid"), "uid");
        if (Store.GuidOf(d, "DeliveryCompanyUid") != Store.GuidOf(td, "DeliveryCompanyUid"))
        {
            d["DeliveryCompanyUid"] = td["DeliveryCompanyUid"]?.DeepClone();
            d["ShippingPrice"] = Dec(courier, "ShippingPrice");
            d["ReceiptNumber"] = null;
            d["PrintState"] = 1;
            d["PrintDate"] = null;
        }
        d["TransportDocumentUid"] = td["Uid"].DeepClone();
        d["InternalDelivery"] = Bool(courier, "isInternal");
        SetState(s, d, Int(td, "DocumentState") == 60 ? 60 : 0);
        if (Text(d, "EmitClientName") != null) return;
        // The sender is the master client, from its data and its first address.
        var master = Store.GuidOf(s["clients"].FirstOrDefault(c => Bool(c, "IsMaster")), "Id");
        var info = ByUid(s["clientinfo"], master);
        var home = s["clientdirrection"].FirstOrDefault(a => Store.GuidOf(a, "client_uid") == master);
        d["EmitClientName"] = Text(info, "Name");
        d["EmitClientPhone"] = Text(info, "Phone");
        d["EmitClientCity"] = Text(home, "city");
        d["EmitClientStreet"] = Text(home, "street") ?? "";
        d["EmitClientStreetNumber"] = Text(home, "street_number");
        d["EmitClientStreetSubnumber"] = Text(home, "street_subnumber");
        d["EmitClientZip"] = Text(home, "zip");
    }

    /// <summary>Totals, weight and invoice references of a shipment from its invoices; a printed label is to be printed again.
    /// A shipment left without invoices is dropped, unless it is a special one.</summary>
    static void Recount(Store s, JsonObject d)
    {
        var invoices = s[Documents].Where(i => Store.GuidOf(i, "DispatchDocumentUid") == Store.GuidOf(d, "Uid")).ToList();
        if (invoices.Count == 0 && !Bool(d, "IsSpecialDocument")) { s[Shipments].Remove(d); return; }
        d["Total"] = invoices.Sum(i => Dec(i, "Total"));
        d["PayTotal"] = invoices.Sum(i => Dec(i, "PayTotal"));
        d["WeightTotal"] = invoices.Sum(i => Dec(i, "WeightTotal"));
        d["ChildReference"] = string.Join(";", invoices.Select(i => Text(i, "Reference")));
        if (Int(d, "PrintState") == 3) d["PrintState"] = 2;
    }

    /// <summary>Puts an invoice into the transport document's shipment to its client and ship address, made when there is none.</summary>
    static void Attach(Store s, JsonObject td, JsonObject invoice)
    {
        var shipment = ShipmentsOf(s, Store.GuidOf(td, "Uid")).FirstOrDefault(d => !Bool(d, "IsSpecialDocument")
            && Store.GuidOf(d, "ClientUid") == Store.GuidOf(invoice, "ClientUid") && Text(d, "City") == (Text(invoice, "ShipAddressCity") ?? "")
            && Text(d, "Street") == (Text(invoice, "ShipAddressStreet") ?? "") && Text(d, "StreetNumber") == (Text(invoice, "ShipAddressStreetNumber") ?? ""));
        if (shipment == null)
        {
            var info = ByUid(s["clientinfo"], Store.GuidOf(invoice, "ClientUid"));
            shipment = new JsonObject
            {
                ["Uid"] = Guid.NewGuid().ToString(), ["Name"] = Text(invoice, "ClientName"), ["ClientUid"] = invoice["ClientUid"]?.DeepClone(),
                ["ClientName"] = Text(invoice, "ClientName"), ["IsPerson"] = false, ["Contact"] = Text(info, "Contact"), ["ContactPhone"] = Text(info, "Phone"),
                ["City"] = Text(invoice, "ShipAddressCity") ?? "", ["Street"] = Text(invoice, "ShipAddressStreet") ?? "",
                ["StreetNumber"] = Text(invoice, "ShipAddressStreetNumber") ?? "", ["StreetSubNumber"] = Text(invoice, "ShipAddressStreetSubnumber") ?? "",
                ["IsSpecialDocument"] = false, ["PrintState"] = 1,
            };
            Address(s, shipment);
            Place(s, shipment, td);
            s[Shipments].Add(shipment);
        }
        invoice["DispatchDocumentUid"] = shipment["Uid"].DeepClone();
        SetInvoiceState(s, invoice, 60);
        Recount(s, shipment);
    }

    /// <summary>Takes an invoice out of its shipment.</summary>
    static void Detach(Store s, JsonObject invoice)
    {
        var shipment = ByUid(s[Shipments], Store.GuidOf(invoice, "DispatchDocumentUid"));
        invoice.Remove("DispatchDocumentUid");
        SetInvoiceState(s, invoice, 0);
        if (shipment != null) Recount(s, shipment);
    }

    /// <summary>The open transport document of the courier on that day (not one the rows come from), else a new one.</summary>
    static JsonObject Target(Store s, DateTime day, JsonObject courier, List<Guid?> from)
    {
        var uid = Store.GuidOf(courier, "uid");
        var td = s[Transports].FirstOrDefault(t => Int(t, "DocumentState") == 0 && Store.GuidOf(t, "DeliveryCompanyUid") == uid
            && DateTime.Parse(Text(t, "Date"), CultureInfo.InvariantCulture).Date == day.Date && !from.Contains(Store.GuidOf(t, "Uid")));
        if (td != null) return td;
        var number = s[Transports].Count + 1;
        while (s[Transports].Any(t => Text(t, "Name") == $"TD-{day:yyyy}-{number:000}")) number++;
        td = new JsonObject
        {
            ["Uid"] = Guid.NewGuid().ToString(), ["Name"] = $"TD-{day:yyyy}-{number:000}", ["Date"] = day.Date.ToString("s", CultureInfo.InvariantCulture),
            ["DeliveryCompanyUid"] = uid.ToString(), ["DriverUid"] = Guid.Empty.ToString(), ["DocumentState"] = 0, ["IsErrorMessageExists"] = false,
        };
        Describe(s, td);
        s[Transports].Add(td);
        return td;
    }

    /// <summary>The courier and day a move names (myDateTime "yyyy-MM-dd HH:mm:ss", DeliveryCompanyUid); null and a refusal when either is wrong.</summary>
    static JsonObject MoveTo(Store s, string myDateTime, Guid courierUid, out DateTime day, out IResult refused)
    {
        var courier = ByUid(s[Couriers], courierUid, "uid");
        refused = !DateTime.TryParse(myDateTime, CultureInfo.InvariantCulture, out day) ? Refused("myDateTime", "Choose the date.")
            : courier == null ? Refused("DeliveryCompanyUid", "Choose the courier.") : null;
        return refused == null ? courier : null;
    }

    /// <summary>The rows as T with the request's OData query ($filter, $orderby, $skip, $top, $count) applied, as the entity sets answer.</summary>
    static IResult Query<T>(HttpRequest request, IEnumerable<JsonObject> rows)
    {
        var all = rows.Select(r => r.Deserialize<T>(Read)).ToList();
        // A request with no query string gets the rows as a bare JSON array. An OData service
        // wraps a collection in an object with a "value" property, and the client reads that form
        // for every request that carries a query string.
        if (!request.QueryString.HasValue) return Results.Json(all);
        var options = new ODataQueryOptions<T>(new ODataQueryContext(EntitySets.Model, typeof(T), null), request);
        var filtered = ((IQueryable<T>)options.ApplyTo(all.AsQueryable(), new ODataQuerySettings { HandleNullPropagation = HandleNullPropagationOption.True },
            AllowedQueryOptions.Skip | AllowedQueryOptions.Top | AllowedQueryOptions.Select | AllowedQueryOptions.Count)).ToList();
        // $skip and $top are applied here, after the filtered count is taken, so "@odata.count"
        // gives the number of matches before paging. That count is always sent, unlike OData,
        // which adds it only when $count=true is asked for. $select is never applied, so every
        // property of T comes back, where OData would return only the selected ones.
        var page = filtered.Skip(options.Skip?.Value ?? 0).Take(options.Top?.Value ?? filtered.Count).ToList();
        return Results.Json(new Dictionary<string, object> { ["@odata.count"] = filtered.Count, ["value"] = page });
    }

    /// <summary>The courier's last answer for a transport document (shipment null) or one of its shipments.</summary>
    static IResult LastRequest(Store s, Guid td, Guid? shipment)
    {
        var last = s["deliveryrequests"].LastOrDefault(r => Store.GuidOf(r, "TransportDocumentUid") == td && Store.GuidOf(r, "DispatchDocumentUid") == shipment);
        return Results.Json(new DeliveryCompanyRequest
        {
            request = Text(last, "request"), response = last == null ? "Empty result" : Text(last, "response"), error_message = Text(last, "error_message"),
        });
    }

    static readonly string[] Edited =
        ["Name", "Contact", "ContactPhone", "IsPerson", "City", "Street", "StreetNumber", "StreetSubNumber", "ReceiptNumber", "WeightTotal", "Total", "PayTotal", "ChildReference"];

    /// <summary>Keeps a shipment's new address as a validated address of its client.</summary>
    static void SaveAddress(Store s, JsonObject d)
    {
        if (Store.GuidOf(d, "ClientUid") is not { } client || client == Guid.Empty) return;
        s["clientdirrection"].Add(new JsonObject
        {
            ["uid"] = Guid.NewGuid().ToString(), ["client_uid"] = client.ToString(), ["dirrection_type"] = "0",
            ["dirrection"] = $"{Text(d, "Street")} {Text(d, "StreetNumber")}, {Text(d, "Zip")} {Text(d, "City")}", ["city"] = Text(d, "City"),
            ["country"] = "Srbija", ["street"] = Text(d, "Street"), ["street_number"] = Text(d, "StreetNumber"),
            ["street_subnumber"] = Text(d, "StreetSubNumber"), ["zip"] = Text(d, "Zip"), ["pak"] = Text(d, "Pak"), ["validated_address"] = true,
        });
    }

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/api");

        api.MapGet("GetDeliveryCompany", (Store s) => { lock (s.Sync) return Results.Json(s[Couriers].Select(c => c.DeepClone()).ToList()); });
        api.MapGet("GetDrivers", (Store s) => { lock (s.Sync) return Results.Json(s["drivers"].Select(c => c.DeepClone()).ToList()); });
        api.MapGet("GetDocumentStatesForTransportDocuments", (Store s) => { lock (s.Sync) return Results.Json(States(s)); });
        api.MapGet("GetDocumentStateForDispatchDocuments", (Store s) => { lock (s.Sync) return Results.Json(States(s)); });

        // The transport documents grid saves here: a new document is open; an edit sets the driver and the one allowed next state.
        api.MapPost("TransportDocument", (Store s, JsonObject body) =>
        {
            lock (s.Sync)
            {
                if (string.IsNullOrWhiteSpace(Text(body, "Name")) || ByUid(s[Couriers], Store.GuidOf(body, "DeliveryCompanyUid"), "uid") == null)
                    return Results.Json(new ApiError { errorType = ApiErrorType.ClientException, message = "FieldRequired" }, statusCode: 400);
                var td = new JsonObject
                {
                    ["Uid"] = Guid.NewGuid().ToString(), ["Name"] = Text(body, "Name").Trim(), ["Date"] = body["Date"]?.DeepClone(),
                    ["DeliveryCompanyUid"] = body["DeliveryCompanyUid"]?.DeepClone(), ["DriverUid"] = body["DriverUid"]?.DeepClone() ?? Guid.Empty.ToString(),
                    ["DocumentState"] = 0, ["IsErrorMessageExists"] = false,
                };
                Describe(s, td);
                s[Transports].Add(td);
                return Results.Json(td.DeepClone(), statusCode: 201);
            }
        });
        api.MapMethods("TransportDocument({uid:guid})", ["PUT", "PATCH"], (Store s, Guid uid, JsonObject body) =>
        {
            lock (s.Sync)
            {
                var td = ByUid(s[Transports], uid);
                if (td == null) return Results.Json(new ApiError { errorType = ApiErrorType.ClientException, message = "ItemNotFound" }, statusCode: 404);
                if (ChangeState(s, td, Int(body, "DocumentState")) is { } refused)
                    return Results.Json(new ApiError { errorType = ApiErrorType.ClientException, message = refused }, statusCode: 400);
                td["DriverUid"] = body["DriverUid"]?.DeepClone() ?? td["DriverUid"]?.DeepClone();
                Describe(s, td);
                return Results.Json(td.DeepClone());
            }
        });

        api.MapGet("UpdateTransportDocumentState/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync)
            {
                var td = ByUid(s[Transports], uid);
                if (td == null) return Results.Text("TransportDocument_NotFound", statusCode: 404);
                var refused = ChangeState(s, td, Int(td, "DocumentState") switch { 0 => 60, 11 => 2, _ => -1 });
                return refused == null ? Results.Ok() : Results.Text(refused, statusCode: 400);
            }
        });
        api.MapGet("DispatchDocumentWithStatus7/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync) return Results.Json(ShipmentsOf(s, uid).Any(d => Int(d, "DocumentState") == 7));
        });
        api.MapGet("DispatchDocumentNotPrinted/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync) return Results.Json(ShipmentsOf(s, uid).Any(d => !Bool(d, "InternalDelivery") && Int(d, "PrintState") != 3));
        });
        api.MapGet("ErrorsForTransportDocument/{uid:guid}", (Store s, Guid uid) => { lock (s.Sync) return LastRequest(s, uid, null); });
        api.MapGet("ErrorsForDispatchDocument/{td:guid}/{uid:guid}", (Store s, Guid td, Guid uid) => { lock (s.Sync) return LastRequest(s, td, uid); });

        // The manifest the courier signs: one row per shipment of the transport document.
        api.MapGet("ExportToExcelManifestReport/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync)
            {
                var td = ByUid(s[Transports], uid);
                if (td == null) return Results.Text("TransportDocument_NotFound", statusCode: 404);
                string[] columns = ["ReceiptNumber", "Name", "City", "Zip", "Street", "StreetNumber", "ContactPhone", "ChildReference", "WeightTotal", "PayTotal"];
                using var book = new XLWorkbook();
                var sheet = book.Worksheets.Add("Manifest");
                sheet.Cell(1, 1).Value = $"{Text(td, "Name")} {Text(td, "DeliveryCompanyName")} {Text(td, "Date")?[..10]}";
                for (var c = 0; c < columns.Length; c++) sheet.Cell(2, c + 1).Value = columns[c];
                var row = 3;
                foreach (var d in ShipmentsOf(s, uid).OrderBy(d => Text(d, "ReceiptNumber")))
                {
                    for (var c = 0; c < columns.Length; c++)
                        sheet.Cell(row, c + 1).Value = d[columns[c]] is JsonValue v && v.GetValueKind() == JsonValueKind.Number ? v.GetValue<decimal>() : Text(d, columns[c]);
                    row++;
                }
                using var stream = new MemoryStream();
                book.SaveAs(stream);
                return Results.File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Manifest.xlsx");
            }
        });

        api.MapGet("documentInvoicesAssigningToTransportDocument", (Store s, HttpRequest request) =>
        {
            lock (s.Sync) return Query<DocumentModel>(request, s[Documents].Where(IsUnassignedInvoice));
        });
        api.MapGet("DocumentsDispatchRelation", (Store s, HttpRequest request) =>
        {
            lock (s.Sync) return Query<DocumentModel>(request, s[Documents].Where(IsUnassignedInvoice));
        });
        api.MapGet("ClientsForDispatchDocument/{td:guid}", (Store s, Guid td, HttpRequest request) =>
        {
            lock (s.Sync) return Query<KeyValueModel>(request, s["clients"].Select(c => new JsonObject { ["Id"] = Text(c, "Id"), ["Name"] = Text(c, "Name") }));
        });
        api.MapGet("GetNoClosedTransportDocument", (Store s) =>
        {
            lock (s.Sync) return Results.Json(s[Transports].Where(IsOpen).Select(t => t.DeepClone()).ToList());
        });
        api.MapGet("GetTransportDocument", (Store s, Guid DocumentUid) =>
        {
            lock (s.Sync) return ByUid(s[Transports], DocumentUid) is { } td ? Results.Json(td.DeepClone()) : Results.Text("TransportDocument_NotFound", statusCode: 404);
        });
        api.MapGet("GetDispatchDocument/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync) return ByUid(s[Shipments], uid) is { } d ? Results.Json(d.DeepClone()) : Results.Text("DispatchDocument_NotFound", statusCode: 404);
        });
        api.MapGet("ClientDirection/{client:guid}", (Store s, Guid client) =>
        {
            lock (s.Sync)
            {
                var addresses = s["clientdirrection"].Where(a => Store.GuidOf(a, "client_uid") == client).ToList();
                var address = addresses.FirstOrDefault(a => Bool(a, "validated_address")) ?? addresses.FirstOrDefault()
                    ?? new JsonObject { ["client_uid"] = client.ToString(), ["validated_address"] = false };
                return Results.Json(address.DeepClone());
            }
        });
        // The next receipt number of a courier: its prefix and the number after the highest one given.
        api.MapGet("CreateReceiptNumber/{courier:guid}", (Store s, Guid courier) =>
        {
            lock (s.Sync)
            {
                var prefix = Text(ByUid(s[Couriers], courier, "uid"), "ReceiptPrefix");
                if (prefix == null) return Results.Text("DeliveryCompany_NotFound", statusCode: 404);
                var last = s[Shipments].Select(d => Text(d, "ReceiptNumber")).Where(n => n?.StartsWith(prefix, StringComparison.Ordinal) == true)
                    .Select(n => long.TryParse(n[prefix.Length..], out var number) ? number : 0).DefaultIfEmpty(0).Max();
                return Results.Text(prefix + (last + 1).ToString("D9", CultureInfo.InvariantCulture));
            }
        });

        // The shipments grid's own saves land here too; the real saves are the calls below, so these are taken as they come.
        app.MapMethods("/api/DispatchDocument/{**rest}", ["POST", "PUT", "PATCH"], async (HttpRequest request) =>
            Results.Text(await new StreamReader(request.Body).ReadToEndAsync(), "application/json"));

        api.MapPatch("UpdateDispatchDocument/{uid:guid}", (Store s, Guid uid, JsonObject body) =>
        {
            lock (s.Sync)
            {
                var row = ByUid(s[Shipments], uid);
                if (row == null) return Refused("Uid", "The shipment is not found.");
                if (!IsOpen(TransportOf(s, row))) return Refused("DocumentState", "The transport document was already sent.");
                var edited = row.DeepClone().AsObject();
                foreach (var p in Edited) edited[p] = body[p]?.DeepClone();
                if (Check(s, edited) is { } refused) return refused;
                SetState(s, edited, Int(body, "DocumentState"));
                if (Int(edited, "PrintState") == 3) edited["PrintState"] = 2;
                if (Bool(body, "SaveClientDirection")) SaveAddress(s, edited);
                s[Shipments][s[Shipments].IndexOf(row)] = edited;
                return Results.Json(edited.DeepClone());
            }
        });
        api.MapPatch("CreateSpecialDispatchDocument/{td:guid}", (Store s, Guid td, JsonObject body) =>
        {
            lock (s.Sync)
            {
                var transport = ByUid(s[Transports], td);
                if (transport == null || Int(transport, "DocumentState") is not (0 or 60))
                    return Refused("DocumentState", "A special shipment can be added only to an open transport document.");
                var row = new JsonObject { ["Uid"] = Guid.NewGuid().ToString(), ["IsSpecialDocument"] = true, ["PrintState"] = 1, ["ClientUid"] = body["ClientUid"]?.DeepClone() };
                foreach (var p in Edited) row[p] = body[p]?.DeepClone();
                row["IsPerson"] ??= false;
                row["ClientName"] = Text(ByUid(s["clients"], Store.GuidOf(row, "ClientUid"), "Id"), "Name");
                if (Check(s, row) is { } refused) return refused;
                Place(s, row, transport);
                if (Bool(body, "SaveClientDirection")) SaveAddress(s, row);
                s[Shipments].Add(row);
                return Results.Json(row.DeepClone());
            }
        });
        api.MapPatch("UpdatePrintDateDispatchDocument/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync)
            {
                var row = ByUid(s[Shipments], uid);
                if (row == null) return Refused("Uid", "The shipment is not found.");
                row["PrintDate"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
                row["PrintState"] = 3;
                return Results.Json(row.DeepClone());
            }
        });

        // Moves shipments to the courier's transport document of that day.
        api.MapPut("AssignDispatchDocumentToTransportDocument", (Store s, string myDateTime, Guid DeliveryCompanyUid, [FromBody] Guid[] uids) =>
        {
            lock (s.Sync)
            {
                var courier = MoveTo(s, myDateTime, DeliveryCompanyUid, out var day, out var refused);
                if (refused != null) return refused;
                var rows = s[Shipments].Where(d => uids.Contains(Store.GuidOf(d, "Uid") ?? Guid.Empty)).ToList();
                if (rows.Count == 0) return Refused("Uid", "Choose the shipments to move.");
                if (!rows.All(d => IsOpen(TransportOf(s, d)))) return Refused("DocumentState", "Shipments of a sent transport document can't be moved.");
                var target = Target(s, day, courier, rows.Select(d => Store.GuidOf(d, "TransportDocumentUid")).ToList());
                foreach (var d in rows) Place(s, d, target);
                return Results.Ok();
            }
        });
        // Moves invoices to their client's shipment in the courier's transport document of that day.
        api.MapPut("AssignInvoiceToDispatchDocument", (Store s, string myDateTime, Guid DeliveryCompanyUid, [FromBody] Guid[] uids) =>
        {
            lock (s.Sync)
            {
                var courier = MoveTo(s, myDateTime, DeliveryCompanyUid, out var day, out var refused);
                if (refused != null) return refused;
                var invoices = s[Documents].Where(i => uids.Contains(Store.GuidOf(i, "Uid") ?? Guid.Empty) && Store.GuidOf(i, "DispatchDocumentUid") != null).ToList();
                if (invoices.Count == 0) return Refused("Uid", "Choose the invoices to move.");
                var from = invoices.Select(i => Store.GuidOf(ByUid(s[Shipments], Store.GuidOf(i, "DispatchDocumentUid")), "TransportDocumentUid")).ToList();
                if (!from.All(td => IsOpen(ByUid(s[Transports], td)))) return Refused("DocumentState", "Invoices of a sent transport document can't be moved.");
                var target = Target(s, day, courier, from);
                foreach (var invoice in invoices)
                {
                    Detach(s, invoice);
                    Attach(s, target, invoice);
                }
                return Results.Ok();
            }
        });
        api.MapPut("DeleteDocumentInvoice", (Store s, [FromBody] Guid[] uids) =>
        {
            lock (s.Sync)
            {
                var invoices = s[Documents].Where(i => uids.Contains(Store.GuidOf(i, "Uid") ?? Guid.Empty) && Store.GuidOf(i, "DispatchDocumentUid") != null).ToList();
                if (invoices.Count == 0) return Refused("Uid", "Choose the invoices to drop.");
                if (!invoices.All(i => IsOpen(TransportOf(s, ByUid(s[Shipments], Store.GuidOf(i, "DispatchDocumentUid"))))))
                    return Refused("DocumentState", "Invoices of a sent transport document can't be dropped.");
                foreach (var invoice in invoices) Detach(s, invoice);
                return Results.Ok();
            }
        });
        api.MapPut("AssignDocumentInvoicesToTransportDocument/{td:guid}", (Store s, Guid td, [FromBody] Guid[] uids) =>
        {
            lock (s.Sync)
            {
                var transport = ByUid(s[Transports], td);
                if (transport == null || Int(transport, "DocumentState") is not (0 or 60))
                    return Refused("DocumentState", "Invoices can be assigned only to an open transport document.");
                var invoices = s[Documents].Where(i => uids.Contains(Store.GuidOf(i, "Uid") ?? Guid.Empty) && IsUnassignedInvoice(i)).ToList();
                if (invoices.Count == 0) return Refused("Uid", "Choose the unassigned invoices to assign.");
                foreach (var invoice in invoices) Attach(s, transport, invoice);
                return Results.Ok();
            }
        });
        // Relates an invoice to an open transport document: the invoice goes into its shipment there.
        api.MapPost("InsertDocumentRelation", (Store s, DocumentRelation relation) =>
        {
            lock (s.Sync)
            {
                var td = ByUid(s[Transports], relation.master_document_uid);
                var invoice = ByUid(s[Documents], relation.child_document_uid);
                if (td == null || !IsOpen(td) || invoice == null || !IsUnassignedInvoice(invoice))
                    return Refused("Uid", "Only an unassigned invoice can be related to an open transport document.");
                s["documentrelation"].Add(JsonSerializer.SerializeToNode(relation).AsObject());
                Attach(s, td, invoice);
                return Results.Ok();
            }
        });

        // The local courier service: hands the shipments to the courier, which refuses those with an incomplete address or no
        // receipt number; each request is recorded with its answer. Refused shipments (and their transport document) go to state 7.
        app.MapGet("/delivery/{uid:guid}", (Store s, Guid uid) =>
        {
            lock (s.Sync)
            {
                var td = ByUid(s[Transports], uid);
                if (td == null) return Results.Text("Unknown transport document.", statusCode: 404);
                if (Int(td, "DocumentState") is not (60 or 7)) return Results.Text("The transport document is not awaiting processing.", statusCode: 400);
                var shipments = ShipmentsOf(s, uid);
                if (shipments.Count == 0) return Results.Text("The transport document has no shipments.", statusCode: 400);
                var errors = new List<string>();
                foreach (var d in shipments)
                {
                    var missing = new[] { "ReceiptNumber", "City", "Street", "StreetNumber", "Zip", "ContactPhone" }.Where(p => string.IsNullOrWhiteSpace(Text(d, p))).ToList();
                    var error = missing.Count == 0 ? null : $"{Text(d, "Name")}: missing {string.Join(", ", missing)}";
                    s["deliveryrequests"].Add(new JsonObject
                    {
                        ["TransportDocumentUid"] = uid.ToString(), ["DispatchDocumentUid"] = Text(d, "Uid"), ["Date"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                        ["request"] = $"{Text(d, "ReceiptNumber")} {Text(d, "Name")}, {Text(d, "Street")} {Text(d, "StreetNumber")}, {Text(d, "City")}",
                        ["response"] = error == null ? "OK" : "Refused", ["error_message"] = error,
                    });
                    SetState(s, d, error == null ? 60 : 7);
                    if (error != null) errors.Add(error);
                }
                var answer = errors.Count == 0 ? $"Accepted {shipments.Count} shipments." : "Refused";
                s["deliveryrequests"].Add(new JsonObject
                {
                    ["TransportDocumentUid"] = uid.ToString(), ["DispatchDocumentUid"] = null, ["Date"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                    ["request"] = string.Join(", ", shipments.Select(d => Text(d, "ReceiptNumber"))), ["response"] = answer, ["error_message"] = string.Join(";", errors),
                });
                td["IsErrorMessageExists"] = errors.Count > 0;
                SetState(s, td, errors.Count == 0 ? 11 : 7);
                return errors.Count == 0 ? Results.Text(answer) : Results.Text(string.Join("; ", errors), statusCode: 400);
            }
        });
    }
}
