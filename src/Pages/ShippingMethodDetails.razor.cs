/*
 * Shows one shipping method's details as a Syncfusion tab control whose tabs hold a price grid, a
 * per-warehouse grid and a per-client grid. Each grid is keyed by the method's Guid taken from the
 * route. On initialization the breadcrumb trail is set from the route values before the base grid
 * component initializes. The render tree is built by hand: an AuthorizeView adds an empty tab only
 * for users meeting the "Orders" policy, and a raw style block is appended after the tabs.
 */
using B2BAdmin50.Components.ConfigSettings;
using B2BAdmin50.Localization;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Navigations;

namespace B2BAdmin50.Pages;

/// <summary>
/// The :guid constraint means a URL only matches when the last segment parses as a Guid; both
/// segments bind to the parameters of the same name.
/// </summary>
[Authorize]
[Route("/Settings/ShippingMethodDetails/{shippingMethodName}/{shippingMethodUid:guid}")]
public class ShippingMethodDetails : B2BAdmin50.Components.BaseGridComponent<ShippingMethod>
{
    /// <summary>
    /// Emitted unencoded as raw markup at the very end of the render tree, after the tab control
    /// closes.
    /// </summary>
    private const string Styles = "<style>\n    gulstyle {\n        margin: 0px;\n        padding-left: 20px;\n        display: inline-block;\n    }\n\n    .list {\n        float: left;\n        line-height: 20px;\n        margin: 10px;\n        min-width: 200px;\n    }\n</style>";

    /// <summary>
    /// Route value handed to every grid below, so all three tabs show data for this one shipping
    /// method.
    /// </summary>
    [Parameter] public Guid shippingMethodUid { get; set; }
    /// <summary>
    /// Route value used only as the breadcrumb label and inside the breadcrumb link.
    /// </summary>
    [Parameter] public string shippingMethodName { get; set; }
    private string data { get; set; }
    private bool isVisible { get; set; }
    private bool DeleteConfirm { get; set; }
    protected override async Task OnInitializedAsync()
    {
        // The second entry rebuilds this page's own URL from the route values, e.g. name "Express"
        // and its Guid give "/Settings/ShippingMethodDetails/Express/{that Guid}", so the last
        // crumb links back here.
        BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>
        {
            new BreadcrumbPages {Name = Local["Breadcrumb_ShippingMethods"], Uri = $"/Settings/ShippingMethod"},
            new BreadcrumbPages {Name = shippingMethodName, Uri = $"/Settings/ShippingMethodDetails/{shippingMethodName}/{shippingMethodUid.ToString()}"}
        });
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Each sequence number is a fixed constant per call site so the renderer can match frames
    /// between renders; the lambdas nest in the same order as the opened components.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfTab>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(tab =>
        {
            tab.OpenComponent<TabItems>(2);
            tab.AddAttribute(3, "ChildContent", (RenderFragment)(items =>
            {
                // Only when the user satisfies the "Orders" policy is a TabItem with empty header
                // and content added ahead of the other tabs; otherwise this slot renders nothing.
                items.OpenComponent<AuthorizeView>(4);
                items.AddAttribute(5, "Policy", "Orders");
                // The template receives the authentication state as context but builds its content
                // without reading it.
                items.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                {
                    authorized.OpenComponent<TabItem>(7);
                    authorized.AddAttribute(8, "ChildContent", (RenderFragment)(_ => { }));
                    authorized.AddAttribute(9, "ContentTemplate", (RenderFragment)(_ => { }));
                    authorized.CloseComponent();
                }));
                items.CloseComponent();
                // Whitespace markup between tab items, mirroring markup layout; it does not affect
                // the tabs.
                items.AddMarkupContent(10, "\n        ");

                items.OpenComponent<TabItem>(11);
                items.AddAttribute(12, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<TabHeader>(13);
                    header.AddAttribute(14, "Text", Local["ShippingMethodsDetails_ShippingPrice"].Value);
                    header.CloseComponent();
                }));
                items.AddAttribute(15, "ContentTemplate", (RenderFragment)(content =>
                {
                    // The price grid receives the Guid twice, once as a Guid and once as its
                    // string form for the API parameter.
                    content.OpenComponent<ShippingMethodPriceGrid>(16);
                    content.AddAttribute(17, "ShippingMethodPriceUid", shippingMethodUid);
                    content.AddAttribute(18, "ApiShippingMethodPrice", shippingMethodUid.ToString());
                    content.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(19, "\n        ");

                items.OpenComponent<TabItem>(20);
                items.AddAttribute(21, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<TabHeader>(22);
                    header.AddAttribute(23, "Text", Local["ShippingMethodsDetails_ShippingPriceLocation"].Value);
                    header.CloseComponent();
                }));
                items.AddAttribute(24, "ContentTemplate", (RenderFragment)(content =>
                {
                    // Three nested divs form a card; the paragraph and then the warehouse grid
                    // both sit inside the innermost card-body div.
                    content.OpenElement(25, "div");
                    content.AddAttribute(26, "class", "card mt-1");
                    content.OpenElement(27, "div");
                    content.AddAttribute(28, "class", "card-content");
                    content.OpenElement(29, "div");
                    content.AddAttribute(30, "class", "card-body card-dashboard");
                    content.OpenElement(31, "p");
                    content.AddAttribute(32, "class", "card-text");
                    content.AddContent(33, Local[""].Value);
                    content.CloseElement();
                    content.OpenComponent<ShippingMethodByWarehouseGrid>(44);
                    content.AddAttribute(45, "ShippingMethodWarehouseUid", shippingMethodUid);
                    content.CloseComponent();
                    // These three CloseElement calls close card-body, card-content and card in
                    // reverse order of opening; dropping one would leave the tree unbalanced.
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                items.CloseComponent();
                items.AddMarkupContent(34, "\n        ");

                items.OpenComponent<TabItem>(35);
                items.AddAttribute(36, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<TabHeader>(37);
                    header.AddAttribute(38, "Text", Local["ShippingMethodsDetails_ShippingClients"].Value);
                    header.CloseComponent();
                }));
                items.AddAttribute(39, "ContentTemplate", (RenderFragment)(content =>
                {
                    // The client grid takes only the Guid, under its own parameter name.
                    content.OpenComponent<ShippingMethodByClientGrid>(40);
                    content.AddAttribute(41, "ShippingMethodUid", shippingMethodUid);
                    content.CloseComponent();
                }));
                items.CloseComponent();
            }));
            tab.CloseComponent();
        }));
        // Closes the SfTab opened first, so the markup and styles that follow render as its
        // siblings.
        builder.CloseComponent();
        builder.AddMarkupContent(42, "\n\n\n");
        builder.AddMarkupContent(43, Styles);
    }

    /// <summary>
    /// Injected by the framework after construction; Local supplies every header text shown in the
    /// tabs.
    /// </summary>
    [Inject] private HttpClient Http { get; set; }
    [Inject] private LocalState localState { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IStringLocalizer<Admin> Local { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
}
