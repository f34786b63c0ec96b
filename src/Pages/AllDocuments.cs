/*
 * Page at /Documents/{Type} that shows one card listing documents of a numeric type through
 * DocumentList. On every parameter set, it maps Type to a localized title and publishes a
 * one-entry breadcrumb back to the same route. Type 1901 also passes a fixed column list, and
 * every other type passes null for Columns.
 */
using System.Collections.Generic;
using B2BAdmin50.Components;
using B2BAdmin50.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace B2BAdmin50.Pages;

[Authorize]
[Route("/Documents/{Type:int}")]
public class AllDocuments : BaseComponent
{

    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    [Parameter]
    public int Type { get; set; }

    /// <summary>
    /// Filled by SetDocumentTypeName and read both by the card header and by the breadcrumb entry.
    /// </summary>
    public string DocumentTypeName { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "id", "basic-datatable");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-12");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "card-header");
        builder.OpenElement(10, "h4");
        builder.AddAttribute(11, "class", "card-title");
        builder.AddContent(12, DocumentTypeName);
        builder.CloseElement();
        builder.OpenElement(14, "p");
        builder.AddAttribute(15, "class", "card-text");
        builder.AddContent(16, Local[""].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "card-content");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "card-body card-dashboard");
        builder.AddMarkupContent(22, "<p class=\"card-text\"></p>");
        builder.OpenComponent<DocumentList>(23);
        builder.AddAttribute(24, "DocumentTypeName", DocumentTypeName);
        // Only claims (1901) get the seven explicit column names. Every other type sends null.
        builder.AddAttribute(25, "Columns", Type == 1901
            ? new List<string> { "ID", "ApplicationName", "ClientName", "Date", "Reference", "CreateUserName", "DocumentState" }
            : null);
        builder.AddAttribute(26, "DocumentType", (int?)Type);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs whenever parameters change, so moving from /Documents/0 to /Documents/6 on the same
    /// instance updates the title and breadcrumb. The name is set first because the breadcrumb
    /// entry uses it.
    /// </summary>
    protected override void OnParametersSet()
    {
        SetDocumentTypeName();
        BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
        {
            new BreadcrumbPages(){ Name = DocumentTypeName, Uri = "/Documents/" + Type.ToString()},
        });
    }

    /// <summary>
    /// Maps the known codes: 0 invoices, 6 orders, 11 subscription, 1901 claims. Any other value
    /// leaves DocumentTypeName as it was. For example, /Documents/5 shows null on first load, or
    /// the previous type's title if the instance is reused.
    /// </summary>
    private void SetDocumentTypeName()
    {
        switch (Type)
        {
            case 0:
                DocumentTypeName = Local["DOCUMENT_TYPE_INVOICES"];
                break;
            case 6:
                DocumentTypeName = Local["DOCUMENT_TYPE_ORDERS"];
                break;
            case 11:
                DocumentTypeName = Local["DOCUMENT_TYPE_SUBSCRIPTION"];
                break;
            case 1901:
                DocumentTypeName = Local["DOCUMENT_TYPE_CLAIMS"];
                break;
            default:
                break;
        }
    }
}
