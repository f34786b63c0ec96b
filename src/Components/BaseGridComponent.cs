/*
 * Serves as a generic base for Syncfusion data-grid pages, holding injected services, paging
 * defaults and a shared Query that the search, filter and sort controls rebuild. SetSearch is the
 * entry point: it starts a fresh Query, adds a contains-search on one field, lets CheckMultiSelect
 * add the selected filter predicates, records their display names in ActiveFilters and applies one
 * sort. RemoveFilter drops one filter and reruns SetSearch. Grid event handlers hold deletes
 * behind a dialog, turn failures into localized ErrorMessage text, post success messages and track
 * edit mode, while OnAfterRender switches an OData adaptor to PUT updates.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Spinner;
using System.Net.Http.Json;
using System.Security.Claims;
using static System.Net.WebRequestMethods;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;

using HttpMethod = System.Net.Http.HttpMethod;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Data;
using B2BAdmin.ViewModels.Core;
using B2BAdmin50.Models;
using Syncfusion.Blazor;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using ClickEventArgs = Syncfusion.Blazor.Navigations.ClickEventArgs;
using Action = Syncfusion.Blazor.Grids.Action;
using System.Net;
using Syncfusion.Blazor.DropDowns;
using System.Security.Principal;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class BaseGridComponent<TItem> : BaseComponent
    {
        [Inject] IJSRuntime Js { get; set; }
        [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        /// <summary>
        /// Grid reference bound by derived markup; it stays null until the grid has rendered.
        /// </summary>
        protected SfGrid<TItem> Grid;

        public int DefaultPageSize { get; set; } = 15;
        public int[] DefaultPageSizes { get; set; } = new int[] { 15, 25, 50 };
        public Syncfusion.Blazor.Grids.FilterType DefaultFilterMenu { get; set; } = Syncfusion.Blazor.Grids.FilterType.Menu;

        private string _ApiUrl = default!;
        [Parameter]
        public string ApiUrl
        {
            get { return _ApiUrl; }
            set
            {
                _ApiUrl = value;
                // Reloads the grid whenever a new URL is assigned; the null-conditional skips this
                // while the grid has not rendered yet, as when the parameter is first set.
                Grid?.Refresh();
            }
        }
        /// <summary>
        /// Set by ActionBegin when an edit starts and cleared again on save.
        /// </summary>
        protected bool IsEditMode = false;
        private SfDialog Dialog;

        public string SearchTerm { get; set; }
        /// <summary>
        /// Each entry has the form "field|operator|type|value", split apart in CheckMultiSelect,
        /// and doubles as the ID of a FilterMenu entry.
        /// </summary>
        public string[] SelectedFilters { get; set; }
        /// <summary>
        /// Has the form "field|direction", split apart in SetSearch.
        /// </summary>
        public string SelectedSort { get; set; }

        public List<FilterMenu> FilterMenuList { get; set; } = new List<FilterMenu>();
        public List<SortMenu> SortMenuList { get; set; } = new List<SortMenu>();

        public bool EnableSelectionOrders { get; set; } = false;

        /// <summary>
        /// SetSearch replaces this instance rather than changing it, so markup should read the
        /// property after each call.
        /// </summary>
        public Query GridQuery { get; set; } = new Query();

        public List<string> ActiveFilters { get; set; }

        private bool DeleteConfirm { get; set; } = false;

        public object DialogParams = new { @params = new { header = "Custom Dialog header" } };

        public void SetSearch(string field)
        {
            // Starting from an empty Query discards every earlier search, filter and sort, so each
            // call rebuilds the whole state from the current inputs.
            GridQuery = new Query();
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // The last argument makes the match ignore case, so SearchTerm "abc" on field
                // "Name" matches a row whose Name is "xABCy".
                GridQuery = GridQuery.Where(field, @"contains", SearchTerm, true);
            }
            if (SelectedFilters != null && SelectedFilters.Any())
            {
                CheckMultiSelect();
                ActiveFilters = new List<string>();
                foreach (var item in SelectedFilters)
                {
                    // Maps each selected ID back to its menu label for display, so selected IDs
                    // are expected to come from FilterMenuList.
                    ActiveFilters.Add(FilterMenuList.Where(ex => ex.ID == item).FirstOrDefault().Name);
                }
            }
            else
            {
                // Null rather than an empty list marks that no filter is active.
                ActiveFilters = null;
            }

            if (!string.IsNullOrEmpty(SelectedSort))
            {
                // For "OrderDate|Descending" this sorts by OrderDate in descending order; the
                // value needs at least one '|' to yield two parts.
                var sortparams = SelectedSort.Split('|');
                var field2 = sortparams[0];
                var sortDirection = sortparams[1];
                GridQuery = GridQuery.Sort(field2, sortDirection);
            }


        }

        /// <summary>
        /// Turns each selected filter string into a WhereFilter and adds them all to GridQuery in
        /// one Where call, so GridQuery must already hold the fresh query that SetSearch creates.
        /// </summary>
        public void CheckMultiSelect()
        {
            List<WhereFilter> predicates = new List<WhereFilter>();
            if (SelectedFilters != null && SelectedFilters.Any())
            {
                foreach (var item in SelectedFilters)
                {
                    var itemparam = item.Split('|');
                    var field = itemparam[0];
                    var filterDirection = itemparam[1];
                    var value = itemparam[2];
                    object vToSearch = null;

                    // For "IsActive|equal|boolean|true" this gives Field IsActive, Operator equal
                    // and value true; any fourth part other than "true" gives false.
                    if (value == "boolean")
                    {
                        vToSearch = (itemparam[3] == "true" ? true : false);
                    }
                    if (value == "decimal")
                    {
                        // Parses with the current culture and throws on text that is not a number;
                        // "Price|greaterthan|decimal|10.5" yields 10.5 under a culture using '.'
                        // as the decimal point.
                        vToSearch = decimal.Parse(itemparam[3]);
                    }

                    // Type names other than boolean and decimal leave the value null.
                    predicates.Add(new WhereFilter { Field = field, Operator = filterDirection, value = vToSearch });
                }
                GridQuery = GridQuery.Where(predicates);
            }
        }

        /// <summary>
        /// Looks up the menu entry whose Name equals the ID argument (the label shown from
        /// ActiveFilters), removes that entry's ID from SelectedFilters and rebuilds the query
        /// through SetSearch.
        /// </summary>
        public void RemoveFilter(string ID, string field)
        {
            var filteritem = FilterMenuList.Where(ex => ex.Name == ID).FirstOrDefault();
            var index = Array.IndexOf(SelectedFilters, filteritem.ID);
            // Copied into a list because an array cannot shrink in place.
            List<string> output = new List<string>(SelectedFilters);
            output.RemoveAt(index);
            SelectedFilters = output.ToArray();
            SetSearch(field);
        }


        public async Task ToolbarClick(ClickEventArgs args)
        {
            // Syncfusion names the built-in Excel export toolbar item with the grid ID followed by
            // "_excelexport".
            if (args.Item.Id == Grid.ID + "_excelexport")
            {
                await Grid.ExportToExcelAsync();
            }
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            // Same export, but matched against a fixed item id, so it only fits a grid whose ID is
            // "Grid".
            if (args.Item.Id == "Grid_excelexport")
            {
                await Grid.ExportToExcelAsync();
            }
        }

        public void OnActionBegin<T>(ActionEventArgs<T> Args)
        {
            // While DeleteConfirm is false, each delete request is cancelled and the confirmation
            // dialog opens instead.
            if (Args.RequestType.ToString() == "Delete" && !DeleteConfirm)
            {
                Args.Cancel = true;
                this.Dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Data manager reference that OnAfterRender checks for an OData adaptor.
        /// </summary>
        public SfDataManager dm { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Built here rather than in the field initializer because the localizer is only
            // available on the instance once injection has run.
            boolFilterValues = new List<BoolFilterValue>() {
                            new BoolFilterValue() {Text = Local["DROPDOWN_YES"],Value= true },
                            new BoolFilterValue() {Text = Local["DROPDOWN_NO"],Value= false },
                        };
        }

        protected List<BoolFilterValue> boolFilterValues = new List<BoolFilterValue>();
        public class BoolFilterValue
        {
            public string Text { get; set; }
            public bool Value { get; set; } = false;
        }

        public class FilterMenu
        {
            public string Name { get; set; }
            public string Category { get; set; }
            public string ID { get; set; }
        }

        public class SortMenu
        {
            public string Name { get; set; }
            public string Direction { get; set; }
            public string ID { get; set; }
        }

        public void boolchange(ChangeEventArgs<bool, BoolFilterValue> args)
        {
            // Filters the grid column named "Value" for equality with the chosen Yes or No value.
            Grid.FilterByColumnAsync(field: @"Value", @"equal", args.Value, null, null, null, null, null, null);
        }

        public void ActionFailure(FailureEventArgs args)
        {
            ErrorMessage = $"Error " + args.Error.Message;
            // Requests a rerender so the new error text appears.
            this.StateHasChanged();
        }
        protected void OnGridFail<T>(FailureEventArgs args)
        {

            // Failures without an inner exception leave the messages as they were and the edit
            // form open.
            if (args != null && args.Error != null && args.Error.InnerException != null)
            {
                ApiError apiError = null;
                try
                {
                    // The inner exception message is read as a JSON ApiError; text that is not
                    // such JSON, or that deserializes to null, ends in the catch with the generic
                    // ServerError text.
                    apiError = JsonSerializer.Deserialize<ApiError>(args.Error.InnerException.Message);
                    switch (apiError.errorType)
                    {
                        case ApiErrorType.ServerException:
                            ErrorMessage = Local["ErrorOccurred"];
                            InfoMessage = "";
                            break;
                        case ApiErrorType.ClientException:
                            // Client errors carry their message as a localization key.
                            ErrorMessage = Local[apiError.message];
                            InfoMessage = "";
                            break;
                        default:
                            ErrorMessage = Local["ServerError"];
                            InfoMessage = "";
                            break;
                    }

                }
                catch (Exception)
                {
                    ErrorMessage = Local["ServerError"];
                }
                // Closes the edit form after any failure handled here so the row leaves edit mode.
                Grid.CloseEditAsync();
            }
        }

        protected void OnGridSuccess<T>(ActionEventArgs<T> args)
        {
            if (args.Action == "Edit" || args.Action == "Add")
            {
                InfoMessage = Local["MSG_INFO_DATA_SAVED"];
                ErrorMessage = "";
            }

            if (args.Action == "Delete")
            {
                InfoMessage = Local["MSG_INFO_DATA_DELETED"];
                ErrorMessage = "";
            }
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            if (dm != null)
            {
                // Runs after every render, so the setting is applied once dm is assigned; adaptors
                // other than OData are left as they are.
                ODataAdaptor adaptor = (this.dm.DataAdaptor) as ODataAdaptor;
                if (adaptor != null)
                {
                    var options = adaptor.Options;
                    // Makes the OData adaptor send updates with PUT, and the changed options are
                    // written back to the adaptor.
                    options.UpdateType = HttpMethod.Put;
                    adaptor.Options = options;
                }
            }
        }

        protected void ActionBegin(ActionEventArgs<TItem> args)
        {
            // Keeps IsEditMode in step with the grid: true from the start of an edit until it is
            // saved.
            if (args.RequestType == Action.BeginEdit)
            {
                IsEditMode = true;
            }
            else if (args.RequestType == Action.Save)
            {
                IsEditMode = false;
            }
        }
    }

}
