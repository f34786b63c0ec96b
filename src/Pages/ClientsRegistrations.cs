using B2BAdmin50.Components.Clients;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50.Pages;

/// <summary>The menu's new clients: the registrations (type 9), each linked to its ClientRegistration page.</summary>
[Authorize]
[Route("/ClientsRegistrations")]
public class ClientsRegistrations : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ClientsList>(0);
        builder.AddAttribute(1, "ClientType", 9);
        builder.CloseComponent();
    }
}
