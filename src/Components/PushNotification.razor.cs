/*
 * Renders one Syncfusion toast host with the ID "toast_default", anchored at the bottom right, and
 * stores the rendered toast in ToastObj. ToastObj is filled in only after the first render pass,
 * so it is null before then. IsConnected reports whether the SignalR hub connection has reached
 * the Connected state.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Notifications;
using B2BAdmin.ViewModels;
using B2BAdmin50.Localization;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components
{
    [Authorize]
    public class PushNotification: BaseComponent
    {
        private HubConnection hubConnection;

        public PushNotificationModel NewNotification;

        [Inject] NavigationManager NavigationManager { get; set; }

        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        SfToast ToastObj;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The sequence numbers 0 to 6 are fixed for each call site, and Blazor's diffing
            // relies on them staying the same on every render.
            __builder.OpenComponent<SfToast>(0);
            __builder.AddAttribute(1, "ID", "toast_default");
            // The toast's ChildContent holds only a ToastPosition child, which sets X to "Right"
            // and Y to "Bottom".
            __builder.AddAttribute(2, "ChildContent", new RenderFragment(toastContent =>
            {
                toastContent.OpenComponent<ToastPosition>(3);
                toastContent.AddAttribute(4, "X", "Right");
                toastContent.AddAttribute(5, "Y", "Bottom");
                toastContent.CloseComponent();
            }));
            // The renderer runs this callback after it attaches the SfToast instance, so ToastObj
            // holds that instance from then on.
            __builder.AddComponentReferenceCapture(6, toast => ToastObj = (SfToast)toast);
            __builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// This is true only for HubConnectionState.Connected, and false while the connection is
        /// connecting, reconnecting or disconnected.
        /// </summary>
        public bool IsConnected => hubConnection.State == HubConnectionState.Connected;

        /// <summary>
        /// A plain pair of strings, Author and Quote, with no behaviour of its own.
        /// </summary>
        public class IncomingQuote
        {
            public string Author { get; set; }
            public string Quote { get; set; }
        }
    }
}
