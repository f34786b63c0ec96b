/*
 * Shows one sales item as a tabbed editor with eight tabs: basic info, prices, attributes,
 * comments, media, stock, categories and variants. Each tab hosts its own component and gets the
 * item id plus the API URLs it needs. OnParametersSetAsync builds those URLs from the configured
 * base path and sets the breadcrumb. BuildRenderTree then passes the URLs into the tab components,
 * so the URLs must be set before the tabs render with them. The selected tab index is kept in
 * SelectedTab, which the tab control reads and updates through a callback.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Components.SalesItems;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Reachable only by authorized users; the route needs a name segment and a GUID segment, so a
    /// URL whose last segment is not a GUID does not match this page.
    /// </summary>
    [Authorize]
    [Route("/salesitemdetails/{SalesItemName}/{SalesItemId:guid}")]
    public class SalesItemDetails : BaseComponent
    {
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; } = null!;

        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        [Parameter]
        public Guid SalesItemId { get; set; }

        [Parameter]
        public string SalesItemName { get; set; }
        
        /// <summary>
        /// The URL properties stay null until OnParametersSetAsync fills them; the null!
        /// initializers only silence nullable warnings.
        /// </summary>
        private string ApiPricesUrl { get; set; } = null!;
        private string ApiPriceGroupsUrl { get; set; } = null!;
        private string ApiImagesUrl { get; set; } = null!;
        private string ApiCurrenciesUrl { get; set; } = null!;
        private string ApiAttributeValuesUrl { get; set; } = null!;
        private string ApiAttributeDefinitionsUrl { get; set; } = null!;
        private string ApiSalesItemGroupsUrl { get; set; } = null!;
        private string ApiSalesItemsUrl { get; set; } = null!;
        private string ApiSalesItemsBasicInfoGetUrl { get; set; } = null!;
        private string ApiWarehouseItemsUrl { get; set; } = null!;
        private string ApiWarehousesUrl { get; set; } = null!;
        private string ApiAuthorsUrl { get; set; } = null!;
        private string ApiAllAuthorsUrl { get; set; } = null!;
        public string ApiMeasuresUrl { get; set; } = null!;
        public string ApiUploadMediaUrl { get; set; } = null!;
        /// <summary>
        /// Reset to 0 on every parameter set, so opening another item always starts on the basic
        /// info tab.
        /// </summary>
        public int SelectedTab { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals per call site, as the renderer's diffing
            // expects; they must not be computed at runtime.
            builder.OpenComponent<SfTab>(0);
            builder.AddAttribute(1, "SelectedItem", SelectedTab);
            // Writing the new index back keeps the chosen tab across re-renders; without it SfTab
            // would be handed the old SelectedTab on the next render.
            builder.AddAttribute(2, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, (int value) => { SelectedTab = value; }));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(tabsBuilder =>
            {
                tabsBuilder.OpenComponent<TabItems>(0);
                tabsBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    // The second argument becomes the region sequence for the tab, 0 to 7, so each
                    // tab's inner sequence numbers 0 to 2 stay in their own scope.
                    AddTabItem(itemsBuilder, 0, Local["SalesItemDetails_BasicInfo"], content =>
                    {
                        content.OpenComponent<SalesItemBasicInfoEdit>(0);
                        content.AddAttribute(1, "SalesItemId", SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiSalesItemsBasicInfoGetUrl);
                        content.AddAttribute(3, "ApiAllAuthorsUrl", ApiAllAuthorsUrl);
                        content.AddAttribute(4, "ApiAuthorsUrl", ApiAuthorsUrl);
                        content.AddAttribute(5, "ApiMeasuresUrl", ApiMeasuresUrl);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 1, Local["SalesItemDetails_ProductPrices"], content =>
                    {
                        content.OpenComponent<PricesGrid>(0);
                        content.AddAttribute(1, "SalesItemId", SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiPricesUrl);
                        content.AddAttribute(3, "ApiCurrenciesUrl", ApiCurrenciesUrl);
                        content.AddAttribute(4, "ApiPriceGroupsUrl", ApiPriceGroupsUrl);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 2, Local["SalesItemDetails_Attributes"], content =>
                    {
                        content.OpenComponent<AttributeValuesGrid>(0);
                        content.AddAttribute(1, "SalesItemId", SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiAttributeValuesUrl);
                        content.AddAttribute(3, "ApiAttributeDefinitionsUrl", ApiAttributeDefinitionsUrl);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 3, Local["SalesItemDetails_Comments"], content =>
                    {
                        content.OpenComponent<Comments>(0);
                        // Passed as a nullable Guid rather than a plain Guid, unlike most tabs.
                        content.AddAttribute(1, "SalesItemUid", (Guid?)SalesItemId);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 4, Local["SalesItemDetails_Media"], content =>
                    {
                        content.OpenComponent<SalesItemMediaGrid>(0);
                        content.AddAttribute(1, "SalesItemId", SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiImagesUrl);
                        content.AddAttribute(3, "UploadMediaUrl", ApiUploadMediaUrl);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 5, Local["SalesItemDetails_Stock"], content =>
                    {
                        content.OpenComponent<WarehouseSalesItemGrid>(0);
                        content.AddAttribute(1, "SalesItemId", SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiWarehouseItemsUrl);
                        content.AddAttribute(3, "ApiWarehousesUrl", ApiWarehousesUrl);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 6, Local["SalesItemDetails_Categories"], content =>
                    {
                        content.OpenComponent<SalesItemGroupGrid>(0);
                        // Also passed as a nullable Guid, matching the Comments tab.
                        content.AddAttribute(1, "SalesItemId", (Guid?)SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiSalesItemGroupsUrl);
                        content.CloseComponent();
                    });

                    AddTabItem(itemsBuilder, 7, Local["SalesItemDetails_ProductVariants"], content =>
                    {
                        content.OpenComponent<SalesItemVariantsGrid>(0);
                        content.AddAttribute(1, "SalesItemId", SalesItemId);
                        content.AddAttribute(2, "ApiGetUrl", ApiSalesItemsUrl);
                        content.CloseComponent();
                    });
                }));
                tabsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps one TabItem in its own region so the fixed inner sequences 0, 1 and 2 can repeat
        /// for every tab without clashing. The header text goes into ChildContent as a TabHeader,
        /// and the caller's fragment becomes the ContentTemplate.
        /// </summary>
        private static void AddTabItem(RenderTreeBuilder builder, int sequence, string headerText, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TabItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<TabHeader>(0);
                headerBuilder.AddAttribute(1, "Text", headerText);
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(2, "ContentTemplate", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs on first load and again whenever the route parameters change, for example when
        /// navigating from one item to another while the same component instance is reused. That is
        /// why the tab reset, breadcrumb and URLs are rebuilt here rather than once at
        /// initialization.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            SelectedTab = 0;
            // The second crumb links back to this page with the same name and id, e.g. name "Book"
            // and id g give "/SalesItemDetails/Book/g".
            BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
            {
                new BreadcrumbPages { Name = Local["SalesItems_Products"], Uri = "/SalesItems" },
                new BreadcrumbPages { Name = SalesItemName, Uri = $"/SalesItemDetails/{SalesItemName}/{SalesItemId.ToString()}" }
            });

            // BasePath is joined by plain concatenation, so it must end with a slash: "/backend/"
            // gives "/backend/api/salesitemprice", while "/backend" gives
            // "/backendapi/salesitemprice".
            ApiPricesUrl = Configuration["BasePath"] + "api/salesitemprice";
            ApiPriceGroupsUrl = Configuration["BasePath"] + "api/salespricegroup";
            ApiImagesUrl = Configuration["BasePath"] + "api/salesitemimage";
            ApiCurrenciesUrl = Configuration["BasePath"] + "api/currency";
            ApiAttributeValuesUrl = Configuration["BasePath"] + "api/salesitemattributevalues";
            ApiAttributeDefinitionsUrl = Configuration["BasePath"] + "api/attributedefinition";
            ApiWarehouseItemsUrl = Configuration["BasePath"] + "api/warehousesalesitem";
            ApiSalesItemGroupsUrl = Configuration["BasePath"] + "api/salesitemgroup";
            ApiSalesItemsUrl = Configuration["BasePath"] + "api/salesitemmodels";
            ApiWarehousesUrl = Configuration["BasePath"] + "api/warehouse";
            ApiAuthorsUrl = Configuration["BasePath"] + "api/author";
            ApiAllAuthorsUrl = Configuration["BasePath"] + "api/allauthors";
            ApiMeasuresUrl = Configuration["BasePath"] + "api/measureunit";
            // Only this URL and the upload URL embed the item id, so they differ per item; the
            // other tabs receive the bare endpoint plus SalesItemId.
            ApiSalesItemsBasicInfoGetUrl = Configuration["BasePath"] + "api/salesitembasicinfo/" + SalesItemId.ToString();
            ApiUploadMediaUrl = Configuration["BasePath"] + "api/salesitemmedia/" + SalesItemId.ToString();


            // Requests a re-render so the tabs receive the URLs built above.
            StateHasChanged();
        }
    }
}
