/*
 * Renders a two-column admin page for the /ERP/PantheonTable/{TableName} route: a left menu built
 * from the static Sections table and a right card that hosts a component chosen by name at run
 * time. Every menu link points back to this same route with a different TableName, so clicking one
 * re-renders the page with a new parameter. CreateDynamicComponent produces the card body by
 * resolving TableName to a type in the B2BAdmin50.Components.ErpTables.Pantheon namespace and
 * rendering it without parameters, or by showing a not-found message.
 */
using B2BAdmin50.Localization;
using B2BAdmin50.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace B2BAdmin50.Pages.ErpPantheon
{
    [Authorize]

    [Route("/ERP/PantheonTable/{TableName}")]
    public class Table : ComponentBase
    {
        /// <summary>
        /// Each section pairs a menu heading with its links. Table is both the route segment and
        /// the component type name, and Title is the visible label. The two can differ, as the
        /// ExcangeRate entry shows ExchangeRate.
        /// </summary>
        private static readonly (string Header, (string Table, string Title)[] Links)[] Sections =
        {
            ("Artikli", new[]
            {
                ("Atributtes", "Atributtes"),
                ("CategoryDefinition", "CategoryDefinition"),
                ("Productdata", "Productdata"),
                ("Productprice", "Productprice"),
                ("Productstock", "Productstock"),
                ("ExcangeRate", "ExchangeRate"),
                ("Warehouses", "Warehouses")
            }),
            ("Klijenti", new[]
            {
                ("Cassaconto", "Cassaconto"),
                ("ClientData", "ClientData"),
                ("ClientMovements", "ClientMovements"),
                ("ClientPricegroup", "ClientPricegroup"),
                ("ClientRabate", "ClientRabate"),
                ("SalesPerson", "SalesPerson")
            }),
            ("Dokumenti", new[]
            {
                ("DocumentHeader", "DocumentHeader"),
                ("DocumentItem", "DocumentItem"),
                ("PantheonDocumentHead", "PantheonDocumentHead"),
                ("PantheonDocumentItem", "PantheonDocumentItem")
            }),
            ("Log", new[]
            {
                ("SyncLog", "SyncLog")
            })
        };

        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Bound from the {TableName} route segment and also concatenated into a type name, so it
        /// must match a component class name exactly, including case.
        /// </summary>
        [Parameter]
        public string TableName { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-2");
            foreach (var section in Sections)
            {
                // The header is inserted as raw markup, so any HTML in it would be rendered rather
                // than escaped; the values here are fixed literals.
                builder.AddMarkupContent(4, $"<div>{section.Header}</div>");
                foreach (var link in section.Links)
                {
                    builder.OpenComponent<NavLink>(5);
                    builder.AddAttribute(6, "class", "nav-link");
                    // For example, the ExcangeRate link gets the href
                    // /ERP/PantheonTable/ExcangeRate, which routes back here with TableName set to
                    // ExcangeRate.
                    builder.AddAttribute(7, "href", "/ERP/PantheonTable/" + link.Table);
                    builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(9, "<i class=\"bx bx-file-blank\"></i>");
                        content.AddMarkupContent(10, $"<span class=\"menu-title\" data-i18n>{link.Title}</span>");
                    }));
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-10");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "card");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card-header");
            // AddContent encodes the text, so the route value appears as plain text in the card
            // header.
            builder.AddContent(17, TableName);
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-content");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "card-body");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "table-response");
            // The fragment runs when this position renders, so it reads the current TableName on
            // each render.
            builder.AddContent(24, CreateDynamicComponent());
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            StateHasChanged();
        }

        private RenderFragment CreateDynamicComponent()
        {
            return builder =>
            {
                // Type.GetType returns null when no type of that name exists in the namespace, so
                // a TableName matching no component shows a message instead of a component.
                var componentType = Type.GetType("B2BAdmin50.Components.ErpTables.Pantheon." + TableName);
                if (componentType == null)
                {
                    builder.AddContent(1, "Table not found: " + TableName);
                    return;
                }
                // The resolved component is opened with no attributes, so it receives no
                // parameters from this page.
                builder.OpenComponent(0, componentType);

                builder.CloseComponent();
            };
        }
    }
}
