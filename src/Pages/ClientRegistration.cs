using B2BAdmin50.Components.Clients;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50.Pages;

/// <summary>A registration from the new clients list, in the client form: activate it or refuse it.</summary>
[Authorize]
[Route("/ClientRegistration/{ClientName}/{ClientUid:guid}")]
public class ClientRegistration : ComponentBase
{
    [Parameter] public string ClientName { get; set; }

    [Parameter] public Guid ClientUid { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ClientEdit>(0);
        builder.AddAttribute(1, "ClientUid", (Guid?)ClientUid);
        builder.CloseComponent();
    }
}
