/*
 * Renders a sales item list page with a search box, a grouped multi-select of preset filters, a
 * sort list, removable badges for active filters, and a paged grid whose rows are drawn as cards.
 * Grid data is loaded by an OData V4 data manager pointed at BasePath plus api/salesitemmodels,
 * while the query, headers, page defaults and search state live in the inherited grid component.
 * Initialization fills the filter and sort menus, then sets the breadcrumb and the API URL.
 * Searching, filter or sort changes and badge removal all end in the inherited SetSearch. Each
 * card offers an activate or deactivate action that sends a PATCH and then refreshes the grid
 * captured from the render tree.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Web;
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;

namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Only authenticated users reach this page at /SalesItems; the same path is reused as the
    /// breadcrumb link in OnInitializedAsync.
    /// </summary>
    [Authorize]
    [Route("/SalesItems")]
    public class SalesItemsListView : Components.BaseGridComponent<SalesItemModel>
    {
        /// <summary>
        /// Used only for the activate and deactivate PATCH requests; the grid's own data loads go
        /// through SfDataManager instead.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Supplies the labels, menu names and filter categories; the localized filter Name values
        /// it returns are what DeleteFilter matches badge text against.
        /// </summary>
        [Inject]
        private IStringLocalizer<Localization.Admin> Local { get; set; }

        private string SalesItemDetailsUrl { get; set; } = "";

        /// <summary>
        /// Read for BasePath, which is prefixed directly to relative API paths and so must end with
        /// a slash: a BasePath of /backend/ gives /backend/api/salesitemmodels, while /backend
        /// would give /backendapi/salesitemmodels.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Passed to SetSearch by the Enter key handler and the search button, while the filter and
        /// sort change events pass SearchTerm instead.
        /// </summary>
        private string SearchField { get; set; } = "Subname";

        /// <summary>
        /// Bound to the search box's onkeyup, so it runs on every key release but acts only for the
        /// main Enter key or the keypad Enter, whose KeyboardEventArgs.Code values differ; the
        /// typed text reaches SearchTerm through the onchange binder, not through this handler.
        /// </summary>
        public void Enter(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                SetSearch(SearchField);
            }
        }

        /// <summary>
        /// Menus are built before the base initialization runs and ApiUrl is assigned last, so any
        /// render that happens while an earlier await is still pending sees the value ApiUrl held
        /// before this method set it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await SetFilterMenu();
            await base.OnInitializedAsync();
            // Sets a single-level breadcrumb whose link points back to this page's own route.
            BreadcrumbService.SetBreadcrumbPath(new List<Models.BreadcrumbPages> {new Models.BreadcrumbPages
            {
                Name = Local["SalesItems_Products"],
                Uri = "/SalesItems"
            } });
            // The data manager in BuildRenderTree reads this URL when it renders; no data is
            // fetched here.
            ApiUrl = Configuration["BasePath"] + "api/salesitemmodels";
        }
        /// <summary>
        /// Builds the data the filter multi-select and the sort list box bind to. Each filter ID
        /// packs four pipe-separated parts: field, operator, type and value. For example,
        /// IsActive|equal|boolean|true selects active items. Entries that share a Category appear
        /// together because the multi-select's field settings group by Category, so the six entries
        /// form three groups of two.
        /// </summary>
        private async Task SetFilterMenu()
        {
            FilterMenuList = new List<FilterMenu>
            {
                new FilterMenu{Name = Local["SalesItemsListView_Filter_ActiveSalesItems"], Category = Local["SalesItemsListView_FilterCategory_SalesItemsState"], ID = "IsActive|equal|boolean|true"},
                new FilterMenu{Name = Local["SalesItemsListView_Filter_InctiveSalesItems"], Category = Local["SalesItemsListView_FilterCategory_SalesItemsState"], ID = "IsActive|equal|boolean|false"},
                new FilterMenu{Name = Local["SalesItemsListView_Filter_WithImage"], Category = Local["SalesItemsListView_FilterCategory_SalesItemsImage"], ID = "HaveImages|equal|boolean|true"},
                new FilterMenu{Name = Local["SalesItemsListView_Filter_WithoutImage"], Category = Local["SalesItemsListView_FilterCategory_SalesItemsImage"], ID = "HaveImages|equal|boolean|false"},
                new FilterMenu{Name = Local["SalesItemsListView_Filter_OnStock"], Category = Local["SalesItemsListView_FilterCategory_Stock"], ID = "OnHand|notequal|decimal|0"},
                new FilterMenu{Name = Local["SalesItemsListView_Filter_NotAvailable"], Category = Local["SalesItemsListView_FilterCategory_Stock"], ID = "OnHand|equal|decimal|0"},
            };

            // Sort IDs pair a field with a direction, CreateDate|Descending or
            // CreateDate|Ascending; the list box stores the chosen ID in SelectedSort.
            SortMenuList = new List<SortMenu>
            {
                new SortMenu{Name = Local["SortDesc"], Direction ="desc", ID = "CreateDate|Descending"},
                new SortMenu{Name = Local["SortAsc"], Direction ="asc", ID = "CreateDate|Ascending"}
            };
            // Requests a re-render so the filter and sort controls pick up the new lists.
            StateHasChanged();
        }

        /// <summary>
        /// Removes one active filter when its badge is clicked. The badge passes its displayed
        /// text, which is matched against FilterMenu.Name, and the matching entry's ID is the
        /// string removed from SelectedFilters. For example, clicking the active-items badge finds
        /// the entry with ID IsActive|equal|boolean|true, locates that ID in SelectedFilters,
        /// rebuilds the array without it, and then re-runs the search.
        /// </summary>
        public void DeleteFilter(string ID)
        {

            // If no menu entry has this Name, FirstOrDefault gives null and the next line throws
            // NullReferenceException.
            var SelectedMenuItem = FilterMenuList.Where(ex => ex.Name == ID).FirstOrDefault();
            // IndexOf returns -1 when the ID is not in SelectedFilters, and RemoveAt(-1) then
            // throws ArgumentOutOfRangeException.
            int Index = Array.IndexOf(SelectedFilters, SelectedMenuItem.ID);

            // Arrays have a fixed length, so the removal goes through a List copy and a new array
            // is assigned; if the ID appears twice, only the first occurrence is removed.
            List<string> ltSelectedFilters = new List<string>(SelectedFilters);
            ltSelectedFilters.RemoveAt(Index);
            SelectedFilters = ltSelectedFilters.ToArray();
            // Re-runs the search with the reduced filter set and the current search text.
            SetSearch(SearchTerm);

        }

        /// <summary>
        /// Sends a PATCH with a JSON body of true to api/ActivateSalesItem/ followed by the item's
        /// Uid, then reloads the grid so the card's badge and menu action follow the server state.
        /// There is no status check before the refresh: a non-success status code still refreshes,
        /// while an exception from the request skips the refresh.
        /// </summary>
        private async Task ActivateSalesItem(SalesItemModel salesItem)
        {
            string Url = Configuration["BasePath"] + "api/ActivateSalesItem/" + salesItem.Uid.ToString();
            var response = await Http.PatchAsJsonAsync<bool>(Url, true, tokenString);

            // Grid is set by the component reference capture in BuildRenderTree, so it is only
            // available after the first render; the menu that calls this method exists only after
            // that render.
            await Grid.Refresh();
        }

        /// <summary>
        /// Mirrors ActivateSalesItem: sends a PATCH with a body of false to
        /// api/DeactivateSalesItem/ plus the Uid, then refreshes the grid, with the same handling
        /// of status codes.
        /// </summary>
        private async Task DeactivateSalesItem(SalesItemModel salesItem)
        {
            string Url = Configuration["BasePath"] + "api/DeactivateSalesItem/" + salesItem.Uid.ToString();
            var response = await Http.PatchAsJsonAsync<bool>(Url, false, tokenString);
            await Grid.Refresh();
        }

        /// <summary>
        /// Builds the render tree of the whole page by hand. Sequence numbers are fixed per source
        /// position so Blazor's diff can match frames between renders, and code inside a loop
        /// reuses the same numbers on each pass, as the diff expects. Every OpenElement or
        /// OpenComponent needs a matching Close call on the same builder, and attributes must
        /// follow their Open call before any child content is added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "todo-application");
            builder.OpenElement(2, "section");
            builder.AddAttribute(3, "class", "search-bar-wrapper");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "search-bar");
            builder.OpenElement(6, "fieldset");
            builder.AddAttribute(7, "class", "search-input form-group position-relative");

            // The search box uses a manual two-way binding: its value is rendered from SearchTerm
            // and the onchange binder writes the edited text back.
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "type", "search");
            builder.AddAttribute(10, "class", "form-control rounded-right form-control-lg shadow pl-2");
            builder.AddAttribute(11, "id", "searchbar");
            builder.AddAttribute(12, "placeholder", (string)Local["SalesItemsListView_Search"]);
            builder.AddAttribute(13, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, Enter));
            // BindConverter.FormatValue turns SearchTerm into the string the browser shows in the
            // box.
            builder.AddAttribute(14, "value", BindConverter.FormatValue(SearchTerm));
            builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchTerm = value, SearchTerm));
            // Tells the renderer that the onchange binder updates the value attribute, so a
            // re-render does not overwrite the text the browser currently holds with a stale
            // value.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n                ");

            builder.OpenElement(17, "ul");
            builder.AddAttribute(18, "class", "nav nav-tabs search-btn");
            builder.AddAttribute(19, "role", "tablist");

            builder.OpenElement(20, "li");
            builder.AddAttribute(21, "class", "nav-item");
            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "class", "btn btn-primary rounded");
            // The button triggers the same SetSearch(SearchField) call as pressing Enter in the
            // box.
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetSearch(SearchField)));
            builder.OpenElement(25, "span");
            builder.AddAttribute(26, "class", "d-none d-sm-block");
            builder.AddContent(27, (string)Local["SalesItemsListView_Search"]);
            builder.CloseElement();
            builder.AddMarkupContent(28, "\n                            <i class=\"bx bx-search d-block d-sm-none\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\n                    ");

            builder.OpenElement(30, "li");
            builder.AddAttribute(31, "class", "nav-item dropdown");
            builder.AddMarkupContent(32, "<a class=\"nav-link dropdown-toggle\" data-toggle=\"dropdown\" href=\"#\" role=\"button\" aria-haspopup=\"true\" aria-expanded=\"false\"><i class=\"bx bxs-filter-alt\"></i>\n                            <span class=\"d-none d-sm-block\"></span></a>\n                        ");
            // The filter and sort panel is a dropdown placed with fixed pixel offsets and a 350px
            // width.
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "dropdown-menu dropdown-menu-right");
            builder.AddAttribute(35, "x-placement", "bottom-end");
            builder.AddAttribute(36, "style", "position: absolute; will-change: transform; top: 0px; left: -195px; transform: translate3d(100px, 40px, 0px); width: 350px");

            builder.OpenElement(37, "div");
            // The multi-select is bound to SelectedFilters. Its field settings below show Name,
            // group by Category and store ID, so SelectedFilters holds ID strings such as
            // OnHand|equal|decimal|0, not the visible names.
            builder.OpenComponent<SfMultiSelect<string[], FilterMenu>>(38);
            builder.AddAttribute(39, "AllowFiltering", true);
            builder.AddAttribute(40, "Mode", VisualMode.Box);
            builder.AddAttribute(41, "Width", "100%");
            builder.AddAttribute(42, "Placeholder", (string)Local["SalesItemsListView_SelectFilters"]);
            builder.AddAttribute(43, "DataSource", (IEnumerable<FilterMenu>)FilterMenuList);
            builder.AddAttribute(44, "ShowSelectAll", false);
            builder.AddAttribute(45, "EnableChangeOnBlur", false);
            builder.AddAttribute(46, "ShowDropDownIcon", true);
            builder.AddAttribute(47, "EnableSelectionOrder", EnableSelectionOrders);
            builder.AddAttribute(48, "EnableGroupCheckBox", false);
            builder.AddAttribute(49, "Value", (object)SelectedFilters);
            // ValueChanged only updates SelectedFilters; the search is re-run by the separate
            // ValueChange event declared in the child content.
            builder.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<string[]>(this, value => SelectedFilters = value));
            builder.AddAttribute(51, "ValueExpression", (Expression<Func<string[]>>)(() => SelectedFilters));
            builder.AddAttribute(52, "ChildContent", new RenderFragment(filterBuilder =>
            {
                filterBuilder.OpenComponent<MultiSelectFieldSettings>(53);
                filterBuilder.AddAttribute(54, "Text", "Name");
                filterBuilder.AddAttribute(55, "GroupBy", "Category");
                filterBuilder.AddAttribute(56, "Value", "ID");
                filterBuilder.CloseComponent();
                filterBuilder.AddMarkupContent(57, "\n                                    ");
                filterBuilder.OpenComponent<MultiSelectEvents<string[], FilterMenu>>(58);
                // With EnableChangeOnBlur set to false above, each selection change re-runs
                // SetSearch with the current search text, so filters apply without pressing the
                // search button.
                filterBuilder.AddAttribute(59, "ValueChange", EventCallback.Factory.Create<MultiSelectChangeEventArgs<string[]>>(this, () => SetSearch(SearchTerm)));
                filterBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n                            ");

            builder.OpenElement(61, "div");
            // The sort list is bound to SelectedSort, which holds the chosen entry's ID such as
            // CreateDate|Ascending; its ValueChange re-runs SetSearch in the same way as the
            // filter multi-select.
            builder.OpenComponent<SfListBox<string, SortMenu>>(62);
            builder.AddAttribute(63, "AllowFiltering", true);
            builder.AddAttribute(64, "FilterBarPlaceholder", (string)Local["SalesItemsListView_Variety"]);
            builder.AddAttribute(65, "DataSource", (IEnumerable<SortMenu>)SortMenuList);
            builder.AddAttribute(66, "Value", SelectedSort);
            builder.AddAttribute(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedSort = value));
            builder.AddAttribute(68, "ValueExpression", (Expression<Func<string>>)(() => SelectedSort));
            builder.AddAttribute(69, "ChildContent", new RenderFragment(sortBuilder =>
            {
                sortBuilder.OpenComponent<ListBoxFieldSettings>(70);
                sortBuilder.AddAttribute(71, "Value", "ID");
                sortBuilder.AddAttribute(72, "Text", "Name");
                sortBuilder.CloseComponent();
                sortBuilder.AddMarkupContent(73, "\n                                    ");
                sortBuilder.OpenComponent<ListBoxEvents<string, SortMenu>>(74);
                sortBuilder.AddAttribute(75, "ValueChange", EventCallback.Factory.Create<ListBoxChangeEventArgs<string, SortMenu>>(this, () => SetSearch(SearchTerm)));
                sortBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(76, "\n\n        ");

            // This row of tab links is emitted but not shown: the ul has display:none, and the
            // later items carry hide-nav-item, which the style block at the end also hides.
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "row search-menu");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "col-12");
            builder.OpenElement(81, "ul");
            builder.AddAttribute(82, "class", "nav nav-pills py-1 mb-1");
            builder.AddAttribute(83, "style", "display:none");
            builder.AddAttribute(84, "role", "tablist");
            builder.OpenElement(85, "li");
            builder.AddAttribute(86, "class", "nav-item");
            builder.OpenElement(87, "a");
            builder.AddAttribute(88, "class", "nav-link active");
            builder.AddAttribute(89, "id", "all-tab");
            builder.AddAttribute(90, "data-toggle", "tab");
            builder.AddAttribute(91, "href", "#all");
            builder.AddAttribute(92, "role", "tab");
            builder.AddAttribute(93, "aria-selected", "true");
            builder.AddMarkupContent(94, "<i class=\"bx bx-search\"></i>\n                            ");
            builder.OpenElement(95, "span");
            builder.AddAttribute(96, "class", "d-none d-sm-block");
            builder.AddContent(97, (string)Local["SalesItemsListView_All"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n                    ");
            builder.AddMarkupContent(99, "<li class=\"nav-item hide-nav-item\"><a class=\"nav-link\" id=\"images-tab\" data-toggle=\"tab\" href=\"#images\" role=\"tab\" aria-selected=\"false\"><i class=\"bx bx-image\"></i>\n                            <span class=\"d-none d-sm-block\">Images</span></a></li>\n                    ");
            builder.AddMarkupContent(100, "<li class=\"nav-item hide-nav-item\"><a class=\"nav-link\" id=\"news-tab\" data-toggle=\"tab\" href=\"#news\" role=\"tab\" aria-selected=\"false\"><i class=\"bx bx-news\"></i>\n                            <span class=\"d-none d-sm-block\">News</span></a></li>\n                    ");
            builder.AddMarkupContent(101, "<li class=\"nav-item hide-nav-item\"><a class=\"nav-link\" id=\"video-tab\" data-toggle=\"tab\" href=\"#video\" role=\"tab\" aria-selected=\"false\"><i class=\"bx bx-video\"></i>\n                            <span class=\"d-none d-sm-block\">Videos</span></a></li>\n                    ");
            builder.AddMarkupContent(102, "<li class=\"nav-item hide-nav-item\"><a class=\"nav-link\" id=\"tool-tab\" data-toggle=\"tab\" href=\"#tool\" role=\"tab\" aria-selected=\"false\"><i class=\"bx bx-pen\"></i>\n                            <span class=\"d-sm-block d-none\">Tools</span></a></li>\n                    ");
            builder.AddMarkupContent(103, "<li class=\"nav-item dropdown hide-nav-item\"><a class=\"nav-link dropdown-toggle\" data-toggle=\"dropdown\" href=\"javascript:void(0);\" role=\"tab\" aria-haspopup=\"true\" aria-expanded=\"false\"><i class=\"bx bx-cog\"></i>\n                            <span class=\"d-sm-block d-none\">Settings </span></a>\n                        <div class=\"dropdown-menu dropdown-menu-right\"><a class=\"dropdown-item\" href=\"javascript:void(0);\" data-toggle=\"tab\" aria-expanded=\"true\">\n                                Privacy\n                            </a>\n                            <a class=\"dropdown-item\" href=\"javascript:void(0);\" data-toggle=\"tab\" aria-expanded=\"true\">\n                                Filter\n                            </a></div></li>\n                    ");
            builder.AddMarkupContent(104, "<li class=\"nav-item dropdown hide-nav-item\"><a class=\"nav-link dropdown-toggle\" data-toggle=\"dropdown\" href=\"javascript:void(0);\" role=\"button\" aria-haspopup=\"true\" aria-expanded=\"false\"><i class=\"bx bx-customize\"></i>\n                            <span class=\"d-none d-sm-block\">More</span></a>\n                        <div class=\"dropdown-menu dropdown-menu-right\"><a class=\"dropdown-item\" id=\"dropdown12-tab\" href=\"#dropdown12\" data-toggle=\"tab\" aria-expanded=\"true\"><span>Image Search</span></a>\n                            <a class=\"dropdown-item\" id=\"dropdown13-tab\" href=\"#dropdown13\" data-toggle=\"tab\" aria-expanded=\"true\"><span>Advance Search</span></a></div></li>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(105, "\n        ");
            builder.AddMarkupContent(106, "<div class=\"row\"><div class=\"col-2\"></div>\n            <div class=\"col-2\"></div></div>\n        ");

            // Badge strip for ActiveFilters; the min-height keeps 40px of space even when no
            // badges render, and nothing appears inside when ActiveFilters is null.
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "style", "min-height: 40px;");
            if (ActiveFilters != null)
            {
                // Each foreach iteration has its own Filter variable, so each badge's click lambda
                // passes its own text to DeleteFilter; the same sequence numbers serve every
                // badge.
                foreach (string Filter in ActiveFilters)
                {
                    builder.OpenElement(109, "span");
                    builder.AddAttribute(110, "class", "badge badge-light-primary mb-sm-0 mb-25 mr-50 mt-50");
                    builder.AddAttribute(111, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteFilter(Filter)));
                    builder.AddContent(112, Filter);
                    builder.AddMarkupContent(113, "\n                        <i class=\"bx bx-x\"></i>");
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(114, "\n\n    ");

            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "todo-task-list list-group ps ps--active-y");
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "todo-task-list-wrapper list-unstyled");
            builder.AddAttribute(119, "id", "todo-task-list-drag");

            // The grid over SalesItemModel takes its rows from the SfDataManager below and its
            // extra query from the inherited GridQuery.
            builder.OpenComponent<SfGrid<SalesItemModel>>(120);
            builder.AddAttribute(121, "ID", "SalesItemsListViewGrid");
            // Persistence stores grid state such as paging and sorting in the browser under this
            // grid ID, so changing the ID starts from the default state.
            builder.AddAttribute(122, "EnablePersistence", true);
            builder.AddAttribute(123, "AllowSelection", false);
            builder.AddAttribute(124, "AllowResizing", true);
            builder.AddAttribute(125, "AllowPaging", true);
            builder.AddAttribute(126, "AllowFiltering", true);
            builder.AddAttribute(127, "AllowExcelExport", true);
            builder.AddAttribute(128, "AllowSorting", true);
            builder.AddAttribute(129, "Width", "100%");
            builder.AddAttribute(130, "Query", (object)GridQuery);
            builder.AddAttribute(131, "ChildContent", new RenderFragment(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridPageSettings>(132);
                // The offered page sizes and the starting page size come from inherited defaults.
                gridBuilder.AddAttribute(133, "PageSizes", (object)DefaultPageSizes);
                gridBuilder.AddAttribute(134, "PageSize", (object)DefaultPageSize);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(135, "\n                ");

                gridBuilder.OpenComponent<GridEvents<SalesItemModel>>(136);
                // Completed and failed grid actions are routed to the inherited OnGridSuccess and
                // ActionFailure handlers.
                gridBuilder.AddAttribute(137, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SalesItemModel>>(this, new Action<ActionEventArgs<SalesItemModel>>(OnGridSuccess<SalesItemModel>)));
                gridBuilder.AddAttribute(138, "OnActionFailure", EventCallback.Factory.Create<FailureEventArgs>(this, new Action<FailureEventArgs>(ActionFailure)));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(139, "\n\n                ");

                // ODataV4Adaptor turns the grid's paging, sorting, filtering and Query into OData
                // V4 requests to ApiUrl, sending HeaderData with each request.
                gridBuilder.OpenComponent<SfDataManager>(140);
                gridBuilder.AddAttribute(141, "Headers", (object)HeaderData);
                gridBuilder.AddAttribute(142, "Url", ApiUrl);
                gridBuilder.AddAttribute(143, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(144, "\n\n                ");

                gridBuilder.OpenComponent<GridTemplates>(145);
                // RowTemplate replaces the default row cells with one card per item; the object
                // passed in is that row's data item.
                gridBuilder.AddAttribute(146, "RowTemplate", new RenderFragment<object>(product => rowBuilder =>
                {
                    // The as cast gives null for any other type, and the next line would then
                    // throw.
                    SalesItemModel salesitem = product as SalesItemModel;
                    // The name is URL-encoded before it goes into the path. HttpUtility.UrlEncode
                    // turns spaces into plus signs, so an item named Red Chair links to
                    // /SalesItemDetails/Red+Chair/ followed by its Uid. Both the title link and
                    // the Edit menu entry use this URL.
                    string detailsUrl = string.Format("/SalesItemDetails/{0}/{1}", HttpUtility.UrlEncode(salesitem.Name), salesitem.Uid);

                    rowBuilder.OpenElement(147, "div");
                    rowBuilder.AddAttribute(148, "class", "card mb-1");
                    rowBuilder.AddAttribute(149, "style", "box-shadow: none");

                    rowBuilder.OpenElement(150, "div");
                    rowBuilder.AddAttribute(151, "class", "card-header d-block");
                    rowBuilder.OpenElement(152, "h4");
                    rowBuilder.AddAttribute(153, "class", "card-title cursor-pointer");
                    rowBuilder.OpenComponent<NavLink>(154);
                    rowBuilder.AddAttribute(155, "href", detailsUrl);
                    rowBuilder.AddAttribute(156, "ChildContent", new RenderFragment(linkBuilder =>
                    {
                        linkBuilder.OpenElement(157, "span");
                        linkBuilder.AddContent(158, salesitem.Name);
                        linkBuilder.CloseElement();
                    }));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(159, "\n                                    ");
                    rowBuilder.OpenElement(160, "small");
                    // The item's Identifier is shown in small text under the title link.
                    rowBuilder.AddContent(161, salesitem.Identifier);
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(162, "\n                                ");

                    rowBuilder.OpenElement(163, "div");
                    rowBuilder.AddAttribute(164, "class", "card-content");
                    rowBuilder.OpenElement(165, "div");
                    rowBuilder.AddAttribute(166, "class", "card-body");
                    // The description paragraph is left out entirely when Description is null or
                    // empty.
                    if (!string.IsNullOrEmpty(salesitem.Description))
                    {
                        rowBuilder.OpenElement(167, "p");
                        rowBuilder.AddAttribute(168, "class", "card-text");
                        // The description is rich text HTML: the sanitizer keeps its formatting
                        // and drops scripts and event attributes.
                        rowBuilder.AddContent(169, new MarkupString(new Ganss.Xss.HtmlSanitizer().Sanitize(salesitem.Description)));
                        rowBuilder.CloseElement();
                    }
                    rowBuilder.OpenElement(170, "div");
                    rowBuilder.AddAttribute(171, "class", "widget-earnings-swiper swiper-container");
                    // The author slide is added only when AuthorName is set and no attribute
                    // already shows the same value, so the text is not listed twice. For example,
                    // with AuthorName X and an attribute whose value is X, only the attribute
                    // slide appears. Attributes must not be null, because Any is called on it
                    // here.
                    if (!string.IsNullOrEmpty(salesitem.AuthorName) && !salesitem.Attributes.Any(ex => ex.AttributeValue == salesitem.AuthorName))
                    {
                        rowBuilder.OpenElement(172, "div");
                        rowBuilder.AddAttribute(173, "class", "swiper-slide rounded swiper-shadow py-50 px-2 d-flex align-items-center");
                        rowBuilder.AddMarkupContent(174, "<i class=\"bx bx-devices mr-50 font-large-1\"></i>\n                                                ");
                        rowBuilder.OpenElement(175, "div");
                        rowBuilder.AddAttribute(176, "class", "swiper-text");
                        rowBuilder.OpenElement(177, "div");
                        rowBuilder.AddAttribute(178, "class", "swiper-heading");
                        rowBuilder.AddContent(179, (string)Local["SalesItemsListView_Producer"]);
                        rowBuilder.CloseElement();
                        rowBuilder.AddMarkupContent(180, "\n                                                    ");
                        rowBuilder.OpenElement(181, "small");
                        rowBuilder.AddAttribute(182, "class", "d-block");
                        rowBuilder.AddContent(183, salesitem.AuthorName);
                        rowBuilder.CloseElement();
                        rowBuilder.CloseElement();
                        rowBuilder.CloseElement();
                    }
                    // One slide per attribute, in list order, headed by the attribute name with
                    // the value underneath.
                    foreach (SalesItemAttributeValueModel attribute in salesitem.Attributes)
                    {
                        rowBuilder.OpenElement(184, "div");
                        rowBuilder.AddAttribute(185, "class", "swiper-slide rounded swiper-shadow py-50 px-2 d-flex align-items-center");
                        rowBuilder.AddMarkupContent(186, "<i class=\"bx bx-devices mr-50 font-large-1\"></i>\n                                                ");
                        rowBuilder.OpenElement(187, "div");
                        rowBuilder.AddAttribute(188, "class", "swiper-text");
                        rowBuilder.OpenElement(189, "div");
                        rowBuilder.AddAttribute(190, "class", "swiper-heading");
                        rowBuilder.AddContent(191, attribute.AttributeName);
                        rowBuilder.CloseElement();
                        rowBuilder.AddMarkupContent(192, "\n                                                    ");
                        rowBuilder.OpenElement(193, "small");
                        rowBuilder.AddAttribute(194, "class", "d-block");
                        rowBuilder.AddContent(195, attribute.AttributeValue);
                        rowBuilder.CloseElement();
                        rowBuilder.CloseElement();
                        rowBuilder.CloseElement();
                    }
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(196, "\n                                ");

                    rowBuilder.OpenElement(197, "div");
                    rowBuilder.AddAttribute(198, "class", "card-footer border-top d-flex justify-content-between");
                    rowBuilder.OpenElement(199, "small");
                    rowBuilder.AddAttribute(200, "class", "text-truncate");
                    // Status badge: green for active items, red for inactive ones.
                    if (salesitem.IsActive)
                    {
                        rowBuilder.OpenElement(201, "span");
                        rowBuilder.AddAttribute(202, "class", "badge badge-light-success mb-sm-0 mb-25 mr-50");
                        rowBuilder.AddContent(203, (string)Local["SalesItemsListView_Active"]);
                        rowBuilder.CloseElement();
                    }
                    else
                    {
                        rowBuilder.OpenElement(204, "span");
                        rowBuilder.AddAttribute(205, "class", "badge badge-light-danger mb-sm-0 mb-25 mr-50");
                        rowBuilder.AddContent(206, (string)Local["SalesItemsListView_Inactive"]);
                        rowBuilder.CloseElement();
                    }
                    // The stock badge is green only for a positive OnHand; zero or any negative
                    // amount shows the warning badge.
                    if (salesitem.OnHand > 0)
                    {
                        rowBuilder.OpenElement(207, "span");
                        rowBuilder.AddAttribute(208, "class", "badge badge-light-success mb-sm-0 mb-25 mr-50");
                        rowBuilder.AddContent(209, (string)Local["SalesItemsListView_Stock"]);
                        rowBuilder.CloseElement();
                    }
                    else
                    {
                        rowBuilder.OpenElement(210, "span");
                        rowBuilder.AddAttribute(211, "class", "badge badge-light-warning mb-sm-0 mb-25 mr-50");
                        rowBuilder.AddContent(212, (string)Local["SalesItemsListView_OutOfStock"]);
                        rowBuilder.CloseElement();
                    }
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(213, "\n\n                                    ");

                    rowBuilder.OpenElement(214, "div");
                    rowBuilder.AddAttribute(215, "class", "dropdown");
                    rowBuilder.AddMarkupContent(216, "<div type=\"button\" id=\"dropdownMenuButton4\" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"><i class=\"bx bx-dots-vertical-rounded font-medium-2 cursor-pointer\"></i></div>\n                                        ");
                    rowBuilder.OpenElement(217, "div");
                    rowBuilder.AddAttribute(218, "class", "dropdown-menu");
                    rowBuilder.AddAttribute(219, "aria-labelledby", "dropdownMenuButton4");
                    rowBuilder.AddAttribute(220, "x-placement", "top-start");
                    rowBuilder.AddAttribute(221, "style", "position: absolute; transform: translate3d(0px, 39px, 0px); top: 0px; left: 0px; will-change: transform;");

                    // Edit opens the details page through the same URL as the title link.
                    rowBuilder.OpenElement(222, "div");
                    rowBuilder.AddAttribute(223, "class", "dropdown-item");
                    rowBuilder.OpenComponent<NavLink>(224);
                    rowBuilder.AddAttribute(225, "href", detailsUrl);
                    rowBuilder.AddAttribute(226, "ChildContent", new RenderFragment(linkBuilder =>
                    {
                        linkBuilder.AddMarkupContent(227, "<i class=\"bx bxs-pencil mr-1\"></i> ");
                        linkBuilder.AddContent(228, (string)Local["SalesItemsListView_Edit"]);
                    }));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();

                    // Only the opposite of the current state is offered. The lambda captures this
                    // row's salesitem, and after the PATCH the grid refresh re-renders the card
                    // with the other action.
                    if (salesitem.IsActive)
                    {
                        rowBuilder.OpenElement(229, "div");
                        rowBuilder.AddAttribute(230, "class", "dropdown-item");
                        rowBuilder.AddAttribute(231, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeactivateSalesItem(salesitem)));
                        rowBuilder.AddMarkupContent(232, "<i class=\"bx bxs-x-square mr-1\"></i> ");
                        rowBuilder.AddContent(233, (string)Local["SalesItemsListView_Deactivate"]);
                        rowBuilder.CloseElement();
                    }
                    else
                    {
                        rowBuilder.OpenElement(234, "div");
                        rowBuilder.AddAttribute(235, "class", "dropdown-item");
                        rowBuilder.AddAttribute(236, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ActivateSalesItem(salesitem)));
                        rowBuilder.AddMarkupContent(237, "<i class=\"bx bxs-checkbox-checked mr-1\"></i> ");
                        rowBuilder.AddContent(238, (string)Local["SalesItemsListView_Activate"]);
                        rowBuilder.CloseElement();
                    }
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                }));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(239, "\n                ");

                // The single Name column defines the field the grid sorts, filters and exports by;
                // its header is hidden by the e-headercontent rule in the style block, since the
                // row template draws its own card.
                gridBuilder.OpenComponent<GridColumns>(240);
                gridBuilder.AddAttribute(241, "ChildContent", new RenderFragment(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(242);
                    columnsBuilder.AddAttribute(243, "Field", "Name");
                    columnsBuilder.AddAttribute(244, "HeaderText", (string)Local["SalesItemList_ProductName"]);
                    columnsBuilder.AddAttribute(245, "Width", "50");
                    columnsBuilder.AddAttribute(246, "Type", ColumnType.String);
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered SfGrid in Grid after render; ActivateSalesItem and
            // DeactivateSalesItem call Refresh on it.
            builder.AddComponentReferenceCapture(247, value => Grid = (SfGrid<SalesItemModel>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(248, "\n\n");
            // Page-level styles emitted as markup. They hide the grid header, the grid border and
            // hide-nav-item entries, and they give dropdown items a pointer cursor, because the
            // activate and deactivate entries are clickable divs rather than links.
            builder.AddMarkupContent(249, "<style>\n    .e-grid .e-table {\n        background-color: #f2f4f4;\n    }\n\n    .e-headercontent {\n        display: none !important;\n    }\n\n    /* search page css */\n    /*-----------------*/\n    .search-bar-wrapper .nav.nav-tabs {\n        border-bottom-color: transparent;\n    }\n\n        .search-bar-wrapper .nav.nav-tabs .dropdown-menu {\n            margin: .53rem;\n        }\n\n        .search-bar-wrapper .nav.nav-tabs .nav-item .nav-link {\n            display: flex;\n            align-items: center;\n        }\n\n            .search-bar-wrapper .nav.nav-tabs .nav-item .nav-link i {\n                font-size: 1.4rem;\n            }\n\n    .search-bar-wrapper .search-bar .search-input .search-btn {\n        /* search-bar button */\n        position: absolute;\n        top: 5px;\n        right: 5px;\n    }\n\n        .search-bar-wrapper .search-bar .search-input .search-btn i {\n            /* search-bar icon */\n            top: 0;\n            font-size: 1.6rem;\n        }\n\n    .search-bar-wrapper .search-results .swiper-container .swiper-slide {\n        /* Swiper slide for video section */\n        background-color: #FFFFFF;\n        height: auto;\n        max-width: 18.66rem;\n        padding: .7rem;\n        cursor: pointer;\n        display: flex;\n        flex-direction: column;\n        justify-content: space-between;\n    }\n\n        .search-bar-wrapper .search-results .swiper-container .swiper-slide .slide-content .card-img-overlay i {\n            color: rgba(255, 255, 255, 0.7);\n        }\n\n    .search-bar-wrapper .search-results .swiper-button-next:after,\n    .search-bar-wrapper .search-results .swiper-button-prev:after {\n        border-radius: 50%;\n        background-color: #5A8DEE;\n        box-shadow: 0 2px 4px 0 rgba(0, 0, 0, 0.5) !important;\n    }\n\n    .search-bar-wrapper .search-results .swiper-button-next.swiper-button-disabled,\n    .search-bar-wrapper .search-results .swiper-button-prev.swiper-button-disabled {\n        display: none;\n    }\n\n    .e-grid {\n        border: 0 !important;\n    }\n\n    .hide-nav-item {\n        display: none;\n    }\n\n    .dropdown-item:hover {\n        cursor: pointer;\n    }\n\n</style>");
        }
    }

}
