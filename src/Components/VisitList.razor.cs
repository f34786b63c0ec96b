/*
 * Shows one client's visits in a sortable grid without paging, and loads them once from a web API.
 * BuildRenderTree builds the grid by hand from the visits list. OnInitializedAsync builds the
 * request address from ApiVisitsUrl and ClientId, fetches the list as JSON and replaces that
 * field. The first render shows the empty starting list. Blazor renders again after initialization
 * completes, so the fetched rows then appear.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class VisitList : BaseGridComponent<VisitModel>
    {
        #region Parameters

        [Parameter]
        public string ApiVisitsUrl { get; set; }

        /// <summary>
        /// Set in OnInitializedAsync rather than bound from the parent, so any value assigned
        /// before initialization is overwritten.
        /// </summary>
        public string VisitsUrl { get; set; }

        [Parameter]
        public Guid ClientId { get; set; }
        #endregion

        #region Inject

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private Microsoft.AspNetCore.Components.WebAssembly.Authentication.IAccessTokenProvider TokenProvider { get; set; }

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Starts empty so the first render, which Blazor runs while the fetch is still awaited,
        /// has a non-null data source. The fetch replaces this list rather than changing it.
        /// </summary>
        private List<VisitModel> visits = new List<VisitModel>();
        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integers are Blazor sequence numbers. Each must stay a fixed literal, distinct
            // within its builder, so the diff can match frames between renders.
            builder.OpenComponent<SfGrid<VisitModel>>(0);
            builder.AddAttribute(1, "ID", "VisitListGrid");
            // Passes the field's current reference. Because OnInitializedAsync swaps in a new
            // list, the next render gives the grid the fetched rows.
            builder.AddAttribute(2, "DataSource", (IEnumerable<VisitModel>)visits);
            builder.AddAttribute(3, "AllowPaging", false);
            builder.AddAttribute(4, "AllowFiltering", false);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "Width", "100%");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridFilterSettings>(8);
                gridBuilder.AddAttribute(9, "Type", FilterType.Menu);
                gridBuilder.AddAttribute(10, "ShowFilterBarStatus", false);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(12);
                // DefaultPageSizes and DefaultPageSize come from the base grid component.
                gridBuilder.AddAttribute(13, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(14, "PageSize", DefaultPageSize);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(16);
                gridBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // This hidden key column lets the grid identify rows by DocumentId without
                    // showing it.
                    columnsBuilder.OpenComponent<GridColumn>(18);
                    columnsBuilder.AddAttribute(19, "Width", "90");
                    columnsBuilder.AddAttribute(20, "Field", "DocumentId");
                    columnsBuilder.AddAttribute(21, "HeaderText", "Id");
                    columnsBuilder.AddAttribute(22, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(23, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(25);
                    columnsBuilder.AddAttribute(26, "Width", "180");
                    columnsBuilder.AddAttribute(27, "Field", "VisitDate");
                    // Header texts are looked up in the Admin resources on each render, so they
                    // follow the current culture.
                    columnsBuilder.AddAttribute(28, "HeaderText", Local["VisitModel_VisitDate"].Value);
                    columnsBuilder.AddAttribute(29, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(31);
                    columnsBuilder.AddAttribute(32, "Width", "180");
                    columnsBuilder.AddAttribute(33, "Field", "SalesPerson");
                    columnsBuilder.AddAttribute(34, "HeaderText", Local["VisitModel_SalesPerson"].Value);
                    columnsBuilder.AddAttribute(35, "Visible", true);
                    columnsBuilder.CloseComponent();

                    // No Field is bound. Instead, the template turns each row's Trebovanje flag
                    // into a localized Yes or No.
                    columnsBuilder.OpenComponent<GridColumn>(37);
                    columnsBuilder.AddAttribute(38, "Width", "180");
                    columnsBuilder.AddAttribute(39, "HeaderText", Local["VisitModel_PurchaseOrders"].Value);
                    columnsBuilder.AddAttribute(40, "Template", (RenderFragment<object>)(context => templateBuilder =>
                    {
                        // The template receives the row as object. The cast relies on every row
                        // being a VisitModel, which holds because the data source is a
                        // List<VisitModel>.
                        if ((context as VisitModel).Trebovanje)
                        {
                            templateBuilder.OpenElement(41, "span");
                            templateBuilder.AddContent(42, Local["Yes"].Value);
                            templateBuilder.CloseElement();
                        }
                        else
                        {
                            templateBuilder.OpenElement(43, "span");
                            templateBuilder.AddContent(44, Local["No"].Value);
                            templateBuilder.CloseElement();
                        }
                    }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Example: an ApiVisitsUrl of "api/visits" gives "api/visits/" followed by the Guid in
            // its default hyphenated 36-character form.
            VisitsUrl = ApiVisitsUrl + "/" + ClientId.ToString();
            try
            {
                // If an HttpRequestException is thrown, such as for a non-success status, the
                // empty catch leaves visits unchanged. The grid then shows no rows instead of the
                // component failing.
                visits = await Http.GetFromJsonAsync<List<VisitModel>>(VisitsUrl, tokenString);
            }
            catch (HttpRequestException)
            {
            }

        }
    }
}
