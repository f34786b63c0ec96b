/*
 * Admin panel card with a dropdown for picking an action group. When the sales list group is
 * selected, it hosts PowerEditorSalesList for SalesListUid. A parent drives it through
 * OpenPowerEditor, which shows the card, preselects that group and hides the dropdown block. When
 * the child signals it is finished, ResetPowerEditor tells the parent through FinishAction and
 * sets the selection back to None. Hide controls the whole card; HideModules controls only the
 * dropdown block.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace B2BAdmin50.Components;

[Authorize]
public class PowerEditor : ComponentBase
{
    [Inject]
    IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Option values are rendered as these member names, and OnChangeStep01 parses the selected
    /// name back into the enum.
    /// </summary>
    public enum enActionGroups
    {
        None,
        AdminSalesItems,
        AdminClients,
        PowerEditorSalesList,
    }

    /// <summary>
    /// Starts true, so the card stays hidden until OpenPowerEditor is called.
    /// </summary>
    public bool Hide { get; set; } = true;

    public bool HideModules { get; set; }

    [Parameter]
    public EventCallback<bool> FinishAction { get; set; }

    /// <summary>
    /// Setter-only property. Assigning it raises FinishAction with the assigned value and blocks
    /// until the callback's task completes.
    /// </summary>
    public bool FinishPowerEditorAction
    {
        set => FinishAction.InvokeAsync(value).Wait();
    }

    public enActionGroups? ActionGroups { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        // Blazor writes the hidden attribute when the bool is true and leaves it out when false.
        builder.AddAttribute(2, "hidden", Hide);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "hidden", HideModules);
        builder.AddMarkupContent(5, "<div class=\"card-header\"><h4 class=\"card-title\">Odaberi grupu</h4></div>\n            ");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-content");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "card-body card-dashboard");
        builder.AddMarkupContent(10, "<p class=\"card-text\"></p>\n                    ");
        builder.OpenElement(11, "select");
        builder.AddAttribute(12, "class", "form-control");
        builder.AddAttribute(13, "id", "step01");
        builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeStep01));
        // ActionGroups is null until something sets it, so at first the select has no value bound.
        builder.AddAttribute(15, "value", (object)ActionGroups);
        builder.OpenElement(16, "option");
        builder.AddAttribute(17, "value", (object)enActionGroups.None);
        builder.AddContent(18, "--- Odaberi ---");
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n                        ");
        builder.OpenElement(20, "option");
        builder.AddAttribute(21, "value", (object)enActionGroups.AdminSalesItems);
        builder.AddContent(22, "Administracija proizvoda");
        builder.CloseElement();
        builder.AddMarkupContent(23, "\n                        ");
        builder.OpenElement(24, "option");
        builder.AddAttribute(25, "value", (object)enActionGroups.AdminClients);
        builder.AddContent(26, "Administracija klijenata");
        builder.CloseElement();
        builder.AddMarkupContent(27, "\n                        ");
        builder.OpenElement(28, "option");
        builder.AddAttribute(29, "value", (object)enActionGroups.PowerEditorSalesList);
        builder.AddContent(30, "Administracija lista proizvoda");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // The child editor is mounted only while this group is selected. Changing the group
        // removes the child along with its state.
        if (ActionGroups == enActionGroups.PowerEditorSalesList)
        {
            builder.OpenComponent<PowerEditorSalesList>(31);
            builder.AddAttribute(32, "FinishAdministration", EventCallback.Factory.Create<bool>(this, ResetPowerEditor));
            builder.AddAttribute(33, "ListUid", SalesListUid);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void OnChangeStep01(ChangeEventArgs e)
    {
        Console.WriteLine("OnChangeStep01");
        // An empty value is ignored. A name that is not an enum member makes Enum.Parse throw. For
        // example, the value "PowerEditorSalesList" sets ActionGroups to that member, and the
        // re-render mounts the child editor.
        if (!string.IsNullOrEmpty(e.Value.ToString()))
        {
            ActionGroups = (enActionGroups)Enum.Parse(typeof(enActionGroups), e.Value.ToString());
            Console.WriteLine(ActionGroups);
            StateHasChanged();
        }
    }

    private void ResetPowerEditor()
    {
        // The parent is notified first and blocks until its handler finishes. Only then does
        // resetting to None remove the child editor.
        FinishPowerEditorAction = true;
        ActionGroups = enActionGroups.None;
        StateHasChanged();
    }

    public Guid? SalesListUid { get; set; }

    /// <summary>
    /// A non-null uid always makes the card visible. A null uid toggles it, so two calls in a row
    /// with null show the card and then hide it again. In both cases the sales list group is
    /// selected and the dropdown block is hidden.
    /// </summary>
    public void OpenPowerEditor(Guid? ListUid)
    {
        if (ListUid != null)
        {
            Hide = false;
        }
        else
        {
            Hide = !Hide;
        }
        ActionGroups = enActionGroups.PowerEditorSalesList;
        HideModules = true;
        SalesListUid = ListUid;

        StateHasChanged();
    }
}
