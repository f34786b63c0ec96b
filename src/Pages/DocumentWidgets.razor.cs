/*
 * Runs a step-by-step page for working with one sales list. The user picks a list in the
 * SalesListList child, which calls ChangedSalesList and reveals an action dropdown. OnChangeAction
 * stores the chosen action in SelectedAction, and that value decides which of the following cards
 * is visible. The rename, empty and delete cards are always in the render tree and are toggled
 * with the HTML hidden attribute. The sales-items card is built only when both a list and the
 * ChangeSalesItems action are set. SalesListUid is the state every card shares: the empty and
 * delete handlers put it in the request path, and the items card passes it to SalesListItemsList.
 */
using B2BAdmin50.Localization;

using B2BAdmin.Models;
using B2BAdmin.ViewModels;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using System.Collections.Immutable;

using System.Net.Http.Json;

using Microsoft.Extensions.Configuration;

using B2BAdmin50.Components.SalesItems;


namespace B2BAdmin50.Pages
{
    /// <summary>
    /// Both /DocumentWidgets and /SalesLists open this same page.
    /// </summary>
    [Authorize]
    [Route("/DocumentWidgets")]
    [Route("/SalesLists")]
    public class DocumentWidgets : ComponentBase
    {

        #region INJECT




        [Inject] HttpClient Http { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        /// <summary>
        /// Supplies the BasePath value that prefixes each request URL built in EmptySalesList and
        /// DeleteSalesList.
        /// </summary>
        [Inject] IConfiguration Configuration { get; set; }


        #endregion


        /// <summary>
        /// Bound to the hidden attribute of the action card, so true hides it. It starts true, and
        /// ChangedSalesList sets it to false once a list is chosen. This keeps an action from being
        /// picked before SalesListUid holds a list.
        /// </summary>
        public bool SelectActionShow = true;
        /// <summary>
        /// Id of the selected list. Guid.Empty means no list is chosen, and the sales-items card
        /// checks for this before it renders.
        /// </summary>
        public Guid SalesListUid = Guid.Empty;
        /// <summary>
        /// Two-way bound to the rename input. It is updated on the input's change event, not on
        /// each keystroke.
        /// </summary>
        public string NewListName = "";
        /// <summary>
        /// The dropdown option values are these member names, so renaming a member changes what
        /// OnChangeAction can parse.
        /// </summary>
        public enum enAction
        {
            ChangeName,
            Empty,
            Delete,
            ChangeSalesItems
        }

        /// <summary>
        /// Null until a valid option is picked. While it is null every action card stays hidden,
        /// because each card compares it with a single member.
        /// </summary>
        public enAction? SelectedAction;

        /// <summary>
        /// Sequence numbers are fixed per position so Blazor's diff can match frames between
        /// renders. The conditional items block uses its own numbers (162 to 176), so any new
        /// element needs fresh numbers rather than reused ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // List selection
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "h4");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n    ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body card-dashboard");
            builder.AddMarkupContent(12, "<p class=\"card-text\"></p>\n            ");
            builder.OpenComponent<SalesListList>(13);
            // SalesListList reports the chosen list's id through this callback. Because the
            // callback's receiver is this page, the page re-renders after the call.
            builder.AddAttribute(14, "OnSelectSalesList", EventCallback.Factory.Create<Guid>(this, ChangedSalesList));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n\n\n\n");

