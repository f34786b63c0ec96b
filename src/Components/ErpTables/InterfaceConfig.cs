/*
 * Shows a form for editing an interface configuration and prints the edited result.
 * OnInitializedAsync fetches the configuration as JSON from the BasePath setting plus
 * "api/GetCalculusConfig" and stores it in Config. It also wraps the two single-string fields in
 * Master and OrderDocument, so multi-selects capped at one item can bind them. Until Config
 * arrives, BuildRenderTree shows only a heading; after that, each input writes straight back into
 * Config or into the two lists, and each dropdown loads its options from an OData V4 endpoint
 * under BasePath. The button handler copies the list entries back into Config and writes Config as
 * JSON to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace B2BAdmin50.Components.ErpTables;

[Authorize]
public class InterfaceConfig : ComponentBase
{
    /// <summary>
    /// Stays null until OnInitializedAsync has assigned it. BuildRenderTree checks it before
    /// touching any of its members.
    /// </summary>
    public InterfaceConfigurationModel Config;
    /// <summary>
    /// A list view of Config.MasterSalesItemAttribute holding zero or one string, because the bound
    /// multi-select needs a List&lt;string&gt; value. CheckChanged copies it back into Config.
    /// </summary>
    public List<string> Master;
    /// <summary>
    /// Holds zero or one string and mirrors Config.OrderDocument, the same way Master mirrors the
    /// attribute field.
    /// </summary>
    public List<string> OrderDocument;
    public string ApiAddNewSettingsUrl;
    [Inject]
    HttpClient Http { get; set; }

    [Inject]
    IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    IConfiguration Configuration { get; set; }

    /// <summary>
    /// The sequence numbers are literals that Blazor's diffing matches by position. Each one must
    /// stay unique and constant for its call, so new elements need new numbers rather than reused
    /// ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>calcuslus Configuration</h3>");
        // Blazor renders once before the awaited fetch completes and again after it. This return
        // avoids dereferencing a null Config on that first pass, or at any time when the fetch
        // failed.
        if (Config == null)
            return;

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "form-group");

        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "class", "form-control");
        builder.AddAttribute(5, "value", BindConverter.FormatValue(Config.Url));
        // The binder updates Config.Url from the input's change event, which the browser fires
        // when the edited text is committed rather than on each keystroke.
        builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, value => Config.Url = value, Config.Url));
        // Marks "value" as changed by the browser itself, so the renderer's diff keeps the typed
        // text in sync with Config.Url.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.OpenComponent<SfMultiSelect<List<string>, Calculus_PodaciOrgJedModel>>(7);
        builder.AddAttribute(8, "Placeholder", "Magacini");
        builder.AddAttribute(9, "FloatLabelType", FloatLabelType.Auto);
        builder.AddAttribute(10, "Mode", VisualMode.Box);
        builder.AddAttribute(11, "AllowCustomValue", false);
        // Value, ValueChanged and ValueExpression together form a two-way binding: Value pushes
        // the current list in, ValueChanged stores the new selection, and ValueExpression names
        // the bound member.
        builder.AddAttribute(12, "Value", Config.Warehouses);
        builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => Config.Warehouses = value));
        builder.AddAttribute(14, "ValueExpression", (Expression<Func<List<string>>>)(() => Config.Warehouses));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(16);
            // The URL is plain concatenation, so BasePath must end with a slash; a BasePath of "/"
            // gives "/api/GetCalculusPodaciOrgJed". The same holds for every data source below.
            content.AddAttribute(17, "Url", Configuration["BasePath"] + "api/GetCalculusPodaciOrgJed");
            content.AddAttribute(18, "Adaptor", Adaptors.ODataV4Adaptor);
            content.AddAttribute(19, "CrossDomain", true);
            content.CloseComponent();
            content.OpenComponent<MultiSelectFieldSettings>(20);
            // Each selected row contributes its ExternaId field, so Config.Warehouses ends up
            // holding those strings, not the display names.
            content.AddAttribute(21, "Value", "ExternaId");
            content.AddAttribute(22, "Text", "Name");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SfAutoComplete<string, Calculus_TipoviCenovnikaModel>>(23);
        builder.AddAttribute(24, "Placeholder", "B2B Cenovnik");
        builder.AddAttribute(25, "FloatLabelType", FloatLabelType.Auto);
        // Autofill completes the typed text with the first match. The stored value is the
        // Identifier field of the chosen row, set in the field settings below.
        builder.AddAttribute(26, "Autofill", true);
        builder.AddAttribute(27, "Value", Config.B2BPriceList);
        builder.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Config.B2BPriceList = value));
        builder.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => Config.B2BPriceList));
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(31);
            content.AddAttribute(32, "Url", Configuration["BasePath"] + "api/GetCalculusTipoviCenovnika");
            content.AddAttribute(33, "CrossDomain", true);
            content.AddAttribute(34, "Adaptor", Adaptors.ODataV4Adaptor);
            content.CloseComponent();
            content.OpenComponent<AutoCompleteFieldSettings>(35);
            content.AddAttribute(36, "Value", "Identifier");
            content.AddAttribute(37, "Text", "Name");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Reads the same endpoint and field mapping as the previous box but binds a separate
        // property, so the two price lists are chosen independently.
        builder.OpenComponent<SfAutoComplete<string, Calculus_TipoviCenovnikaModel>>(38);
        builder.AddAttribute(39, "Placeholder", "B2C Cenovnik");
        builder.AddAttribute(40, "FloatLabelType", FloatLabelType.Auto);
        builder.AddAttribute(41, "Autofill", true);
        builder.AddAttribute(42, "Value", Config.B2CPriceList);
        builder.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Config.B2CPriceList = value));
        builder.AddAttribute(44, "ValueExpression", (Expression<Func<string>>)(() => Config.B2CPriceList));
        builder.AddAttribute(45, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(46);
            content.AddAttribute(47, "Url", Configuration["BasePath"] + "api/GetCalculusTipoviCenovnika");
            content.AddAttribute(48, "CrossDomain", true);
            content.AddAttribute(49, "Adaptor", Adaptors.ODataV4Adaptor);
            content.CloseComponent();
            content.OpenComponent<AutoCompleteFieldSettings>(50);
            content.AddAttribute(51, "Value", "Identifier");
            content.AddAttribute(52, "Text", "Name");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Has no selection limit, so Config.PriceLists can hold any number of Identifier values.
        builder.OpenComponent<SfMultiSelect<List<string>, Calculus_TipoviCenovnikaModel>>(53);
        builder.AddAttribute(54, "Placeholder", "Dodatni cenovnici");
        builder.AddAttribute(55, "FloatLabelType", FloatLabelType.Auto);
        builder.AddAttribute(56, "Mode", VisualMode.Box);
        builder.AddAttribute(57, "AllowCustomValue", false);
        builder.AddAttribute(58, "Value", Config.PriceLists);
        builder.AddAttribute(59, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => Config.PriceLists = value));
        builder.AddAttribute(60, "ValueExpression", (Expression<Func<List<string>>>)(() => Config.PriceLists));
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(62);
            content.AddAttribute(63, "Url", Configuration["BasePath"] + "api/GetCalculusTipoviCenovnika");
            content.AddAttribute(64, "Adaptor", Adaptors.ODataV4Adaptor);
            content.AddAttribute(65, "CrossDomain", true);
            content.CloseComponent();
            content.OpenComponent<MultiSelectFieldSettings>(66);
            content.AddAttribute(67, "Value", "Identifier");
            content.AddAttribute(68, "Text", "Name");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Binds Config.SyncAttributes directly through Checked and CheckedChanged. There is no
        // list wrapping here because the property is a bool.
        builder.OpenComponent<SfSwitch<bool>>(69);
        builder.AddAttribute(70, "Checked", Config.SyncAttributes);
        builder.AddAttribute(71, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Config.SyncAttributes = value));
        builder.AddAttribute(72, "CheckedExpression", (Expression<Func<bool>>)(() => Config.SyncAttributes));
        builder.CloseComponent();

        builder.OpenComponent<SfSwitch<bool>>(73);
        builder.AddAttribute(74, "Checked", Config.StockByWarehouses);
        builder.AddAttribute(75, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Config.StockByWarehouses = value));
        builder.AddAttribute(76, "CheckedExpression", (Expression<Func<bool>>)(() => Config.StockByWarehouses));
        builder.CloseComponent();

        builder.OpenComponent<SfMultiSelect<List<string>, Calculus_VrednostiSvojstavaModel>>(77);
        builder.AddAttribute(78, "Placeholder", "Master proizvod atribut");
        builder.AddAttribute(79, "FloatLabelType", FloatLabelType.Auto);
        builder.AddAttribute(80, "Mode", VisualMode.Box);
        builder.AddAttribute(81, "AllowCustomValue", false);
        // Caps the selection at one item. This keeps Master at zero or one entry, matching the
        // single string in Config.MasterSalesItemAttribute.
        builder.AddAttribute(82, "MaximumSelectionLength", 1);
        builder.AddAttribute(83, "Value", Master);
        builder.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => Master = value));
        builder.AddAttribute(85, "ValueExpression", (Expression<Func<List<string>>>)(() => Master));
        builder.AddAttribute(86, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(87);
            content.AddAttribute(88, "Url", Configuration["BasePath"] + "api/GetCalculusVrednostiSvojstva");
            content.AddAttribute(89, "Adaptor", Adaptors.ODataV4Adaptor);
            content.AddAttribute(90, "CrossDomain", true);
            content.CloseComponent();
            content.OpenComponent<MultiSelectFieldSettings>(91);
            // Value and Text both map to Name, so the stored attribute is the same name the user
            // sees.
            content.AddAttribute(92, "Value", "Name");
            content.AddAttribute(93, "Text", "Name");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SfMultiSelect<List<string>, Calculus_VrstaDokumentaModel>>(94);
        builder.AddAttribute(95, "Placeholder", "Dokument za porudzbinu");
        builder.AddAttribute(96, "FloatLabelType", FloatLabelType.Auto);
        builder.AddAttribute(97, "Mode", VisualMode.Box);
        builder.AddAttribute(98, "AllowCustomValue", false);
        // Same one-item cap as Master. The stored value is the row's Prefix field, mapped below.
        builder.AddAttribute(99, "MaximumSelectionLength", 1);
        builder.AddAttribute(100, "Value", OrderDocument);
        builder.AddAttribute(101, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => OrderDocument = value));
        builder.AddAttribute(102, "ValueExpression", (Expression<Func<List<string>>>)(() => OrderDocument));
        builder.AddAttribute(103, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(104);
            content.AddAttribute(105, "Url", Configuration["BasePath"] + "api/GetCalculusVrstaDokumenta");
            content.AddAttribute(106, "Adaptor", Adaptors.ODataV4Adaptor);
            content.AddAttribute(107, "CrossDomain", true);
            content.CloseComponent();
            content.OpenComponent<MultiSelectFieldSettings>(108);
            content.AddAttribute(109, "Value", "Prefix");
            content.AddAttribute(110, "Text", "Name");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(111, "div");
        builder.AddAttribute(112, "class", "btn btn-success");
        // Creating the callback through EventCallback.Factory with this as the receiver makes
        // Blazor re-render the component after CheckChanged runs.
        builder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckChanged));
        builder.AddContent(114, "Snimi");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Runs once when the component initializes. The render after the await is what brings up the
    /// full form.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // GetFromJsonAsync throws HttpRequestException on a non-success status. In that case
        // Config stays null and only the heading is rendered.
        var config =
            await Http.GetFromJsonAsync<InterfaceConfigurationModel>(Configuration["BasePath"] + "api/GetCalculusConfig");
        Config = config;
        // For example, an attribute of "Size" becomes ["Size"], and a null attribute becomes an
        // empty list, which shows nothing selected.
        Master = config.MasterSalesItemAttribute == null ? new List<string>() : new List<string> { config.MasterSalesItemAttribute };
        OrderDocument = config.OrderDocument == null ? new List<string>() : new List<string> { config.OrderDocument };

    }

    /// <summary>
    /// Copies the list bindings back into Config, then serializes Config with Newtonsoft.Json and
    /// writes the JSON to console output.
    /// </summary>
    void CheckChanged()
    {
        // FirstOrDefault returns null for an empty list, so clearing the selection sets the field
        // back to null, and a one-item list yields that item.
        Config.MasterSalesItemAttribute = Master.FirstOrDefault();
        Config.OrderDocument = OrderDocument.FirstOrDefault();
        System.Console.WriteLine(JsonConvert.SerializeObject(Config));
    }
}
