/*
 * Drives an admin form that edits a single InterfaceConfig object. On initialization it creates
 * the model and its EditContext, fills fixed option lists for the ERP, product, category and
 * client sync drop-downs, and fetches price lists, document types, client groups, warehouses and
 * attribute names from the API. The markup binds each input two-way to a model property. Each
 * optional row takes its style attribute from one of the style string fields, which the drop-down
 * ValueChange handlers switch between "" and "display:none". JsonData reads or replaces the model
 * as JSON, and the Validate button checks the current model against its data annotations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Charts;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Configuration;
using BlazorMonaco;
using BlazorMonaco.Editor;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Blazored.SessionStorage;
using System.Text.Json;
using B2BAdmin.ViewModels;
using B2BAdmin.ViewModels.Config;
using B2BAdmin.Models;
using B2BAdmin50.Components;

namespace B2BAdmin50.Components.ConfigSettings
{
    public partial class ConfigSettingsView : BaseComponent
    {

        /// <summary>
        /// The object every form input writes into. The EditContext in editContext must always wrap
        /// this same instance, so any code that replaces it must also rebuild editContext, as
        /// OnInitializedAsync and the JsonData setter do.
        /// </summary>
        private InterfaceConfig model { get; set; }

        /// <summary>
        /// Row types for the drop-downs. The markup's field settings name the Value and Text
        /// members by string, for example "ErpType" and "Name", so renaming a property here breaks
        /// the binding without a compile error.
        /// </summary>
        private class ErpTypeDefinition
        {
            public ErpTypeEnum ErpType { get; set; }
            public string Name { get; set; }
        }
        private class ProductSyncTypeDefinition
        {
            public ProductSyncTypeEnum ProductSyncType { get; set; }
            public string Name { get; set; }
        }
        private class SyncGroupTypeDefinition
        {
            public SyncGroupTypeEnum SyncGroupType { get; set; }
            public string Name { get; set; }
        }
        private class ClientSyncTypeDefinition
        {
            public ClientSyncTypeEnum ClientSyncType { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Option sources for the drop-downs and combo boxes. The KeyValueModel lists carry string
        /// ids because the model properties they feed are strings or lists of strings.
        /// </summary>
        private List<ErpTypeDefinition> erpDefinitions { get; set; } = new List<ErpTypeDefinition>();
        private List<KeyValueModel> warehouseDefinitions { get; set; } = new List<KeyValueModel>();
        private List<SyncGroupTypeDefinition> syncGroupTypeDefinitions = new List<SyncGroupTypeDefinition>();
        private List<string> attributeNameDefinitions { get; set; } = new List<string>();
        private List<KeyValueModel> priceListDefinitions { get; set; } = new List<KeyValueModel>();
        private List<ClientSyncTypeDefinition> clientSyncTypeDefinitions { get; set; } = new List<ClientSyncTypeDefinition>();
        private List<ProductSyncTypeDefinition> productSyncTypeDefinitions { get; set; } = new List<ProductSyncTypeDefinition>();
        private List<KeyValueModel> documentTypeDefinitions { get; set; } = new List<KeyValueModel>();
        private List<KeyValueModel> clientGroupDefinitions { get; set; } = new List<KeyValueModel>();

        /// <summary>
        /// Inline styles for conditional rows: "" shows a row and "display:none" hides it. All
        /// start hidden and change only in the ValueChange handlers below.
        /// </summary>
        private string ShowHideLevelAttributesStyle = "display:none";
        private string ShowHideSalesItemClassificationStyle = "display:none";
        private string ShowHideGroupTreeAttributeNameStyle = "display:none";
        private string ShowHideLoginInfoStyle = "display:none";

        private string ShowClientSyncGroupStyle = "display:none";

        private string ShowSalesItemClassificationStyle = "display:none";
        private string ShowCustomPriceListStyle = "display:none";
        private string ShowSalesItemActiveAttributeStyle = "display:none";

        private EditContext editContext { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IStringLocalizer<B2BAdmin50.Localization.Admin> Local { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Endpoint URLs built in OnInitializedAsync from the BasePath setting. They are null until
        /// then, so the Load methods must not run earlier.
        /// </summary>
        string ApiAttributeNamesUrl { get; set; }
        string ApiPriceListNamesUrl { get; set; }
        string ApiAllPriceListNamesUrl { get; set; }
        string ApiAllDocumentTypesUrl { get; set; }
        string ApiAllClientGroupsUrl { get; set; }
        string ApiAllWarehousesUrl { get; set; }

        /// <summary>
        /// Replaces the whole list with the server's attribute names. Every attribute combo box in
        /// the markup uses this list directly as its data source.
        /// </summary>
        async Task LoadAttributeNames()
        {
            attributeNameDefinitions = await Http.GetFromJsonAsync<List<string>>(ApiAttributeNamesUrl, tokenString);
        }
        /// <summary>
        /// Turns each price list into a KeyValueModel whose Id is ID.ToString(), so an ID of 7
        /// becomes "7". This matches the string values held in B2C_PriceListId, B2B_PriceListId and
        /// CustomPriceList. Clearing first keeps a repeated call from duplicating entries.
        /// </summary>
        async Task LoadPriceLists()
        {
            var result = await Http.GetFromJsonAsync<List<Calculus_TipoviCenovnika>>(ApiAllPriceListNamesUrl, tokenString);

            priceListDefinitions.Clear();
            foreach (var v in result)
            {
                priceListDefinitions.Add(new KeyValueModel() { Id = v.ID.ToString(), Name = v.Name });
            }
        }
        async Task LoadDocumentTypes()
        {
            var result = await Http.GetFromJsonAsync<List<Calculus_VrstaDokumenta>>(ApiAllDocumentTypesUrl, tokenString);

            documentTypeDefinitions.Clear();
            foreach (var v in result)
            {
                documentTypeDefinitions.Add(new KeyValueModel() { Id = v.ID.ToString(), Name = v.Name });
            }
        }
        async Task LoadClientGroups()
        {
            var result = await Http.GetFromJsonAsync<List<Calculus_GrupeKomitenta>>(ApiAllClientGroupsUrl, tokenString);

            clientGroupDefinitions.Clear();
            foreach (var v in result)
            {
                // Unlike the other lists, client groups use GroupIdentifier unchanged as the Id,
                // so ClientSyncGroupId stores that identifier rather than a converted ID.
                clientGroupDefinitions.Add(new KeyValueModel() { Id = v.GroupIdentifier, Name = v.GroupName });
            }

        }
        async Task LoadWarehouses()
        {
            var result = await Http.GetFromJsonAsync<List<Calculus_PodaciOrgJed>>(ApiAllWarehousesUrl, tokenString);

            warehouseDefinitions.Clear();
            foreach (var v in result)
            {
                // ID is nullable here. .Value throws InvalidOperationException for a warehouse
                // returned without an ID, which aborts this load. The list feeds both the
                // warehouse multi-select and the web orders warehouse combo box.
                warehouseDefinitions.Add(new KeyValueModel() { Id = v.ID.Value.ToString(), Name = v.Name });
            }
        }

        /// <summary>
        /// The model and EditContext are created before the first await because Blazor can render
        /// while initialization is suspended, and the EditForm needs a non-null EditContext. The
        /// five loads then run one after another. An exception from any request ends initialization
        /// there and leaves the later lists empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            model = new InterfaceConfig();
            editContext = new EditContext(model);
            await base.OnInitializedAsync();

            erpDefinitions = new List<ErpTypeDefinition>();
            erpDefinitions.Add(new ErpTypeDefinition() { ErpType = ErpTypeEnum.Calculus, Name = "Calculus" });
            erpDefinitions.Add(new ErpTypeDefinition() { ErpType = ErpTypeEnum.Logik, Name = "Logik" });
            erpDefinitions.Add(new ErpTypeDefinition() { ErpType = ErpTypeEnum.Pantheon, Name = "Pantheon" });


            syncGroupTypeDefinitions = new List<SyncGroupTypeDefinition>();
            syncGroupTypeDefinitions.Add(new SyncGroupTypeDefinition() { SyncGroupType = SyncGroupTypeEnum.AllFromERP, Name = "From ERP" });
            syncGroupTypeDefinitions.Add(new SyncGroupTypeDefinition() { SyncGroupType = SyncGroupTypeEnum.MultipleAttributes, Name = "From multiple attributes" });
            syncGroupTypeDefinitions.Add(new SyncGroupTypeDefinition() { SyncGroupType = SyncGroupTypeEnum.SingleAttribute, Name = "From single attribute" });

            clientSyncTypeDefinitions = new List<ClientSyncTypeDefinition>();
            clientSyncTypeDefinitions.Add(new ClientSyncTypeDefinition() { ClientSyncType = ClientSyncTypeEnum.AllClients, Name = "All clients" });
            clientSyncTypeDefinitions.Add(new ClientSyncTypeDefinition() { ClientSyncType = ClientSyncTypeEnum.ClientGroup, Name = "Group clients" });

            productSyncTypeDefinitions = new List<ProductSyncTypeDefinition>();
            productSyncTypeDefinitions.Add(new ProductSyncTypeDefinition() { ProductSyncType = ProductSyncTypeEnum.AllProducts, Name = "All products" });
            productSyncTypeDefinitions.Add(new ProductSyncTypeDefinition() { ProductSyncType = ProductSyncTypeEnum.ProductGroup, Name = "Group products" });
            productSyncTypeDefinitions.Add(new ProductSyncTypeDefinition() { ProductSyncType = ProductSyncTypeEnum.PriceListProducts, Name = "Price list products" });
            productSyncTypeDefinitions.Add(new ProductSyncTypeDefinition() { ProductSyncType = ProductSyncTypeEnum.ProductsWithAttribute, Name = "Products with attribute" });

            warehouseDefinitions = new List<KeyValueModel>();

            attributeNameDefinitions = new List<string>();

            // No separator is inserted, so BasePath must end with "/" for a value such as "…/" +
            // "api/GetCalculusAllWarehouses" to form a valid path. If the setting is missing, the
            // indexer returns null and the concatenation leaves only the relative "api/…" path.
            ApiAttributeNamesUrl = Configuration["BasePath"] + "api/GetCalculusDistinctVrednostiSvojstavaArtikla";
            ApiPriceListNamesUrl = Configuration["BasePath"] + "api/GetCalculusTipoviCenovnika";
            ApiAllPriceListNamesUrl = Configuration["BasePath"] + "api/GetCalculusAllTipoviCenovnika";
            ApiAllDocumentTypesUrl = Configuration["BasePath"] + "api/GetCalculusAllVrsteDokumenata";
            ApiAllClientGroupsUrl = Configuration["BasePath"] + "api/GetCalculusAllGrupeKomitenata";
            ApiAllWarehousesUrl = Configuration["BasePath"] + "api/GetCalculusAllWarehouses";


            await LoadAttributeNames();
            await LoadPriceLists();
            await LoadDocumentTypes();
            await LoadClientGroups();
            await LoadWarehouses();

        }

        void OnAutoMasterItemValueChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, B2BAdmin.Models.Calculus_VrednostiSvojstavaArtikla> args)
        {
            var selectedValue = args.ItemData;

        }

        /// <summary>
        /// Reading serializes the current model with System.Text.Json default options. Writing
        /// deserializes into a new InterfaceConfig and builds a new EditContext for it, which drops
        /// earlier validation messages and modified-field state. The style fields are not
        /// recomputed.
        /// </summary>
        public string JsonData
        {
            get
            {
                return JsonSerializer.Serialize(model);
            }
            set
            {
                model = JsonSerializer.Deserialize<InterfaceConfig>(value);
                editContext = new EditContext(model);
            }
        }

        /// <summary>
        /// A null selection returns early and leaves the rows as they were. MultipleAttributes
        /// shows the three level attribute rows, SingleAttribute shows the group tree attribute
        /// row, and AllFromERP hides both.
        /// </summary>
        void OnSyncGroupChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<SyncGroupTypeEnum?, SyncGroupTypeDefinition> args)
        {
            if (args.Value == null)
                return;
            if (args.Value == SyncGroupTypeEnum.MultipleAttributes)
            {
                ShowHideLevelAttributesStyle = "";
                ShowHideSalesItemClassificationStyle = "display:none;";
                ShowHideGroupTreeAttributeNameStyle = "display:none;";
            }
            else if (args.Value == SyncGroupTypeEnum.AllFromERP)
            {
                ShowHideLevelAttributesStyle = "display:none;";
                ShowHideSalesItemClassificationStyle = "";
                ShowHideGroupTreeAttributeNameStyle = "display:none;";
            }
            else if (args.Value == SyncGroupTypeEnum.SingleAttribute)
            {
                ShowHideLevelAttributesStyle = "display:none;";
                ShowHideSalesItemClassificationStyle = "display:none;";
                ShowHideGroupTreeAttributeNameStyle = "";
            }
        }

        /// <summary>
        /// Shows at most one of three rows. ProductGroup shows the classification attribute name
        /// and value, PriceListProducts shows the custom price list multi-select, and
        /// ProductsWithAttribute shows the active attribute combo box. Null and AllProducts hide
        /// all three.
        /// </summary>
        void OnProductSyncTypeChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<ProductSyncTypeEnum?, ProductSyncTypeDefinition> args)
        {
            if (args.Value == null)
            {
                ShowSalesItemClassificationStyle = "display:none;";
                ShowCustomPriceListStyle = "display:none;";
                ShowSalesItemActiveAttributeStyle = "display:none;";
            }
            else if (args.Value == ProductSyncTypeEnum.AllProducts)
            {

                ShowSalesItemClassificationStyle = "display:none;";
                ShowCustomPriceListStyle = "display:none;";
                ShowSalesItemActiveAttributeStyle = "display:none;";
            }
            else if (args.Value == ProductSyncTypeEnum.ProductGroup)
            {
                ShowSalesItemClassificationStyle = "";
                ShowCustomPriceListStyle = "display:none;";
                ShowSalesItemActiveAttributeStyle = "display:none;";
            }
            else if (args.Value == ProductSyncTypeEnum.PriceListProducts)
            {
                ShowSalesItemClassificationStyle = "display:none;";
                ShowCustomPriceListStyle = "";
                ShowSalesItemActiveAttributeStyle = "display:none;";
            }
            else if (args.Value == ProductSyncTypeEnum.ProductsWithAttribute)
            {
                ShowSalesItemClassificationStyle = "display:none;";
                ShowCustomPriceListStyle = "display:none;";
                ShowSalesItemActiveAttributeStyle = "";
            }
        }
        /// <summary>
        /// Any value other than ClientGroup, including null, hides the client group combo box.
        /// </summary>
        void OnClientSyncTypeChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<ClientSyncTypeEnum?, ClientSyncTypeDefinition> args)
        {
            if (args.Value == ClientSyncTypeEnum.ClientGroup)
            {
                ShowClientSyncGroupStyle = "";
            }
            else
                ShowClientSyncGroupStyle = "display:none";
        }
        /// <summary>
        /// Any selected ERP type shows the address, username and password rows, which all share
        /// this one style string. Clearing the selection hides them.
        /// </summary>
        void OnErpSelected(Syncfusion.Blazor.DropDowns.ChangeEventArgs<ErpTypeEnum?, ErpTypeDefinition> args)
        {
            if (args.Value != null)
            {
                ShowHideLoginInfoStyle = "";
            }
            else
                ShowHideLoginInfoStyle = "display:none";
        }

        /// <summary>
        /// Runs the validators attached to the EditContext, here the form's
        /// DataAnnotationsValidator. The bool result is ignored, and failures appear through the
        /// ValidationMessage components beside each field.
        /// </summary>
        private void OnClickValidate(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            editContext.Validate();
        }
    }
}
