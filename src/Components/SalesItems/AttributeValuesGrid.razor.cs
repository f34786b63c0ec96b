/*
 * Grid of sales item attribute values that, whenever parameters are set, records the current sales
 * item id under a header key and takes its API URL from the ApiGetUrl parameter.
 */
using B2BAdmin.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Text.Json;

namespace B2BAdmin50.Components.SalesItems;

[Authorize]
public partial class AttributeValuesGrid : BaseGridComponent<SalesItemAttributeValueModel>
{
    [Parameter] public Guid SalesItemId { get; set; }
    [Parameter] public string ApiAttributeDefinitionsUrl { get; set; }
    [Parameter] public string ApiGetUrl { get; set; }

    [Inject] IStringLocalizer<B2BAdmin50.Localization.Admin>? Local { get; set; }
    [Inject] IConfiguration? Configuration { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // Overwritten on every parameter update, so a new SalesItemId replaces the previous entry.
        HeaderData["SalesItemId"] = SalesItemId.ToString();
        // Set after the base call, so the base method still sees the previous ApiUrl.
        ApiUrl = ApiGetUrl;
    }

    private string attrName { get; set; }
}
