/*
 * Shows one client's shipping methods in a Syncfusion grid that is built in code and reads and
 * writes its rows through an OData v4 endpoint. The server learns which client is meant from a
 * "ClientId" header, which is rewritten whenever parameters are set. The endpoint URL is built
 * from configuration after the base class has initialized. Clicking Add loads every shipping
 * method into a field, using a bearer token, and the Name editor in the add dialog offers that
 * list in a drop-down. The header dictionary, the page and filter defaults, the token and the grid
 * event handlers are inherited.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Components.Authorization;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.DropDowns;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;

namespace B2BAdmin50.Components.Clients
{
    [Authorize]
    public class ClientShippingMethods : BaseGridComponent<ShippingMethodModel>
    {
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }
        [Inject]
        IConfiguration Configuration { get; set; }
        /// <summary>
        /// Selects the client whose methods are listed. It reaches the server only through the
        /// header written in OnParametersSet, never through the URL.
        /// </summary>
        [Parameter]
        public Guid ClientId { get; set; }
        /// <summary>
        /// Stays empty until the Add toolbar click loads it. The Name editor reads this field
        /// whenever the dialog renders, so a dialog shown before the load offers no options.
        /// </summary>
        public List<ShippingMethodModel> shippingMethodsList = new List<ShippingMethodModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that must stay unique and unchanged, because
            // Blazor's diffing matches render tree entries by them.
            builder.OpenComponent<SfGrid<ShippingMethodModel>>(0);
            builder.AddAttribute(1, "ID", "ClientShippingMethodsGrid");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Width", "100%");
            builder.AddAttribute(7, "Toolbar", new List<string> { "Add", "Delete" });
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEditSettings>(9);
                gridBuilder.AddAttribute(10, "AllowAdding", true);
                gridBuilder.AddAttribute(11, "AllowEditing", true);
                gridBuilder.AddAttribute(12, "ShowDeleteConfirmDialog", true);
                gridBuilder.AddAttribute(13, "AllowDeleting", true);
                // Dialog mode makes adds and edits use the EditTemplate fragments declared on the
                // columns below.
                gridBuilder.AddAttribute(14, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(15);
                gridBuilder.AddAttribute(16, "PageSizes", DefaultPageSizes);
                gridBuilder.AddAttribute(17, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(18);
                gridBuilder.AddAttribute(19, "Type", DefaultFilterMenu);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<ShippingMethodModel>>(20);
                gridBuilder.AddAttribute(21, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClickHandler));
                // The casts make Create take its Action<T> overload for the inherited generic
                // handlers.
                gridBuilder.AddAttribute(22, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, (Action<FailureEventArgs>)OnGridFail<ShippingMethodModel>));
                gridBuilder.AddAttribute(23, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<ShippingMethodModel>>(this, (Action<ActionEventArgs<ShippingMethodModel>>)OnGridSuccess<ShippingMethodModel>));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<SfDataManager>(24);
                // This dictionary carries the ClientId entry written in OnParametersSet, and that
                // entry is how the endpoint filters by client.
                gridBuilder.AddAttribute(25, "Headers", (IDictionary<string, string>)HeaderData);
                // ApiUrl is assigned in OnInitializedAsync, which completes before the first
                // render, so grid requests go to the client-specific endpoint.
                gridBuilder.AddAttribute(26, "Url", ApiUrl);
                gridBuilder.AddAttribute(27, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(28);
                gridBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(30);
                    // The hidden Uid is the key the grid uses to identify rows for edits and
                    // deletes.
                    columnsBuilder.AddAttribute(31, "Field", "Uid");
                    columnsBuilder.AddAttribute(32, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(33, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(34);
                    columnsBuilder.AddAttribute(35, "Field", "Name");
                    columnsBuilder.AddAttribute(36, "HeaderText", (string)Local["ShippingMethod_Name"]);
                    columnsBuilder.AddAttribute(37, "Width", "30");
                    columnsBuilder.AddAttribute(38, "EditTemplate", (RenderFragment<object>)(context => editBuilder =>
                    {
                        // The grid passes the edited row here. A context of any other type gives
                        // null, and reading Uid below would then throw.
                        var shippingMethod = context as ShippingMethodModel;

                        editBuilder.OpenElement(39, "label");
                        editBuilder.AddAttribute(40, "class", "e-label-top");
                        editBuilder.AddContent(41, (string)Local["ShippingMethod_Name"]);
                        editBuilder.CloseElement();

                        editBuilder.OpenComponent<SfDropDownList<Guid, ShippingMethodModel>>(42);
                        editBuilder.AddAttribute(43, "DataSource", (IEnumerable<ShippingMethodModel>)shippingMethodsList);
                        editBuilder.AddAttribute(44, "Value", shippingMethod.Uid);
                        // Picking an item writes its Uid into the row, so saving sends the chosen
                        // method's Uid as the key. The row's Name and Description are left as they
                        // were.
                        editBuilder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => shippingMethod.Uid = value));
                        editBuilder.AddAttribute(46, "ValueExpression", (Expression<Func<Guid>>)(() => shippingMethod.Uid));
                        editBuilder.AddAttribute(47, "ChildContent", (RenderFragment)(dropDownBuilder =>
                        {
                            dropDownBuilder.OpenComponent<DropDownListFieldSettings>(48);
                            // The list shows Name and binds Uid, which matches the Guid value type
                            // of the drop-down.
                            dropDownBuilder.AddAttribute(49, "Text", "Name");
                            dropDownBuilder.AddAttribute(50, "Value", "Uid");
                            dropDownBuilder.CloseComponent();
                        }));
                        editBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(51);
                    columnsBuilder.AddAttribute(52, "Field", "Description");
                    columnsBuilder.AddAttribute(53, "HeaderText", (string)Local["ShippingMethod_Description"]);
                    columnsBuilder.AddAttribute(54, "Width", "70");
                    // The empty template gives Description no editor in the dialog, so the
                    // drop-down choice is the only input.
                    columnsBuilder.AddAttribute(55, "EditTemplate", (RenderFragment<object>)(context => editBuilder => { }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered grid in the inherited Grid property so that base-class code can
            // act on it.
            builder.AddComponentReferenceCapture(56, component => Grid = (SfGrid<ShippingMethodModel>)component);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The base initialization runs before the URL is set here.
            await base.OnInitializedAsync();

            // Plain concatenation adds no separator, so BasePath must end with "/". For example,
            // "/" becomes "/api/ShippingMethodBySpecificClient".
            ApiUrl = Configuration["BasePath"] + "api/ShippingMethodBySpecificClient";
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Set on every parameter change, so a later ClientId reaches the header. The indexer
            // avoids a duplicate-key exception from Dictionary.Add.
            HeaderData["ClientId"] = ClientId.ToString();
        }

        protected async Task GetShippingMethods()
        {
            // Uses the same BasePath rule as ApiUrl. This endpoint returns all shipping methods
            // for the drop-down, not only the client's own.
            var requestUri = Configuration["BasePath"] + "api/ShippingMethodsCmb";

            var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
            // The inherited token is attached to this request only, which leaves the injected
            // HttpClient's default headers untouched.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenString);
            var httpResponse = await Http.SendAsync(request);            

            // The response is disposed once its body has been parsed. The status code is not
            // checked before the body is parsed as a JSON list.
            using (httpResponse)
            {
                var shippingMethodsList = await httpResponse.Content.ReadFromJsonAsync<List<ShippingMethodModel>>();
                // The local variable has the same name as the field, so "this." is needed to store
                // the result. The next dialog render then shows the loaded methods.
                this.shippingMethodsList = shippingMethodsList;
            }               
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            // The toolbar item ID is the grid ID set in BuildRenderTree plus "_add", so renaming the grid
            // means changing this string too, or the drop-down list will never be loaded.
            if (args.Item.Id == "ClientShippingMethodsGrid_add")
            {
                // The list is fetched again on every Add click, so each new dialog shows the
                // server's current methods.
                await GetShippingMethods();
            }
        }

    }
}
