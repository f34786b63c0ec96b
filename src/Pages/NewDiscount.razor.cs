/*
 * Renders a five-step wizard page for creating a discount and keeps a draft of the wizard model in
 * browser local storage. When a draft is found it posts the finished model to a configured API
 * endpoint. On initialization it builds the post URI and reads the access token. It then checks
 * local storage: a stored draft that is not default opens a modal asking whether to continue, and
 * accepting copies the draft into the model. After the first render each DataChanged event of the
 * model writes it back under the same key. Finishing the wizard disables its tabs, shows the
 * spinner and posts the model; on success it clears the draft, resets the model and navigates to
 * the discount list.
 */
using B2BAdmin50.Components;
using B2BAdmin50.Components.Discounts.Wizard;
using Blazored.LocalStorage;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using B2BAdmin.ViewModels;
using Microsoft.Extensions.Localization;
using B2BAdmin50.Localization;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;

namespace B2BAdmin50.Pages
{
    [Authorize]
    [Route("/newdiscount")]
    public class NewDiscount : BaseComponent
    {
        /// <summary>
        /// Set to true in OnInitializedAsync only when a non-default draft exists. It is bound
        /// two-way to the dialog's Visible, so a close from inside the dialog also updates it.
        /// </summary>
        bool ContinueDialogVisible = false;
        /// <summary>
        /// Built in OnInitializedAsync. Until then it is null, so WizardFinishedHandler depends on
        /// initialization having run.
        /// </summary>
        private string uriPostWizardData;
        [Inject] IAccessTokenProvider TokenProvider { get; set; }
        [Inject] NavigationManager NavManager { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] ILocalStorageService localStore { get; set; }
        [Inject] IStringLocalizer<Admin> Local { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree and null before the first render. The
        /// Next and Finished handlers use it to read the active step index, toggle the tabs and
        /// return to the start.
        /// </summary>
        private B2BAdmin50.Components.Wizard discountWizard;
        /// <summary>
        /// Single storage key for the draft. OnInitializedAsync and OnDialogOK read it and
        /// OnDataChange writes it. It is removed on cancel, when the stored draft is default, and
        /// after a successful submit.
        /// </summary>
        string storageKey = "DiscountWizard";
        /// <summary>
        /// One instance is passed to every step, and the page never reassigns it. It is only
        /// overwritten through CopyFrom, so the steps and the DataChanged subscription keep
        /// pointing at the same object.
        /// </summary>
        CreateDiscountWizardModel WizardModel = new CreateDiscountWizardModel();
        /// <summary>
        /// Captured from the first step's component, and used only by WizardNextHandler to run
        /// validation.
        /// </summary>
        NewDiscountStepOne StepOne {
            get;
            set;   
        }
        /// <summary>
        /// Rendered in red under the wizard. It is set to the localized error text on a failed
        /// submit and cleared on cancel or success.
        /// </summary>
        string errorMessage { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match nodes between renders. A
        /// new node needs its own unused number rather than a renumbering of the rest.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<link href=\"assets/css/wizard.css\" rel=\"stylesheet\">\n");

            // Spinner visibility is bound two-way to SpinnerVisible, which StartSpinner and
            // StopSpinner drive during submit.
            builder.OpenComponent<SfSpinner>(1);
            builder.AddAttribute(2, "Visible", SpinnerVisible);
            builder.AddAttribute(3, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => SpinnerVisible = value));
            builder.CloseComponent();

            // Modal resume prompt: the first button loads the stored draft through OnDialogOK, the
            // second discards it through OnDialogCancel.
            builder.OpenComponent<SfDialog>(5);
            builder.AddAttribute(6, "Width", "300px");
            builder.AddAttribute(7, "IsModal", true);
            builder.AddAttribute(8, "Visible", ContinueDialogVisible);
            builder.AddAttribute(9, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ContinueDialogVisible = value));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(11);
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(13);
                dialog.AddAttribute(14, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(15, "p");
                    content.AddContent(16, Local["NewDiscount_Continue"].Value);
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(18);
                dialog.AddAttribute(19, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(20);
                    buttons.AddAttribute(21, "Content", "Da");
                    buttons.AddAttribute(22, "IsPrimary", true);
                    buttons.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogOK));
                    buttons.CloseComponent();
                    buttons.AddMarkupContent(24, "\n");
                    buttons.OpenComponent<DialogButton>(25);
                    buttons.AddAttribute(26, "Content", "Ne");
                    buttons.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogCancel));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(29, "section");
            builder.AddAttribute(30, "id", "basic-datatable");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "row");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-12");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "card");

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "card-header");
            builder.OpenElement(39, "h4");
            builder.AddAttribute(40, "class", "card-title");
            builder.AddContent(41, Local["NewDiscount_NewDiscounts"].Value);
            builder.CloseElement();
            builder.OpenElement(43, "p");
            builder.AddAttribute(44, "class", "card-text");
            builder.AddContent(45, Local[""].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "card-content");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "card-body card-dashboard");
            builder.AddMarkupContent(51, "<p class=\"card-text\"></p>\n");

            // All five steps receive the same WizardModel. The wizard's Next and Finished events
            // call back into WizardNextHandler and WizardFinishedHandler.
            builder.OpenComponent<B2BAdmin50.Components.Wizard>(52);
            builder.AddAttribute(53, "Id", "NewDiscountWizard");
            builder.AddAttribute(54, "OnFinished", EventCallback.Factory.Create(this, WizardFinishedHandler));
            builder.AddAttribute(55, "OnNext", EventCallback.Factory.Create(this, WizardNextHandler));
            builder.AddAttribute(56, "ChildContent", (RenderFragment)(steps =>
            {
                steps.OpenComponent<WizardStep>(57);
                steps.AddAttribute(58, "Name", Local["NewDiscount_DiscountInfo"].Value);
                steps.AddAttribute(59, "ChildContent", (RenderFragment)(step =>
                {
                    step.OpenElement(60, "div");
                    step.AddAttribute(61, "class", "row");
                    step.OpenElement(62, "p");
                    step.AddContent(63, Local["NewDiscount_DefiningDiscount"].Value);
                    step.CloseElement();
                    step.CloseElement();
                    // The first step gets the model under the parameter name WizardModel, while
                    // the later steps use Model.
                    step.OpenComponent<NewDiscountStepOne>(65);
                    step.AddAttribute(66, "WizardModel", WizardModel);
                    step.AddComponentReferenceCapture(67, component => StepOne = (NewDiscountStepOne)component);
                    step.CloseComponent();
                }));
                steps.CloseComponent();

                steps.OpenComponent<WizardStep>(69);
                steps.AddAttribute(70, "Name", "Uslovi");
                steps.AddAttribute(71, "ChildContent", (RenderFragment)(step =>
                {
                    step.OpenElement(72, "div");
                    step.AddAttribute(73, "class", "row");
                    step.OpenElement(74, "p");
                    step.AddContent(75, Local["NewDiscount_DiscountTerms"].Value);
                    step.CloseElement();
                    step.CloseElement();
                    step.OpenComponent<NewDiscountStepTwo>(77);
                    step.AddAttribute(78, "Model", WizardModel);
                    step.CloseComponent();
                }));
                steps.CloseComponent();

                steps.OpenComponent<WizardStep>(80);
                steps.AddAttribute(81, "Name", Local["NewDiscount_Products"].Value);
                steps.AddAttribute(82, "ChildContent", (RenderFragment)(step =>
                {
                    step.OpenElement(83, "div");
                    step.AddAttribute(84, "class", "row");
                    step.OpenElement(85, "p");
                    step.AddContent(86, Local["NewDiscount_Products"].Value);
                    step.CloseElement();
                    step.CloseElement();
                    step.OpenComponent<NewDiscountStepThree>(88);
                    step.AddAttribute(89, "Model", WizardModel);
                    step.CloseComponent();
                }));
                steps.CloseComponent();

                steps.OpenComponent<WizardStep>(91);
                steps.AddAttribute(92, "Name", Local["NewDiscount_Campaign"].Value);
                steps.AddAttribute(93, "ChildContent", (RenderFragment)(step =>
                {
                    step.OpenElement(94, "div");
                    step.AddAttribute(95, "class", "row");
                    step.OpenElement(96, "p");
                    step.AddContent(97, Local["NewDiscount_Campaign"].Value);
                    step.CloseElement();
                    step.CloseElement();
                    step.OpenComponent<NewDiscountStepFour>(99);
                    step.AddAttribute(100, "Model", WizardModel);
                    step.CloseComponent();
                }));
                steps.CloseComponent();

                steps.OpenComponent<WizardStep>(102);
                steps.AddAttribute(103, "Name", Local["NewDiscount_Confirmation"].Value);
                steps.AddAttribute(104, "ChildContent", (RenderFragment)(step =>
                {
                    step.OpenComponent<NewDiscountStepFive>(105);
                    step.AddAttribute(106, "Model", WizardModel);
                    step.CloseComponent();
                }));
                steps.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(107, component => discountWizard = (B2BAdmin50.Components.Wizard)component);
            builder.CloseComponent();

            // Error area sits inside the card body but outside the wizard, so it stays visible
            // whichever step is active.
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "style", "color:red");
            builder.AddContent(111, errorMessage);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            

            // The two parts are joined with no separator added, so the configured BasePath must
            // end with a slash for the URI to be well formed.
            uriPostWizardData = Configuration["BasePath"] + "api/discountwizardmanager";
            var tokenResult = await TokenProvider.RequestAccessToken();
            // Reset to empty first, so a failed token request still leaves a defined value for the
            // later post.
            tokenString = string.Empty;
            if (tokenResult.TryGetToken(out var token))
            {
                tokenString = token.Value;
            }
            // A draft whose IsDefault check is true is deleted without asking. Otherwise only the
            // dialog is shown, and the model stays empty until the user accepts.
            if (await localStore.ContainKeyAsync(storageKey))
            {
                var items = await localStore.GetItemAsync<CreateDiscountWizardModel>(storageKey);
                if (items.IsDefault())
                {
                    await localStore.RemoveItemAsync(storageKey);
                }
                else
                {
                    ContinueDialogVisible = true;
                }
            }
            await base.OnInitializedAsync();

            // Three breadcrumb entries are set; the middle one links back to the discount list.
            BreadcrumbService.SetBreadcrumbPath(new System.Collections.Generic.List<Models.BreadcrumbPages>()
            {
                new Models.BreadcrumbPages{ Name=Local["NewDiscount_Sale"], Uri="#"},
                new Models.BreadcrumbPages{ Name=Local["NewDiscount_Discounts"], Uri="/Discounts"},
                new Models.BreadcrumbPages{ Name=Local["NewDiscount_NewDiscounts"], Uri="#"}
            });
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Subscribes only on the first render, so later renders do not attach the handler
            // again. Changes made before that first render are not saved.
            if (firstRender)
            {
                WizardModel.DataChanged += OnDataChange;
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Saves the whole model on every change. The storage call is started without being
        /// awaited, so the handler returns before the write completes.
        /// </summary>
        void OnDataChange()
        {
            localStore.SetItemAsync(storageKey, WizardModel);
        }


        /// <summary>
        /// Reads the draft again from storage rather than keeping the copy from initialization. It
        /// then copies it into the existing model so the step components bound to it show the
        /// restored values.
        /// </summary>
        private async Task OnDialogOK()
        {
            var storedObject = await localStore.GetItemAsync<CreateDiscountWizardModel>(storageKey);
            WizardModel.CopyFrom(storedObject);
            ContinueDialogVisible = false;
        }


        /// <summary>
        /// Hides the dialog, discards the stored draft and clears the message. The model keeps its
        /// initial empty state.
        /// </summary>
        private void OnDialogCancel()
        {
            ContinueDialogVisible = false;
            localStore.RemoveItemAsync(storageKey);
            errorMessage = "";
        }

        /// <summary>
        /// Only index 0 has a check here: moving on from the first step calls its Validate, and
        /// every other step advances without a call from this page.
        /// </summary>
        public async Task WizardNextHandler()
        {
            switch (discountWizard.ActiveStepIx)
            {
                case 0:
                    StepOne.Validate();
                    break;
            }
        }
        /// <summary>
        /// Takes the model from the current state to the API in one post. Every exit path stops the
        /// spinner and turns the tabs back on.
        /// </summary>
        public async Task WizardFinishedHandler()
        {
            // Tabs are disabled while the request runs so the steps cannot be switched mid-submit.
            discountWizard.TabsActive = false;
            StartSpinner();
            HttpResponseMessage response;
            try
            {
                // Sends WizardModel as JSON to uriPostWizardData together with tokenString. Only
                // HttpRequestException and TaskCanceledException are caught here; any other
                // exception leaves the spinner running and the tabs disabled.
                response = await Http.PostAsJsonAsync<CreateDiscountWizardModel>(uriPostWizardData, WizardModel, tokenString);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                errorMessage = Local["DOCUMENT_TYPE_ERROR_MESSAGE"];
                StopSpinner();
                discountWizard.TabsActive = true;
                return;
            }
            using HttpResponseMessage rsp = response;
            // The using declaration disposes the response when the method returns, on both
            // branches.
            if (rsp.IsSuccessStatusCode)
            {
                // The draft is removed before the model is reset. The model is then cleared by
                // copying from a fresh instance rather than being replaced, which keeps the shared
                // reference intact.
                await localStore.RemoveItemAsync(storageKey);
                CreateDiscountWizardModel newObj = new CreateDiscountWizardModel();
                WizardModel.CopyFrom(newObj);
                discountWizard.GoToStart();
                errorMessage = "";
                StopSpinner();
                discountWizard.TabsActive = true;
                // Navigates to the discount list as a client-side route change, without forcing a
                // page reload.
                NavManager.NavigateTo("discounts", false);
            }
            else
            {
                // A non-success status keeps the entered data and the draft; only a message is
                // shown. A network failure or timeout of the call itself is handled above in the
                // same way.
                errorMessage = Local["DOCUMENT_TYPE_ERROR_MESSAGE"];
                StopSpinner();
                discountWizard.TabsActive = true;
            }
        }
    }
}
