/*
 * Lists sales items in a grid for authorized users, links each item to its details page, and
 * filters the grid by active state and measure unit. Initialization runs the base grid setup
 * first, then sets the details route and the measure-unit API address. Changing either filter
 * selection re-runs ApplyFilters, which sets the chosen filters and clears unselected ones in one
 * batch.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using System.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.DropDowns;
using B2BAdmin50.Localization;

namespace B2BAdmin50.Components.SalesItems;
[Authorize]
public partial class SalesItemsGrid : BaseGridComponent<SalesItemModel>
{
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Admin> Local { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; }  = null!;

    private string SalesItemDetailsUrl { get; set; } = "";

    public string ApiMeasuresUrl { get; set; } = null!;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        SalesItemDetailsUrl = "salesitemdetails";
        // BasePath is joined as-is, so it needs a trailing slash for the address to be valid.
        ApiMeasuresUrl = this.Configuration["BasePath"] + "api/measureunit";
    }

    /// <summary>
    /// Go to the salesitem details
    /// </summary>
    protected void GoToLink(string name, Guid uid)
    {
        var encodedName = HttpUtility.UrlEncode(name);
        // The name is URL-encoded so spaces or slashes stay inside one path segment; name "A B"
        // gives "salesitemdetails/A+B/" followed by the uid.
        var link = this.SalesItemDetailsUrl + "/" + encodedName + "/" + uid.ToString();
        this.NavigationManager.NavigateTo(link);
    }

    private Guid? selectedMeasureUnitId;
    private Guid? SelectedMeasureUnitId
    {
        get => this.selectedMeasureUnitId;
        set
        {
            this.selectedMeasureUnitId = value;
            // The filter task is discarded, so the setter returns at once and filtering completes
            // unawaited.
            _ = this.ApplyFilters();
        }
    }

    private string selectedProductName = "";
    private string SelectedProductName
    {
        get => this.selectedProductName;
        // Unlike the other selections, this setter only stores the value and never refilters.
        set => this.selectedProductName = value;
    }

    private int itemActiveFilterValue = 0;
    private int ItemActiveFilterValue
    {
        get => this.itemActiveFilterValue;
        set
        {
            this.itemActiveFilterValue = value;
            _ = this.ApplyFilters();
        }
    }

    private async Task ApplyFilters()
    {
        var fieldsToClear = new List<string>();

        // 0 means all items, 1 active only and 2 inactive only; any other value leaves the
        // IsActive filter as it was.
        switch (this.itemActiveFilterValue)
        {
            case 1:
                await Grid.FilterByColumnAsync("IsActive", "equal", true);
                break;
            case 2:
                await Grid.FilterByColumnAsync("IsActive", "equal", false);
                break;
            case 0:
                fieldsToClear.Add("IsActive");
                break;
        }

        // Guid.Empty counts as no selection, so its filter is cleared just like null.
        if (this.selectedMeasureUnitId.HasValue && this.selectedMeasureUnitId.Value != Guid.Empty)
        {
            await this.Grid.FilterByColumnAsync("MeasureUnitUid", "equal", this.selectedMeasureUnitId.Value);
        }
        else
        {
            fieldsToClear.Add("MeasureUnitUid");
        }

        if (fieldsToClear.Count > 0)
        {
            await this.Grid.ClearFilteringAsync(fieldsToClear);
        }
    }
}
