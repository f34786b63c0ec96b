using B2BAdmin50.Components.Clients;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50.Pages;

/// <summary>The menu's client list: the clients (type 0), each linked to its card.</summary>
[Authorize]
[Route("/Clients")]
public class AllClients : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ClientsList>(0);
        builder.AddAttribute(1, "ClientType", 0);
        builder.CloseComponent();
    }
}
