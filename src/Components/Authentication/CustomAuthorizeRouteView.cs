/*
 * Checks a page's authorization before rendering it. Render wraps RenderCore in a
 * CascadingAuthenticationState when no authentication state cascades from above. RenderCore then
 * hands the route data and three prebuilt fragments to the nested AuthorizeRouteViewCore, which
 * reads the routed page type's authorize attributes and picks one fragment. An authorized user
 * gets RouteView's own rendering of the page. A refused user gets NotAuthorized inside
 * NotAuthorizedLayout, or inside DefaultLayout when that is null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace B2BAdmin50.Components.Authentication
{
    /// <summary>
    /// Route view that checks the page's authorize attributes (through AttributeAuthorizeDataCache)
    /// and renders NotAuthorized in NotAuthorizedLayout and Authorizing in BlankLayout, so the main
    /// layout and its API calls start only for an authorized page.
    /// </summary>
    public class CustomAuthorizeRouteView : RouteView
    {
        private readonly RenderFragment renderCore;
        private readonly RenderFragment<AuthenticationState> renderAuthorized;
        private readonly RenderFragment<AuthenticationState> renderNotAuthorized;
        private readonly RenderFragment renderAuthorizing;

        /// <summary>
        /// The fragments are built once here and kept in readonly fields, so every render passes
        /// the same delegate instances to the core component instead of fresh lambdas.
        /// </summary>
        public CustomAuthorizeRouteView()
        {
            // Capturing base.Render as a delegate makes the authorized branch draw the page
            // through RouteView's own rendering; calling this class's Render there would loop back
            // into the authorization check. The state argument is ignored on that branch.
            RenderFragment renderBase = base.Render;
            renderAuthorized = state => renderBase;
            // NotAuthorized may be null; the chosen layout is then rendered with null content.
            renderNotAuthorized = state => builder => RenderInLayout(builder, NotAuthorizedLayout ?? DefaultLayout, NotAuthorized?.Invoke(state));
            renderAuthorizing = builder => RenderInLayout(builder, typeof(Shared.BlankLayout), Authorizing);
            renderCore = RenderCore;
        }

        [Parameter] public RenderFragment<AuthenticationState> NotAuthorized { get; set; }
        [Parameter] public RenderFragment Authorizing { get; set; }
        [Parameter] public object Resource { get; set; }
        [Parameter] public Type NotAuthorizedLayout { get; set; }

        [CascadingParameter] private Task<AuthenticationState> ExistingAuthenticationState { get; set; }

        /// <summary>
        /// When an ancestor already cascades an authentication state, it is used directly;
        /// otherwise one is supplied here so that the core component receives it.
        /// </summary>
        protected override void Render(RenderTreeBuilder builder)
        {
            if (ExistingAuthenticationState != null)
            {
                renderCore(builder);
                return;
            }
            builder.OpenComponent<CascadingAuthenticationState>(0);
            builder.AddComponentParameter(1, nameof(CascadingAuthenticationState.ChildContent), renderCore);
            builder.CloseComponent();
        }

        /// <summary>
        /// The sequence numbers are constants so that the renderer's diff matches the same frames
        /// across renders.
        /// </summary>
        private static void RenderInLayout(RenderTreeBuilder builder, Type layout, RenderFragment content)
        {
            builder.OpenComponent<LayoutView>(0);
            builder.AddComponentParameter(1, nameof(LayoutView.Layout), layout);
            builder.AddComponentParameter(2, nameof(LayoutView.ChildContent), content);
            builder.CloseComponent();
        }

        private void RenderCore(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeRouteViewCore>(0);
            builder.AddComponentParameter(1, nameof(AuthorizeRouteViewCore.RouteData), RouteData);
            builder.AddComponentParameter(2, nameof(AuthorizeRouteViewCore.Authorized), renderAuthorized);
            builder.AddComponentParameter(3, nameof(AuthorizeRouteViewCore.Authorizing), renderAuthorizing);
            builder.AddComponentParameter(4, nameof(AuthorizeRouteViewCore.NotAuthorized), renderNotAuthorized);
            builder.AddComponentParameter(5, nameof(AuthorizeRouteViewCore.Resource), Resource);
            builder.CloseComponent();
        }

        /// <summary>
        /// Sealed nested subclass whose only job is to tell the base authorize logic which
        /// attributes to check.
        /// </summary>
        private sealed class AuthorizeRouteViewCore : AuthorizeViewCore
        {
            [Parameter] public RouteData RouteData { get; set; }

            /// <summary>
            /// Takes the attributes from the routed page type, so RouteData must be set before
            /// authorization runs; with a null RouteData this line would throw.
            /// </summary>
            protected override IAuthorizeData[] GetAuthorizeData()
                => AttributeAuthorizeDataCache.GetAuthorizeDataForType(RouteData.PageType);
        }
    }
}