            // Action selection
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card");
            // Blazor writes the hidden attribute when the value is true and omits it when false,
            // so the card appears once SelectActionShow turns false.
            builder.AddAttribute(18, "hidden", SelectActionShow);
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "card-header");
            builder.OpenElement(21, "h4");
            builder.AddAttribute(22, "class", "card-title");
            builder.AddContent(23, Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n    ");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "card-content");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "card-body card-dashboard");
            builder.AddMarkupContent(29, "<p class=\"card-text\"></p>\n            ");
            builder.OpenElement(30, "select");
            builder.AddAttribute(31, "class", "form-control");
            builder.AddAttribute(32, "id", "step01");
            // Uses the raw change event rather than a binding, because OnChangeAction has to parse
            // the selected string into enAction.
            builder.AddAttribute(33, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeAction));
            // This first option has no value attribute, so the browser reports its displayed text
            // as the value. If that text does not parse, SelectedAction keeps its previous action.
            builder.OpenElement(34, "option");
            builder.AddContent(35, Local["DOCUMENT_TYPE_SELECT"]);
            builder.CloseElement();
            builder.AddMarkupContent(36, "\n                ");
            builder.OpenElement(37, "option");
            // The enum value is written as its name, e.g. "ChangeName", which Enum.TryParse in
            // OnChangeAction turns back into the member.
            builder.AddAttribute(38, "value", enAction.ChangeName);
            builder.AddContent(39, Local["DocumentWidgets_ChangeName"]);
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n                ");
            builder.OpenElement(41, "option");
            builder.AddAttribute(42, "value", enAction.Empty);
            builder.AddContent(43, Local["DocumentWidgets_Empty"]);
            builder.CloseElement();
            builder.AddMarkupContent(44, "\n                ");
            builder.OpenElement(45, "option");
            builder.AddAttribute(46, "value", enAction.Delete);
            builder.AddContent(47, Local["DocumentWidgets_Delete"]);
            builder.CloseElement();
            builder.AddMarkupContent(48, "\n                ");
            builder.OpenElement(49, "option");
            builder.AddAttribute(50, "value", enAction.ChangeSalesItems);
            builder.AddContent(51, Local["DocumentWidgets_ChangeSalesItems"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(52, "\n\n");

            // Change name
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "card");
            // Visible only for ChangeName. A null SelectedAction also hides the card, because null
            // != ChangeName.
            builder.AddAttribute(55, "hidden", SelectedAction != enAction.ChangeName);
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "card-header");
            builder.OpenElement(58, "h4");
            builder.AddAttribute(59, "class", "card-title");
            builder.AddContent(60, Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(61, "\n    ");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "card-content");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "card-body card-dashboard");
            builder.OpenElement(66, "p");
            builder.AddAttribute(67, "class", "card-text");
            builder.AddContent(68, Local["DocumentWidgets_NewListName"]);
            builder.CloseElement();
            builder.AddMarkupContent(69, "\n            ");
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "form");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "form-body");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "form-group");
            builder.OpenElement(76, "label");
            builder.AddAttribute(77, "for", "feedback1");
            builder.AddAttribute(78, "class", "sr-only");
            builder.AddContent(79, Local["DocumentWidgets_Name"]);
            builder.CloseElement();
            builder.AddMarkupContent(80, "\n                        ");
            builder.OpenElement(81, "input");
            builder.AddAttribute(82, "type", "text");
            builder.AddAttribute(83, "id", "feedback1");
            builder.AddAttribute(84, "class", "form-control");
            builder.AddAttribute(85, "placeholder", Local["DocumentWidgets_Name"]);
            builder.AddAttribute(86, "name", "name");
            builder.AddAttribute(87, "value", BindConverter.FormatValue(NewListName));
            // CreateBinder together with SetUpdatesAttributeName forms the two-way binding. The
            // input's value is written from NewListName, and the onchange handler writes the typed
            // text back. This lets the renderer keep the DOM value in step.
            builder.AddAttribute(88, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => NewListName = value, NewListName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(89, "\n                ");
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "form-actions d-flex justify-content-end");
            builder.OpenElement(92, "button");
            builder.AddAttribute(93, "class", "btn btn-primary mr-1");
            // UpdateSalesListName reads NewListName and SalesListUid as they stand at click time.
            builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateSalesListName));
            builder.AddContent(95, Local["DocumentWidgets_btnChange"]);
            builder.CloseElement();
            builder.AddMarkupContent(96, "\n                    ");
            builder.OpenElement(97, "button");
            builder.AddAttribute(98, "class", "btn btn-light-primary");
            builder.AddContent(99, Local["DocumentWidgets_btnCancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(100, "\n\n");

            // Empty list
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "card");
            builder.AddAttribute(103, "hidden", SelectedAction != enAction.Empty);
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "card-header");
            builder.OpenElement(106, "h4");
            builder.AddAttribute(107, "class", "card-title");
            builder.AddContent(108, Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(109, "\n    ");
            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "card-content");
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "card-body card-dashboard");
            builder.OpenElement(114, "p");
            builder.AddAttribute(115, "class", "card-text");
            builder.AddContent(116, Local["DocumentWidgets_CheckEmpty"]);
            builder.CloseElement();
            builder.AddMarkupContent(117, "\n            ");
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "form");
            builder.AddMarkupContent(120, "<div class=\"form-body\"></div>\n                ");
            builder.OpenElement(121, "div");
            builder.AddAttribute(122, "class", "form-actions d-flex justify-content-end");
            builder.OpenElement(123, "button");
            builder.AddAttribute(124, "class", "btn btn-primary mr-1");
            // Runs EmptySalesList for whichever list is in SalesListUid at click time.
            builder.AddAttribute(125, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EmptySalesList));
            builder.AddContent(126, Local["DocumentWidgets_btnChange"]);
            builder.CloseElement();
            builder.AddMarkupContent(127, "\n                    ");
            builder.OpenElement(128, "button");
            builder.AddAttribute(129, "class", "btn btn-light-primary");
            builder.AddContent(130, Local["DocumentWidgets_btnCancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(131, "\n\n");

            // Delete list
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "card");
            builder.AddAttribute(134, "hidden", SelectedAction != enAction.Delete);
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "card-header");
            builder.OpenElement(137, "h4");
            builder.AddAttribute(138, "class", "card-title");
            builder.AddContent(139, Local[""]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(140, "\n    ");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "card-content");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "card-body card-dashboard");
            builder.OpenElement(145, "p");
            builder.AddAttribute(146, "class", "card-text");
            builder.AddContent(147, Local["DocumentWidgets_CheckDelete"]);
            builder.CloseElement();
            builder.AddMarkupContent(148, "\n            ");
            builder.OpenElement(149, "div");
            builder.AddAttribute(150, "class", "form");
            builder.AddMarkupContent(151, "<div class=\"form-body\"></div>\n                ");
            builder.OpenElement(152, "div");
            builder.AddAttribute(153, "class", "form-actions d-flex justify-content-end");
            builder.OpenElement(154, "button");
            builder.AddAttribute(155, "class", "btn btn-primary mr-1");
            // Runs DeleteSalesList. SelectedAction and SalesListUid are left unchanged afterwards,
            // so the same cards stay visible.
            builder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteSalesList));
            builder.AddContent(157, Local["DocumentWidgets_btnSubmit"]);
            builder.CloseElement();
            builder.AddMarkupContent(158, "\n                    ");
            builder.OpenElement(159, "button");
            builder.AddAttribute(160, "class", "btn btn-light-primary");
            builder.AddContent(161, Local["DocumentWidgets_btnCancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Sales items of the selected list
            if (SalesListUid != Guid.Empty && SelectedAction == enAction.ChangeSalesItems)
            {
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "card");
                builder.OpenElement(164, "div");
                builder.AddAttribute(165, "class", "card-header");
                builder.OpenElement(166, "h4");
                builder.AddAttribute(167, "class", "card-title");
                builder.AddContent(168, Local[""]);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(169, "\n        ");
                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "card-content");
                builder.OpenElement(172, "div");
                builder.AddAttribute(173, "class", "card-body card-dashboard");
                builder.AddMarkupContent(174, "<p class=\"card-text\"></p>\n                ");
                builder.OpenComponent<SalesListItemsList>(175);
                // Because the id is passed as a parameter, choosing another list in SalesListList
                // updates this child on the next render.
                builder.AddAttribute(176, "SalesListUid", SalesListUid);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Called by SalesListList; stores the id and reveals the action card. SelectedAction is
        /// not reset, so if ChangeSalesItems was already chosen, the items card shows the new list
        /// right away.
        /// </summary>
        public void ChangedSalesList(Guid ListUid)
        {
            Console.WriteLine("ChangedSalesList {0}", ListUid.ToString());
            SalesListUid = ListUid;
            SelectActionShow = false;
            StateHasChanged();
        }




        /// <summary>
        /// Enum.TryParse is case-sensitive here and also accepts numeric strings, e.g. "2" gives
        /// Delete. Any value that does not parse leaves SelectedAction unchanged. The page
        /// re-renders after the handler because the callback was created with this page as its
        /// receiver.
        /// </summary>
        private void OnChangeAction(ChangeEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Value.ToString()) && Enum.TryParse(e.Value.ToString(), out enAction action))
                SelectedAction = action;
        }

        /// <summary>
        /// Logs NewListName and SalesListUid to the console.
        /// </summary>
        private void UpdateSalesListName()
        {
            Console.WriteLine("NewListName {0}", NewListName);
            Console.WriteLine("SalesListUid {0}", SalesListUid.ToString());
        }

        /// <summary>
        /// Sends an HTTP DELETE to BasePath + "api/DeleteSalesList/" + the list id, so BasePath has
        /// to end with a slash: "/" yields "/api/DeleteSalesList/&lt;guid&gt;". DeleteAsync throws
        /// only on transport failures; an error status comes back in the response instead.
        /// </summary>
        private async Task DeleteSalesList()
        {
            var response = await Http.DeleteAsync(Configuration["BasePath"] + "api/DeleteSalesList/" + SalesListUid.ToString());
        }

        /// <summary>
        /// Same request shape as DeleteSalesList, also an HTTP DELETE, but against the
        /// api/EmptySalesList/ path.
        /// </summary>
        private async Task EmptySalesList()
        {
            var response = await Http.DeleteAsync(Configuration["BasePath"] + "api/EmptySalesList/" + SalesListUid.ToString());
        }
    }
}
