#pragma warning disable 1591

namespace B2BAdmin50.Components.ConfigSettings
{
    #line default
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
#nullable restore
#line 2 "Components/ConfigSettings/ConfigSettingsView.razor"

#line default
#line hidden
#nullable disable
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.JSInterop;
    using Microsoft.Extensions.Localization;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.RichTextEditor;
    using Syncfusion.Blazor.Spinner;
    using Syncfusion.Blazor.Notifications;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Charts;
    using Microsoft.AspNetCore.Authorization;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Data;
    using Microsoft.Extensions.Configuration;
    using BlazorMonaco;
    using BlazorMonaco.Editor;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Http.Json;
    using Blazored.SessionStorage;
    using System.Text.Json;
    using System.Net;
    using B2BAdmin.ViewModels;
    using B2BAdmin.ViewModels.Config;
    using B2BAdmin.Models;
    using B2BAdmin50.Components;

#line default
#line hidden
#nullable disable
    [Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    public partial class ConfigSettingsView : BaseComponent
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(0);
            __builder.AddAttribute(1, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClickValidate));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(3, "Validate");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(4, "\n");
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(5);
            __builder.AddAttribute(6, "EditContext", 
#nullable restore
#line 8 "Components/ConfigSettings/ConfigSettingsView.razor"
          editContext

#line default
#line hidden
#nullable disable
            );
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(8);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(9, "\n\n\n    ");
                __builder2.OpenElement(10, "section");
                __builder2.AddAttribute(11, "id", "basic-datatable");
                __builder2.OpenElement(12, "div");
                __builder2.AddAttribute(13, "class", "row");
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "col-12");
                __builder2.OpenElement(16, "div");
                __builder2.AddAttribute(17, "class", "card");
                __builder2.AddMarkupContent(18, "<div class=\"card-header\"><h4 class=\"card-title\">ERP config</h4>\n                        <p class=\"card-text\"></p></div>\n\n                    ");
                __builder2.OpenElement(19, "div");
                __builder2.AddAttribute(20, "class", "card-content");
                __builder2.OpenElement(21, "div");
                __builder2.AddAttribute(22, "class", "card-body card-dashboard");
                __builder2.OpenElement(23, "p");
                __builder2.AddAttribute(24, "class", "card-text");
                __builder2.OpenElement(25, "div");
                __builder2.AddAttribute(26, "class", "row");
                __builder2.OpenElement(27, "div");
                __builder2.AddAttribute(28, "class", "col-md-12");
                __builder2.OpenElement(29, "div");
                __builder2.AddAttribute(30, "class", "form-group");
                __builder2.AddMarkupContent(31, "<label><span style=\"color: red\">* </span>Select ERP type</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ErpTypeDefinition>>(32);
                __builder2.AddAttribute(33, "DataSource", 
#nullable restore
#line 17 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                        erpDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(34, "Value", 
#nullable restore
#line 17 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                        model.ErpType

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(35, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ErpType = __value, model.ErpType))));
                __builder2.AddAttribute(36, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>>>)(() => model.ErpType));
                __builder2.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(38);
                    __builder3.AddAttribute(39, "Value", "ErpType");
                    __builder3.AddAttribute(40, "Text", "Name");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(41, "\n                                                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ErpTypeDefinition>>(42);
                    __builder3.AddAttribute(43, "ValueChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ErpTypeDefinition>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.ErpTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ErpTypeDefinition>>(this, 
#nullable restore
#line 21 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                   OnErpSelected

#line default
#line hidden
#nullable disable
                    )));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(44, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_0(__builder2, 45, 46, 
#nullable restore
#line 23 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.ErpType

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(47, "\n\n                                ");
                __builder2.OpenElement(48, "div");
                __builder2.AddAttribute(49, "class", "row");
                __builder2.AddAttribute(50, "style", 
#nullable restore
#line 26 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideLoginInfoStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(51, "div");
                __builder2.AddAttribute(52, "class", "col-md-12");
                __builder2.OpenElement(53, "div");
                __builder2.AddAttribute(54, "class", "form-group");
                __builder2.AddMarkupContent(55, "<label><span style=\"color: red\">* </span>ERP address</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(56);
                __builder2.AddAttribute(57, "Value", 
#nullable restore
#line 29 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       model.ErpUri

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(58, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ErpUri = __value, model.ErpUri))));
                __builder2.AddAttribute(59, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.ErpUri));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(60, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_1(__builder2, 61, 62, 
#nullable restore
#line 31 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.ErpUri

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(63, "\n\n                                ");
                __builder2.OpenElement(64, "div");
                __builder2.AddAttribute(65, "class", "row");
                __builder2.AddAttribute(66, "style", 
#nullable restore
#line 34 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideLoginInfoStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(67, "div");
                __builder2.AddAttribute(68, "class", "col-md-12");
                __builder2.OpenElement(69, "div");
                __builder2.AddAttribute(70, "class", "form-group");
                __builder2.AddMarkupContent(71, "<label><span style=\"color: red\">* </span>ERP username </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(72);
                __builder2.AddAttribute(73, "Value", 
#nullable restore
#line 37 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       model.ErpUsername

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(74, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ErpUsername = __value, model.ErpUsername))));
                __builder2.AddAttribute(75, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.ErpUsername));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(76, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_2(__builder2, 77, 78, 
#nullable restore
#line 39 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.ErpUsername

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(79, "\n\n                                ");
                __builder2.OpenElement(80, "div");
                __builder2.AddAttribute(81, "class", "row");
                __builder2.AddAttribute(82, "style", 
#nullable restore
#line 42 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideLoginInfoStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(83, "div");
                __builder2.AddAttribute(84, "class", "col-md-12");
                __builder2.OpenElement(85, "div");
                __builder2.AddAttribute(86, "class", "form-group");
                __builder2.AddMarkupContent(87, "<label><span style=\"color: red\">* </span>ERP password </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(88);
                __builder2.AddAttribute(89, "Value", 
#nullable restore
#line 45 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       model.ErpPassword

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(90, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ErpPassword = __value, model.ErpPassword))));
                __builder2.AddAttribute(91, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.ErpPassword));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(92, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_3(__builder2, 93, 94, 
#nullable restore
#line 47 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.ErpPassword

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(95, "\n\n    ");
                __builder2.OpenElement(96, "section");
                __builder2.AddAttribute(97, "id", "basic-datatable");
                __builder2.OpenElement(98, "div");
                __builder2.AddAttribute(99, "class", "row");
                __builder2.OpenElement(100, "div");
                __builder2.AddAttribute(101, "class", "col-12");
                __builder2.OpenElement(102, "div");
                __builder2.AddAttribute(103, "class", "card");
                __builder2.AddMarkupContent(104, "<div class=\"card-header\"><h4 class=\"card-title\">Product sync</h4>\n                        <p class=\"card-text\"></p></div>\n\n                    ");
                __builder2.OpenElement(105, "div");
                __builder2.AddAttribute(106, "class", "card-content");
                __builder2.OpenElement(107, "div");
                __builder2.AddAttribute(108, "class", "card-body card-dashboard");
                __builder2.OpenElement(109, "p");
                __builder2.AddAttribute(110, "class", "card-text");
                __builder2.OpenElement(111, "div");
                __builder2.AddAttribute(112, "class", "row");
                __builder2.OpenElement(113, "div");
                __builder2.AddAttribute(114, "class", "col-md-12");
                __builder2.OpenElement(115, "div");
                __builder2.AddAttribute(116, "class", "form-group");
                __builder2.AddMarkupContent(117, "<label><span style=\"color: red\">* </span>Products synchronization type</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ProductSyncTypeDefinition>>(118);
                __builder2.AddAttribute(119, "DataSource", 
#nullable restore
#line 55 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                               productSyncTypeDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(120, "Value", 
#nullable restore
#line 55 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                             model.ProductSyncType

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(121, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ProductSyncType = __value, model.ProductSyncType))));
                __builder2.AddAttribute(122, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>>>)(() => model.ProductSyncType));
                __builder2.AddAttribute(123, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ProductSyncTypeDefinition>>(124);
                    __builder3.AddAttribute(125, "ValueChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ProductSyncTypeDefinition>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.ProductSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ProductSyncTypeDefinition>>(this, 
#nullable restore
#line 62 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                  OnProductSyncTypeChanged

#line default
#line hidden
#nullable disable
                    )));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(126, "\n                                                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(127);
                    __builder3.AddAttribute(128, "Value", "ProductSyncType");
                    __builder3.AddAttribute(129, "Text", "Name");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(130, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_4(__builder2, 131, 132, 
#nullable restore
#line 64 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.ProductSyncType

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(133, "\n\n                                ");
                __builder2.OpenElement(134, "div");
                __builder2.AddAttribute(135, "class", "row");
                __builder2.AddAttribute(136, "style", 
#nullable restore
#line 67 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowSalesItemClassificationStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(137, "div");
                __builder2.AddAttribute(138, "class", "col-md-12");
                __builder2.OpenElement(139, "div");
                __builder2.AddAttribute(140, "class", "form-group");
                __builder2.AddMarkupContent(141, "<label>Sales item classification </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(142);
                __builder2.AddAttribute(143, "Placeholder", "Select sales item classification");
                __builder2.AddAttribute(144, "DataSource", 
#nullable restore
#line 70 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                          attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(145, "Value", 
#nullable restore
#line 70 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                   model.SalesItemClassificationAttrName

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(146, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SalesItemClassificationAttrName = __value, model.SalesItemClassificationAttrName))));
                __builder2.AddAttribute(147, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.SalesItemClassificationAttrName));
                __builder2.AddAttribute(148, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(149);
                    __builder3.AddAttribute(150, "Text", "AttributeName");
                    __builder3.AddAttribute(151, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(152, "\n\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(153);
                __builder2.AddAttribute(154, "Placeholder", "Classification attribute value");
                __builder2.AddAttribute(155, "Value", 
#nullable restore
#line 75 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                          model.SalesItemClassificationAttrValue

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(156, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SalesItemClassificationAttrValue = __value, model.SalesItemClassificationAttrValue))));
                __builder2.AddAttribute(157, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.SalesItemClassificationAttrValue));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(158, "\n\n                                ");
                __builder2.OpenElement(159, "div");
                __builder2.AddAttribute(160, "class", "row");
                __builder2.AddAttribute(161, "style", 
#nullable restore
#line 79 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowCustomPriceListStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(162, "div");
                __builder2.AddAttribute(163, "class", "col-md-12");
                __builder2.OpenElement(164, "div");
                __builder2.AddAttribute(165, "class", "form-group");
                __builder2.AddMarkupContent(166, "<label>Custom price list</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfMultiSelect<System.Collections.Generic.List<System.String>, B2BAdmin.ViewModels.KeyValueModel>>(167);
                __builder2.AddAttribute(168, "Placeholder", "Select custom price lists");
                __builder2.AddAttribute(169, "DataSource", 
#nullable restore
#line 82 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                           priceListDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(170, "Value", 
#nullable restore
#line 82 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                        model.CustomPriceList

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(171, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Collections.Generic.List<System.String>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<System.String>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.CustomPriceList = __value, model.CustomPriceList))));
                __builder2.AddAttribute(172, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Collections.Generic.List<System.String>>>)(() => model.CustomPriceList));
                __builder2.AddAttribute(173, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.MultiSelectFieldSettings>(174);
                    __builder3.AddAttribute(175, "Text", "Name");
                    __builder3.AddAttribute(176, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(177, "\n\n                                ");
                __builder2.OpenElement(178, "div");
                __builder2.AddAttribute(179, "class", "row");
                __builder2.AddAttribute(180, "style", 
#nullable restore
#line 85 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowSalesItemActiveAttributeStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(181, "div");
                __builder2.AddAttribute(182, "class", "col-md-12");
                __builder2.OpenElement(183, "div");
                __builder2.AddAttribute(184, "class", "form-group");
                __builder2.AddMarkupContent(185, "<label>Sales item active attribute </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(186);
                __builder2.AddAttribute(187, "Placeholder", "Select sales item active attribute");
                __builder2.AddAttribute(188, "DataSource", 
#nullable restore
#line 88 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                          attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(189, "Value", 
#nullable restore
#line 88 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                   model.SalesItemActiveAttribute

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(190, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SalesItemActiveAttribute = __value, model.SalesItemActiveAttribute))));
                __builder2.AddAttribute(191, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.SalesItemActiveAttribute));
                __builder2.AddAttribute(192, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(193);
                    __builder3.AddAttribute(194, "Text", "AttributeName");
                    __builder3.AddAttribute(195, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(196, "\n\n                                ");
                __builder2.OpenElement(197, "div");
                __builder2.AddAttribute(198, "class", "row");
                __builder2.OpenElement(199, "div");
                __builder2.AddAttribute(200, "class", "col-md-12");
                __builder2.OpenElement(201, "div");
                __builder2.AddAttribute(202, "class", "form-group");
                __builder2.AddMarkupContent(203, "<label> Master item attribute</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(204);
                __builder2.AddAttribute(205, "Placeholder", "Select attribute name");
                __builder2.AddAttribute(206, "DataSource", 
#nullable restore
#line 94 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                          attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(207, "Value", 
#nullable restore
#line 94 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                   model.MasterSalesItemAttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(208, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.MasterSalesItemAttributeName = __value, model.MasterSalesItemAttributeName))));
                __builder2.AddAttribute(209, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.MasterSalesItemAttributeName));
                __builder2.AddAttribute(210, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(211);
                    __builder3.AddAttribute(212, "Text", "AttributeName");
                    __builder3.AddAttribute(213, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(214, "\n\n    ");
                __builder2.OpenElement(215, "section");
                __builder2.AddAttribute(216, "id", "basic-datatable");
                __builder2.OpenElement(217, "div");
                __builder2.AddAttribute(218, "class", "row");
                __builder2.OpenElement(219, "div");
                __builder2.AddAttribute(220, "class", "col-12");
                __builder2.OpenElement(221, "div");
                __builder2.AddAttribute(222, "class", "card");
                __builder2.AddMarkupContent(223, "<div class=\"card-header\"><h4 class=\"card-title\">Product group sync</h4>\n                        <p class=\"card-text\"></p></div>\n\n                    ");
                __builder2.OpenElement(224, "div");
                __builder2.AddAttribute(225, "class", "card-content");
                __builder2.OpenElement(226, "div");
                __builder2.AddAttribute(227, "class", "card-body card-dashboard");
                __builder2.OpenElement(228, "p");
                __builder2.AddAttribute(229, "class", "card-text");
                __builder2.OpenElement(230, "div");
                __builder2.AddAttribute(231, "class", "row");
                __builder2.OpenElement(232, "div");
                __builder2.AddAttribute(233, "class", "col-md-12");
                __builder2.OpenElement(234, "div");
                __builder2.AddAttribute(235, "class", "form-group");
                __builder2.AddMarkupContent(236, "<label><span style=\"color: red\">* </span>Categories synchronization type</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.SyncGroupTypeDefinition>>(237);
                __builder2.AddAttribute(238, "DataSource", 
#nullable restore
#line 104 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            syncGroupTypeDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(239, "Value", 
#nullable restore
#line 104 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                       model.SyncGroupType

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(240, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SyncGroupType = __value, model.SyncGroupType))));
                __builder2.AddAttribute(241, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>>>)(() => model.SyncGroupType));
                __builder2.AddAttribute(242, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.SyncGroupTypeDefinition>>(243);
                    __builder3.AddAttribute(244, "ValueChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.SyncGroupTypeDefinition>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.SyncGroupTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.SyncGroupTypeDefinition>>(this, 
#nullable restore
#line 108 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     OnSyncGroupChanged

#line default
#line hidden
#nullable disable
                    )));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(245, "\n                                                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(246);
                    __builder3.AddAttribute(247, "Value", "SyncGroupType");
                    __builder3.AddAttribute(248, "Text", "Name");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(249, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_5(__builder2, 250, 251, 
#nullable restore
#line 110 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.SyncGroupType

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(252, "\n\n                                ");
                __builder2.OpenElement(253, "div");
                __builder2.AddAttribute(254, "class", "row");
                __builder2.AddAttribute(255, "style", 
#nullable restore
#line 113 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideLevelAttributesStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(256, "div");
                __builder2.AddAttribute(257, "class", "col-md-12");
                __builder2.OpenElement(258, "div");
                __builder2.AddAttribute(259, "class", "form-group");
                __builder2.AddMarkupContent(260, "<label><span style=\"color: red\">* </span>Level 1 attribute name </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(261);
                __builder2.AddAttribute(262, "Placeholder", "Select level 1 attribute name");
                __builder2.AddAttribute(263, "DataSource", 
#nullable restore
#line 115 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(264, "Value", 
#nullable restore
#line 115 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.Level1AttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(265, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.Level1AttributeName = __value, model.Level1AttributeName))));
                __builder2.AddAttribute(266, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.Level1AttributeName));
                __builder2.AddAttribute(267, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(268);
                    __builder3.AddAttribute(269, "Text", "AttributeName");
                    __builder3.AddAttribute(270, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(271, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_6(__builder2, 272, 273, 
#nullable restore
#line 117 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.Level1AttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(274, "\n\n                                ");
                __builder2.OpenElement(275, "div");
                __builder2.AddAttribute(276, "class", "row");
                __builder2.AddAttribute(277, "style", 
#nullable restore
#line 120 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideLevelAttributesStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(278, "div");
                __builder2.AddAttribute(279, "class", "col-md-12");
                __builder2.OpenElement(280, "div");
                __builder2.AddAttribute(281, "class", "form-group");
                __builder2.AddMarkupContent(282, "<label>Level 2 attribute name </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(283);
                __builder2.AddAttribute(284, "Placeholder", "Select level 2 attribute name");
                __builder2.AddAttribute(285, "DataSource", 
#nullable restore
#line 123 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(286, "Value", 
#nullable restore
#line 123 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.Level2AttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(287, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.Level2AttributeName = __value, model.Level2AttributeName))));
                __builder2.AddAttribute(288, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.Level2AttributeName));
                __builder2.AddAttribute(289, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(290);
                    __builder3.AddAttribute(291, "Text", "AttributeName");
                    __builder3.AddAttribute(292, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(293, "\n\n                                ");
                __builder2.OpenElement(294, "div");
                __builder2.AddAttribute(295, "class", "row");
                __builder2.AddAttribute(296, "style", 
#nullable restore
#line 126 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideLevelAttributesStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(297, "div");
                __builder2.AddAttribute(298, "class", "col-md-12");
                __builder2.OpenElement(299, "div");
                __builder2.AddAttribute(300, "class", "form-group");
                __builder2.AddMarkupContent(301, "<label>Level 3 attribute name </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(302);
                __builder2.AddAttribute(303, "Placeholder", "Select level 3 attribute name");
                __builder2.AddAttribute(304, "DataSource", 
#nullable restore
#line 129 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(305, "Value", 
#nullable restore
#line 129 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.Level3AttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(306, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.Level3AttributeName = __value, model.Level3AttributeName))));
                __builder2.AddAttribute(307, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.Level3AttributeName));
                __builder2.AddAttribute(308, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(309);
                    __builder3.AddAttribute(310, "Text", "AttributeName");
                    __builder3.AddAttribute(311, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(312, "\n\n\n\n\n                                ");
                __builder2.OpenElement(313, "div");
                __builder2.AddAttribute(314, "class", "row");
                __builder2.AddAttribute(315, "style", 
#nullable restore
#line 137 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowHideGroupTreeAttributeNameStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(316, "div");
                __builder2.AddAttribute(317, "class", "col-md-12");
                __builder2.OpenElement(318, "div");
                __builder2.AddAttribute(319, "class", "form-group");
                __builder2.AddMarkupContent(320, "<label><span style=\"color: red\">* </span>Group tree attribute name </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, System.String>>(321);
                __builder2.AddAttribute(322, "Placeholder", "Select group tree attribute name");
                __builder2.AddAttribute(323, "DataSource", 
#nullable restore
#line 140 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            attributeNameDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(324, "Value", 
#nullable restore
#line 140 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.GroupTreeAttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(325, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.GroupTreeAttributeName = __value, model.GroupTreeAttributeName))));
                __builder2.AddAttribute(326, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.GroupTreeAttributeName));
                __builder2.AddAttribute(327, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(328);
                    __builder3.AddAttribute(329, "Text", "AttributeName");
                    __builder3.AddAttribute(330, "Value", "AttributeName");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(331, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_7(__builder2, 332, 333, 
#nullable restore
#line 142 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.GroupTreeAttributeName

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(334, "\n\n    ");
                __builder2.OpenElement(335, "section");
                __builder2.AddAttribute(336, "id", "basic-datatable");
                __builder2.OpenElement(337, "div");
                __builder2.AddAttribute(338, "class", "row");
                __builder2.OpenElement(339, "div");
                __builder2.AddAttribute(340, "class", "col-12");
                __builder2.OpenElement(341, "div");
                __builder2.AddAttribute(342, "class", "card");
                __builder2.AddMarkupContent(343, "<div class=\"card-header\"><h4 class=\"card-title\">Price lists</h4>\n                        <p class=\"card-text\"></p></div>\n\n                    ");
                __builder2.OpenElement(344, "div");
                __builder2.AddAttribute(345, "class", "card-content");
                __builder2.OpenElement(346, "div");
                __builder2.AddAttribute(347, "class", "card-body card-dashboard");
                __builder2.OpenElement(348, "p");
                __builder2.AddAttribute(349, "class", "card-text");
                __builder2.OpenElement(350, "div");
                __builder2.AddAttribute(351, "class", "row");
                __builder2.OpenElement(352, "div");
                __builder2.AddAttribute(353, "class", "col-md-12");
                __builder2.OpenElement(354, "div");
                __builder2.AddAttribute(355, "class", "form-group");
                __builder2.AddMarkupContent(356, "<label>B2C price list</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, B2BAdmin.ViewModels.KeyValueModel>>(357);
                __builder2.AddAttribute(358, "Placeholder", "Select B2C price list");
                __builder2.AddAttribute(359, "DataSource", 
#nullable restore
#line 151 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            priceListDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(360, "Value", 
#nullable restore
#line 151 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.B2C_PriceListId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(361, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.B2C_PriceListId = __value, model.B2C_PriceListId))));
                __builder2.AddAttribute(362, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.B2C_PriceListId));
                __builder2.AddAttribute(363, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(364);
                    __builder3.AddAttribute(365, "Text", "Name");
                    __builder3.AddAttribute(366, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(367, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_8(__builder2, 368, 369, 
#nullable restore
#line 153 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.B2C_PriceListId

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(370, "\n\n                                ");
                __builder2.OpenElement(371, "div");
                __builder2.AddAttribute(372, "class", "row");
                __builder2.OpenElement(373, "div");
                __builder2.AddAttribute(374, "class", "col-md-12");
                __builder2.OpenElement(375, "div");
                __builder2.AddAttribute(376, "class", "form-group");
                __builder2.AddMarkupContent(377, "<label>B2B price list</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, B2BAdmin.ViewModels.KeyValueModel>>(378);
                __builder2.AddAttribute(379, "Placeholder", "Select B2B price list");
                __builder2.AddAttribute(380, "DataSource", 
#nullable restore
#line 156 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            priceListDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(381, "Value", 
#nullable restore
#line 156 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.B2B_PriceListId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(382, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.B2B_PriceListId = __value, model.B2B_PriceListId))));
                __builder2.AddAttribute(383, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.B2B_PriceListId));
                __builder2.AddAttribute(384, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(385);
                    __builder3.AddAttribute(386, "Text", "Name");
                    __builder3.AddAttribute(387, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(388, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_9(__builder2, 389, 390, 
#nullable restore
#line 158 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.B2B_PriceListId

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(391, "\n\n\n                                ");
                __builder2.OpenElement(392, "div");
                __builder2.AddAttribute(393, "class", "row");
                __builder2.OpenElement(394, "div");
                __builder2.AddAttribute(395, "class", "col-md-12");
                __builder2.OpenElement(396, "div");
                __builder2.AddAttribute(397, "class", "form-group");
                __builder2.AddMarkupContent(398, "<label></label>\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_10(__builder2, 399, 400, "Show prices with VAT", 401, 
#nullable restore
#line 162 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                    model.ShowPricesWithVAT

#line default
#line hidden
#nullable disable
                , 402, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 163 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                                                             .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ShowPricesWithVAT = __value, model.ShowPricesWithVAT))), 403, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.ShowPricesWithVAT));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(404, "\n\n                                ");
                __builder2.OpenElement(405, "div");
                __builder2.AddAttribute(406, "class", "row");
                __builder2.OpenElement(407, "div");
                __builder2.AddAttribute(408, "class", "col-md-12");
                __builder2.OpenElement(409, "div");
                __builder2.AddAttribute(410, "class", "form-group");
                __builder2.AddMarkupContent(411, "<label><span style=\"color: red\">* </span>Select warehouses to synchronize</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfMultiSelect<System.Collections.Generic.List<System.String>, B2BAdmin.ViewModels.KeyValueModel>>(412);
                __builder2.AddAttribute(413, "Placeholder", "Warehouses");
                __builder2.AddAttribute(414, "DataSource", 
#nullable restore
#line 167 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                            warehouseDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(415, "Value", 
#nullable restore
#line 167 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                     model.SelectedWarehouseIds

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(416, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Collections.Generic.List<System.String>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<System.String>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SelectedWarehouseIds = __value, model.SelectedWarehouseIds))));
                __builder2.AddAttribute(417, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Collections.Generic.List<System.String>>>)(() => model.SelectedWarehouseIds));
                __builder2.AddAttribute(418, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.MultiSelectFieldSettings>(419);
                    __builder3.AddAttribute(420, "Text", "Name");
                    __builder3.AddAttribute(421, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(422, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_11(__builder2, 423, 424, 
#nullable restore
#line 169 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.SelectedWarehouseIds

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(425, "\n\n                                ");
                __builder2.OpenElement(426, "div");
                __builder2.AddAttribute(427, "class", "row");
                __builder2.OpenElement(428, "div");
                __builder2.AddAttribute(429, "class", "col-md-12");
                __builder2.OpenElement(430, "div");
                __builder2.AddAttribute(431, "class", "form-group");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_12(__builder2, 432, 433, "Stock by warehouse", 434, 
#nullable restore
#line 172 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                model.StockByWarehouse

#line default
#line hidden
#nullable disable
                , 435, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 173 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                                                       .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.StockByWarehouse = __value, model.StockByWarehouse))), 436, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.StockByWarehouse));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(437, "\n\n                                ");
                __builder2.OpenElement(438, "div");
                __builder2.AddAttribute(439, "class", "row");
                __builder2.OpenElement(440, "div");
                __builder2.AddAttribute(441, "class", "col-md-12");
                __builder2.OpenElement(442, "div");
                __builder2.AddAttribute(443, "class", "form-group");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_13(__builder2, 444, 445, "Sync attributes", 446, 
#nullable restore
#line 176 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                               model.SyncAttributes

#line default
#line hidden
#nullable disable
                , 447, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 177 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                                                   .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SyncAttributes = __value, model.SyncAttributes))), 448, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.SyncAttributes));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(449, "\n\n    ");
                __builder2.OpenElement(450, "section");
                __builder2.AddAttribute(451, "id", "basic-datatable");
                __builder2.OpenElement(452, "div");
                __builder2.AddAttribute(453, "class", "row");
                __builder2.OpenElement(454, "div");
                __builder2.AddAttribute(455, "class", "col-12");
                __builder2.OpenElement(456, "div");
                __builder2.AddAttribute(457, "class", "card");
                __builder2.AddMarkupContent(458, "<div class=\"card-header\"><h4 class=\"card-title\">Product visibility rules</h4>\n                        <p class=\"card-text\"></p></div>\n\n                    ");
                __builder2.OpenElement(459, "div");
                __builder2.AddAttribute(460, "class", "card-content");
                __builder2.OpenElement(461, "div");
                __builder2.AddAttribute(462, "class", "card-body card-dashboard");
                __builder2.OpenElement(463, "p");
                __builder2.AddAttribute(464, "class", "card-text");
                __builder2.OpenElement(465, "div");
                __builder2.AddAttribute(466, "class", "row");
                __builder2.OpenElement(467, "div");
                __builder2.AddAttribute(468, "class", "col-md-12");
                __builder2.OpenElement(469, "div");
                __builder2.AddAttribute(470, "class", "form-group");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_14(__builder2, 471, 472, "Show only items on stock", 473, 
#nullable restore
#line 184 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                    model.ShowOnlyItemsOnStock

#line default
#line hidden
#nullable disable
                , 474, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 185 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                                                             .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ShowOnlyItemsOnStock = __value, model.ShowOnlyItemsOnStock))), 475, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.ShowOnlyItemsOnStock));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(476, "\n                                ");
                __builder2.OpenElement(477, "div");
                __builder2.AddAttribute(478, "class", "row");
                __builder2.OpenElement(479, "div");
                __builder2.AddAttribute(480, "class", "col-md-12");
                __builder2.OpenElement(481, "div");
                __builder2.AddAttribute(482, "class", "form-group");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_15(__builder2, 483, 484, "Buy products not on stock", 485, 
#nullable restore
#line 188 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                    model.BuyProductNotOnStock

#line default
#line hidden
#nullable disable
                , 486, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 189 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                                                                .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.BuyProductNotOnStock = __value, model.BuyProductNotOnStock))), 487, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.BuyProductNotOnStock));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(488, "\n\n                                ");
                __builder2.OpenElement(489, "div");
                __builder2.AddAttribute(490, "class", "row");
                __builder2.OpenElement(491, "div");
                __builder2.AddAttribute(492, "class", "col-md-12");
                __builder2.OpenElement(493, "div");
                __builder2.AddAttribute(494, "class", "form-group");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_16(__builder2, 495, 496, "Show only items with image", 497, 
#nullable restore
#line 192 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                    model.ShowOnlyItemsWithImage

#line default
#line hidden
#nullable disable
                , 498, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 193 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                                                               .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ShowOnlyItemsWithImage = __value, model.ShowOnlyItemsWithImage))), 499, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.ShowOnlyItemsWithImage));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(500, "\n\n    ");
                __builder2.OpenElement(501, "section");
                __builder2.AddAttribute(502, "id", "basic-datatable");
                __builder2.OpenElement(503, "div");
                __builder2.AddAttribute(504, "class", "row");
                __builder2.OpenElement(505, "div");
                __builder2.AddAttribute(506, "class", "col-12");
                __builder2.OpenElement(507, "div");
                __builder2.AddAttribute(508, "class", "card");
                __builder2.AddMarkupContent(509, "<div class=\"card-header\"><h4 class=\"card-title\">Client settings</h4>\n                        <p class=\"card-text\"></p></div>\n\n                    ");
                __builder2.OpenElement(510, "div");
                __builder2.AddAttribute(511, "class", "card-content");
                __builder2.OpenElement(512, "div");
                __builder2.AddAttribute(513, "class", "card-body card-dashboard");
                __builder2.OpenElement(514, "p");
                __builder2.AddAttribute(515, "class", "card-text");
                __builder2.OpenElement(516, "div");
                __builder2.AddAttribute(517, "class", "row");
                __builder2.OpenElement(518, "div");
                __builder2.AddAttribute(519, "class", "col-md-12");
                __builder2.OpenElement(520, "div");
                __builder2.AddAttribute(521, "class", "form-group");
                __builder2.AddMarkupContent(522, "<label>Client sync type </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ClientSyncTypeDefinition>>(523);
                __builder2.AddAttribute(524, "DataSource", 
#nullable restore
#line 202 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                              clientSyncTypeDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(525, "Value", 
#nullable restore
#line 202 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                           model.ClientSyncType

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(526, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ClientSyncType = __value, model.ClientSyncType))));
                __builder2.AddAttribute(527, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>>>)(() => model.ClientSyncType));
                __builder2.AddAttribute(528, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(529);
                    __builder3.AddAttribute(530, "Value", "ClientSyncType");
                    __builder3.AddAttribute(531, "Text", "Name");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(532, "\n                                                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ClientSyncTypeDefinition>>(533);
                    __builder3.AddAttribute(534, "ValueChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ClientSyncTypeDefinition>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Nullable<B2BAdmin.ViewModels.Config.ClientSyncTypeEnum>, global::B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.ClientSyncTypeDefinition>>(this, 
#nullable restore
#line 206 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                OnClientSyncTypeChanged

#line default
#line hidden
#nullable disable
                    )));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(535, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_17(__builder2, 536, 537, 
#nullable restore
#line 208 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.ClientSyncType

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(538, "\n                                ");
                __builder2.OpenElement(539, "div");
                __builder2.AddAttribute(540, "class", "row");
                __builder2.AddAttribute(541, "style", 
#nullable restore
#line 211 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                       ShowClientSyncGroupStyle

#line default
#line hidden
#nullable disable
                );
                __builder2.OpenElement(542, "div");
                __builder2.AddAttribute(543, "class", "col-md-12");
                __builder2.OpenElement(544, "div");
                __builder2.AddAttribute(545, "class", "form-group");
                __builder2.AddMarkupContent(546, "<label>Client sync group id </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, B2BAdmin.ViewModels.KeyValueModel>>(547);
                __builder2.AddAttribute(548, "Placeholder", "Select client sync group");
                __builder2.AddAttribute(549, "DataSource", 
#nullable restore
#line 214 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                        clientGroupDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(550, "Value", 
#nullable restore
#line 214 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                               model.ClientSyncGroupId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(551, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.ClientSyncGroupId = __value, model.ClientSyncGroupId))));
                __builder2.AddAttribute(552, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.ClientSyncGroupId));
                __builder2.AddAttribute(553, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(554);
                    __builder3.AddAttribute(555, "Text", "Name");
                    __builder3.AddAttribute(556, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(557, "\n\n                                ");
                __builder2.OpenElement(558, "div");
                __builder2.AddAttribute(559, "class", "row");
                __builder2.OpenElement(560, "div");
                __builder2.AddAttribute(561, "class", "col-md-12");
                __builder2.OpenElement(562, "div");
                __builder2.AddAttribute(563, "class", "form-group");
                __builder2.AddMarkupContent(564, "<label>Order document type </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, B2BAdmin.ViewModels.KeyValueModel>>(565);
                __builder2.AddAttribute(566, "Placeholder", "Select order document type");
                __builder2.AddAttribute(567, "DataSource", 
#nullable restore
#line 218 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                        documentTypeDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(568, "Value", 
#nullable restore
#line 218 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                 model.OrderDocumentTypeId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(569, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.OrderDocumentTypeId = __value, model.OrderDocumentTypeId))));
                __builder2.AddAttribute(570, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.OrderDocumentTypeId));
                __builder2.AddAttribute(571, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(572);
                    __builder3.AddAttribute(573, "Text", "Name");
                    __builder3.AddAttribute(574, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(575, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_18(__builder2, 576, 577, 
#nullable restore
#line 220 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.OrderDocumentTypeId

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(578, "\n\n                                ");
                __builder2.OpenElement(579, "div");
                __builder2.AddAttribute(580, "class", "row");
                __builder2.OpenElement(581, "div");
                __builder2.AddAttribute(582, "class", "col-md-12");
                __builder2.OpenElement(583, "div");
                __builder2.AddAttribute(584, "class", "form-group");
                __builder2.AddMarkupContent(585, "<label>Order email </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(586);
                __builder2.AddAttribute(587, "Value", 
#nullable restore
#line 223 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                        model.OrderEmail

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(588, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.OrderEmail = __value, model.OrderEmail))));
                __builder2.AddAttribute(589, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.OrderEmail));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(590, "\n\n                                ");
                __builder2.OpenElement(591, "div");
                __builder2.AddAttribute(592, "class", "row");
                __builder2.OpenElement(593, "div");
                __builder2.AddAttribute(594, "class", "col-md-12");
                __builder2.OpenElement(595, "div");
                __builder2.AddAttribute(596, "class", "form-group");
                __builder2.AddMarkupContent(597, "<label>Web orders warehouse </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<System.String, B2BAdmin.ViewModels.KeyValueModel>>(598);
                __builder2.AddAttribute(599, "Placeholder", "Select order warehouse");
                __builder2.AddAttribute(600, "DataSource", 
#nullable restore
#line 227 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                        warehouseDefinitions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(601, "Value", 
#nullable restore
#line 227 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                 model.OrderWarehouseId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(602, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.OrderWarehouseId = __value, model.OrderWarehouseId))));
                __builder2.AddAttribute(603, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.OrderWarehouseId));
                __builder2.AddAttribute(604, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(605);
                    __builder3.AddAttribute(606, "Text", "Name");
                    __builder3.AddAttribute(607, "Value", "Id");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(608, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_19(__builder2, 609, 610, 
#nullable restore
#line 229 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.OrderWarehouseId

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(611, "\n\n                                ");
                __builder2.OpenElement(612, "div");
                __builder2.AddAttribute(613, "class", "row");
                __builder2.OpenElement(614, "div");
                __builder2.AddAttribute(615, "class", "col-md-12");
                __builder2.OpenElement(616, "div");
                __builder2.AddAttribute(617, "class", "form-group");
                __builder2.AddMarkupContent(618, "<label></label>\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateSyncfusion_Blazor_Buttons_SfCheckBox_20(__builder2, 619, 620, "Sync invoices", 621, 
#nullable restore
#line 232 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                            model.SyncInvoices

#line default
#line hidden
#nullable disable
                , 622, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components
#nullable restore
#line 233 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                                                                               .CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.SyncInvoices = __value, model.SyncInvoices))), 623, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => model.SyncInvoices));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(624, "\n\n\n                                ");
                __builder2.OpenElement(625, "div");
                __builder2.AddAttribute(626, "class", "row");
                __builder2.OpenElement(627, "div");
                __builder2.AddAttribute(628, "class", "col-md-12");
                __builder2.OpenElement(629, "div");
                __builder2.AddAttribute(630, "class", "form-group");
                __builder2.AddMarkupContent(631, "<label>Delivery options</label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(632);
                __builder2.AddAttribute(633, "Multiline", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 235 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                      true

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(634, "Value", 
#nullable restore
#line 235 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                 model.DeliveryOptions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(635, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.DeliveryOptions = __value, model.DeliveryOptions))));
                __builder2.AddAttribute(636, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.DeliveryOptions));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(637, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_21(__builder2, 638, 639, 
#nullable restore
#line 237 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.DeliveryOptions

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(640, "\n\n                                ");
                __builder2.OpenElement(641, "div");
                __builder2.AddAttribute(642, "class", "row");
                __builder2.OpenElement(643, "div");
                __builder2.AddAttribute(644, "class", "col-md-12");
                __builder2.OpenElement(645, "div");
                __builder2.AddAttribute(646, "class", "form-group");
                __builder2.AddMarkupContent(647, "<label>Payment options </label>\n                                            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(648);
                __builder2.AddAttribute(649, "Multiline", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 241 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                      true

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(650, "Value", 
#nullable restore
#line 241 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                                                                 model.PaymentOptions

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(651, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.PaymentOptions = __value, model.PaymentOptions))));
                __builder2.AddAttribute(652, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => model.PaymentOptions));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(653, "\n                                            ");
                __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView.TypeInference.CreateValidationMessage_22(__builder2, 654, 655, 
#nullable restore
#line 243 "Components/ConfigSettings/ConfigSettingsView.razor"
                                                         () => model.PaymentOptions

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
