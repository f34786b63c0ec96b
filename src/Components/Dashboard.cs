/*
 * Renders a dashboard whose widgets depend on the last segment of the current URL. Initialization
 * fills DashboardWidgets only when that segment is "dashboard1" in any letter case. Each entry
 * names a component type and holds a dictionary of string parameters. CreateDynamicComponent turns
 * the list into components at render time, sorted by Order. After the first render, a JavaScript
 * function named InitDashboard is called once.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using B2BAdmin.ViewModels;

namespace B2BAdmin50.Components
{
    [Authorize]
    public partial class Dashboard : ComponentBase
    {
        public List<DashboardModel> DashboardWidgets { get; set; }

        protected override async Task OnInitializedAsync()
        {
            Console.WriteLine(NavigationManager.Uri.Split('/').Last());

            Dash = NavigationManager.Uri.Split('/').LastOrDefault()!;


            //TESTIRANJE IZGLEDA DASHBOARDA PREKO DUG DASHBOARDOVA
            if (Dash.ToLower() == "dashboard1")
            {
                // This is the only place the list is created; for any other segment it stays null,
                // and the render fragment then draws nothing.
                DashboardWidgets = new List<DashboardModel>();
                // Keys are passed on as attribute names, so each one must match a parameter of the
                // widget component. Every value is a string, even numeric ones such as Width.
                // QueryRule is JSON for a single "DocumentType equal" rule.
                DashboardWidgets.Add(new DashboardModel()
                {
                    Widget = "B2BAdmin.Components.Widget.DocumentQuery",
                    Order = 2,
                    Parametars = new()
                    {
                        {"QueryRule",  "{\"Condition\":\"and\",\"Field\":null,\"Label\":null,\"Not\":false,\"Operator\":null,\"Type\":null,\"Value\":null,\"Rules\":[{\"Condition\":null,\"Field\":\"DocumentType\",\"Label\":\"Document type\",\"Not\":null,\"Operator\":\"equal\",\"Type\":\"Number\",\"Value\":6,\"Rules\":null}]}" },
                         {"Columns",  "[\"Reference\",\"Date\"," + "\"ClientName\",\"DocumentState\",\"ApplicationName\"]" },
                         {"Width",  "6" },
                         {"WidgetDescription",  "Jelly beans sugar plum cheesecake cookie oat cake soufflé.Tootsie roll bonbon liquorice tiramisu pie powder.Donut sweet roll marzipan pastry cookie cake tootsie roll oat cake cookie." },
                         {"WidgetName",  "Porudzbine" },
                         {"InitialSortColumn",  "ID" },
                         {"InitialSortDirection",  "1" }

                    }
                });
                // Added second but given Order 1, so it renders before the widget above. It has no
                // initial sort keys.
                DashboardWidgets.Add(new DashboardModel()
                {
                    Widget = "B2BAdmin.Components.Widget.DocumentQuery",
                    Order = 1,
                    Parametars = new()
                    {
                        {"QueryRule",  "{\"Condition\":\"and\",\"Field\":null,\"Label\":null,\"Not\":false,\"Operator\":null,\"Type\":null,\"Value\":null,\"Rules\":[{\"Condition\":null,\"Field\":\"DocumentType\",\"Label\":\"Document type\",\"Not\":null,\"Operator\":\"equal\",\"Type\":\"Number\",\"Value\":0,\"Rules\":null}]}" },
                         {"Columns",  "[\"Reference\",\"Date\"," + "\"ClientName\",\"DocumentState\"]" },
                         {"Width",  "6" },
                         {"WidgetDescription",  "Jelly beans sugar plum cheesecake cookie oat cake soufflé.Tootsie roll bonbon liquorice tiramisu pie powder.Donut sweet roll marzipan pastry cookie cake tootsie roll oat cake cookie." },
                         {"WidgetName",  "Fakture" }

                    }
                });
                // Order 0 places this full-width widget, with Width "12", ahead of the two widgets
                // with Width "6".
                DashboardWidgets.Add(new DashboardModel()
                {
                    Widget = "B2BAdmin.Components.Widget.DocumentQuery",
                    Order = 0,
                    Parametars = new()
                    {
                        {"QueryRule",  "{\"Condition\":\"and\",\"Field\":null,\"Label\":null,\"Not\":false,\"Operator\":null,\"Type\":null,\"Value\":null,\"Rules\":[{\"Condition\":null,\"Field\":\"DocumentType\",\"Label\":\"Document type\",\"Not\":null,\"Operator\":\"equal\",\"Type\":\"Number\",\"Value\":500,\"Rules\":null}]}" },
                         {"Columns",  "[\"Date\",\"ClientName\",\"CreateUserName\",\"CreateDate\",\"EndDate\"]" },
                         {"Width",  "12" },
                         {"WidgetDescription",  "Jelly beans sugar plum cheesecake cookie oat cake soufflé.Tootsie roll bonbon liquorice tiramisu pie powder.Donut sweet roll marzipan pastry cookie cake tootsie roll oat cake cookie." },
                         {"WidgetName",  "Posete" },
                         {"InitialSortColumn",  "Date" },
                         {"InitialSortDirection",  "1" }

                    }
                });
            }
        }

        string Dash = string.Empty;
        /// <summary>
        /// Holds the same rule text as the first widget's QueryRule.
        /// </summary>
        string Condition = "{\"Condition\":\"and\",\"Field\":null,\"Label\":null,\"Not\":false,\"Operator\":null,\"Type\":null,\"Value\":null,\"Rules\":[{\"Condition\":null,\"Field\":\"DocumentType\",\"Label\":\"Document type\",\"Not\":null,\"Operator\":\"equal\",\"Type\":\"Number\",\"Value\":6,\"Rules\":null}]}";
        /// <summary>
        /// The delegate reads DashboardWidgets each time it renders, not when
        /// CreateDynamicComponent is called.
        /// </summary>
        RenderFragment CreateDynamicComponent() => builder =>
        {
            if (DashboardWidgets == null)
            {
                return;
            }

            // OrderBy is stable, so widgets with equal Order keep the order in which they were
            // added.
            foreach (var ex in DashboardWidgets.OrderBy(ex => ex.Order))
            {
                // The type name carries no assembly part, so Type.GetType searches only the
                // calling assembly and the core library. The null-forgiving operator only silences
                // the compiler.
                builder.OpenComponent(0, Type.GetType(ex.Widget)!);

                foreach (var pair in ex.Parametars)
                {
                    builder.AddAttribute(1, pair.Key, pair.Value);
                }

                builder.CloseComponent();
            }
        };


        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The call is not awaited, so its task and bool result are discarded.
                JsRuntime.InvokeAsync<bool>("InitDashboard");
            }
        }
    }
}
