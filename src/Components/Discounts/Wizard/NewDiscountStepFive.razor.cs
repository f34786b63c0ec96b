/*
 * Runs the final confirmation step of the discount wizard. On initialization it fetches an access
 * token, then posts the uids of every product in Model.ProductList to the configured check
 * endpoint. Any sales items the server returns are listed in a grid. The grid row is hidden by an
 * inline style unless the response holds at least one item. Whatever the check finds, the step
 * ends by setting CanContinue on the cascaded wizard, so that flag is only set once the check has
 * completed.
 */
using B2BAdmin.Models;
using B2BAdmin.ViewModels;
using B2BAdmin50.Components;
using B2BAdmin50.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;


namespace B2BAdmin50.Components.Discounts.Wizard
{
    [Authorize]

    public class NewDiscountStepFive : ComponentBase
    {
        /// <summary>
        /// Supplied by the parent wizard; its ProductList is the source of the uids sent for
        /// checking, so it must be set before initialization runs.
        /// </summary>
        [Parameter]
        public CreateDiscountWizardModel Model { get; set; }
        /// <summary>
        /// Cascaded from an enclosing Wizard component; CheckDiscountItems writes CanContinue on
        /// it.
        /// </summary>
        [CascadingParameter]
        protected internal B2BAdmin50.Components.Wizard wizard { get; set; }
        /// <summary>
        /// Built in OnInitializedAsync from the BasePath configuration value and read only by
        /// CheckDiscountItems.
        /// </summary>
        private string uriCheckItems;

        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private IStringLocalizer<Admin> Local { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        public AccessTokenResult accessTokenResult { get; set; }

        /// <summary>
        /// Starts empty and is replaced only when the check returns a non-empty list, so the grid
        /// is never bound to null.
        /// </summary>
        List<SalesItem> discountedItems = new List<SalesItem>();
        private string tokenString = "";
        /// <summary>
        /// Inline style for the grid row: "display:none" hides it, and an empty string lets it
        /// show.
        /// </summary>
        string ShowHideDiscountedItems;

        /// <summary>
        /// Sequence numbers are constant literals so Blazor's diffing can match frames across
        /// renders; any new frame needs its own unique number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h5>Potvrdite novi popust</h5>\n\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row");
            builder.AddAttribute(3, "style", ShowHideDiscountedItems);
            builder.AddMarkupContent(4, "<p> Ovi proizvodi su već na popustu, cijene će biti prepisane </p>\n    ");
            builder.OpenComponent<SfGrid<SalesItem>>(5);
            builder.AddAttribute(6, "ID", "NewDiscountStepFiveGrid");
            // The grid reads the current discountedItems on each render, so a list replaced in
            // CheckDiscountItems appears on the next render.
            builder.AddAttribute(7, "DataSource", (IEnumerable<SalesItem>)discountedItems);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridColumns>(9);
                gridBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    // Field names must match SalesItem property names for the columns to bind; the
                    // hidden uid column serves as the grid's primary key.
                    columnBuilder.OpenComponent<GridColumn>(11);
                    columnBuilder.AddAttribute(12, "Field", "uid");
                    columnBuilder.AddAttribute(13, "HeaderText", "SalesItemId");
                    columnBuilder.AddAttribute(14, "IsPrimaryKey", true);
                    columnBuilder.AddAttribute(15, "Visible", false);
                    columnBuilder.AddAttribute(16, "ValidationRules", new ValidationRules { Required = true });
                    columnBuilder.AddAttribute(17, "TextAlign", TextAlign.Right);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(18, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(19);
                    columnBuilder.AddAttribute(20, "Field", "name");
                    columnBuilder.AddAttribute(21, "HeaderText", "Artikl");
                    columnBuilder.AddAttribute(22, "ValidationRules", new ValidationRules { Required = true });
                    columnBuilder.AddAttribute(23, "Width", "50");
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(24, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(25);
                    columnBuilder.AddAttribute(26, "Field", "identifier");
                    columnBuilder.AddAttribute(27, "HeaderText", "Šifra");
                    columnBuilder.AddAttribute(28, "ValidationRules", new ValidationRules { Required = false });
                    columnBuilder.AddAttribute(29, "Width", "20");
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(30, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(31);
                    columnBuilder.AddAttribute(32, "Field", "sales_description");
                    columnBuilder.AddAttribute(33, "HeaderText", "Opis");
                    columnBuilder.AddAttribute(34, "ValidationRules", new ValidationRules { Required = false });
                    columnBuilder.AddAttribute(35, "Width", "50");
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(36, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(37);
                    columnBuilder.AddAttribute(38, "Field", "default_group_name");
                    columnBuilder.AddAttribute(39, "HeaderText", "Grupa");
                    columnBuilder.AddAttribute(40, "ValidationRules", new ValidationRules { Required = false });
                    columnBuilder.AddAttribute(41, "Width", "20");
                    columnBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // The token is fetched before the check request is built; if TryGetToken fails,
            // tokenString stays empty and the check still runs.
            accessTokenResult = await TokenProvider.RequestAccessToken();

            tokenString = string.Empty;
            if (accessTokenResult.TryGetToken(out var accessToken))
            {
                tokenString = accessToken.Value;

            }
            // Must be assigned before CheckDiscountItems runs, since that method posts to this
            // address; plain concatenation means BasePath has to end in a slash.
            uriCheckItems = Configuration["BasePath"] + "api/checkdiscountitems";
            await CheckDiscountItems();


        }
        async Task CheckDiscountItems()
        {
            // Hidden first, so a check that returns nothing or fails leaves the grid hidden.
            ShowHideDiscountedItems = "display:none";
            //spisak uid-ova svih artikala koji se pojavljuju u dodavanju popusta
            List<Guid> uids = Model.ProductList.Select(x => x.uid).ToList();
            // The product Guids go out as a JSON array in the request body.
            var response = await Http.PostAsJsonAsync(uriCheckItems, uids, tokenString);
            // A non-success status is treated as having no discounted items rather than as an
            // error.
            var result = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<List<SalesItem>>() : new List<SalesItem>();
            // Example: three products are sent and the server returns one already discounted item,
            // so discountedItems holds that item and the row becomes visible; zero items keep the
            // previous list and the hidden style.
            if (result.Count > 0)
            {
                discountedItems = result;
                ShowHideDiscountedItems = "";
            }

            // Reached after either outcome of the check; if the request or deserialization throws,
            // this line is skipped and CanContinue is not set here.
            wizard.CanContinue = true;
        }
    }
}
