// Stand-in for Syncfusion.Blazor.Navigations (not served by any registry): toolbar items and their
// click args, tabs that switch their items, and a tree view of nested lists; written from the
// app's callers.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations
{
    public class ItemModel
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string TooltipText { get; set; }
        public string PrefixIcon { get; set; }
        public bool Disabled { get; set; }
    }

    public class ClickEventArgs
    {
        public ItemModel Item { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Tabs: a strip of the items' headers and the selected item's content.</summary>
    public class SfTab : ComponentBase
    {
        [Parameter] public int SelectedItem { get; set; }
        [Parameter] public EventCallback<int> SelectedItemChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<TabItem> Items { get; } = new();

        internal void Add(TabItem item)
        {
            if (!Items.Contains(item)) Items.Add(item);
            InvokeAsync(StateHasChanged);
        }

        internal void Remove(TabItem item) { Items.Remove(item); InvokeAsync(StateHasChanged); }
        internal void Refresh() => InvokeAsync(StateHasChanged);

        /// <summary>
        /// A click here just sets the index and raises SelectedItemChanged. Syncfusion's tabs also
        /// raise Selecting, whose Cancel can stop the switch, and Selected; neither exists in this
        /// stub.
        /// </summary>
        private async Task Select(int index)
        {
            SelectedItem = index;
            await SelectedItemChanged.InvokeAsync(index);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfTab>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-tab");
            builder.OpenElement(6, "ul");
            builder.AddAttribute(7, "class", "e-tab-header nav nav-tabs");
            builder.AddAttribute(8, "role", "tablist");
            for (var i = 0; i < Items.Count; i++)
            {
                var index = i;
                builder.OpenElement(9, "li");
                builder.AddAttribute(10, "class", "nav-item");
                builder.OpenElement(11, "a");
                builder.AddAttribute(12, "role", "tab");
                builder.AddAttribute(13, "href", "javascript:void(0)");
                builder.AddAttribute(14, "class", "e-toolbar-item nav-link" + (index == SelectedItem ? " e-active active" : ""));
                builder.AddAttribute(15, "aria-selected", index == SelectedItem);
                builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(index)));
                builder.AddContent(17, Items[i].HeaderText);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "e-content tab-content");
            builder.AddAttribute(20, "role", "tabpanel");
            if (SelectedItem >= 0 && SelectedItem < Items.Count)
            {
                builder.OpenElement(21, "div");
                builder.SetKey(Items[SelectedItem]);
                builder.AddAttribute(22, "class", "e-item tab-pane active");
                builder.AddContent(23, Items[SelectedItem].ContentTemplate);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public class TabItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class TabItem : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfTab Tab { get; set; }
        /// <summary>Holds the item's TabHeader.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }

        internal string HeaderText { get; set; }

        protected override void OnInitialized() => Tab?.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<TabItem>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        internal void SetHeader(string text)
        {
            if (HeaderText == text) return;
            HeaderText = text;
            Tab?.Refresh();
        }

        public void Dispose() => Tab?.Remove(this);
    }

    public class TabHeader : ComponentBase
    {
        [CascadingParameter] private TabItem Item { get; set; }
        [Parameter] public string Text { get; set; }
        protected override void OnParametersSet() => Item?.SetHeader(Text);
    }

    /// <summary>The node of a tree view event: the values of its Id and Text fields.</summary>
    public class NodeData
    {
        public string Id { get; set; }
        public string Text { get; set; }
    }

    public class NodeExpandEventArgs
    {
        public NodeData NodeData { get; set; }
    }

    /// <summary>A tree of nested lists built from the field settings' DataSource (Id, ParentID, Text, HasChildren).</summary>
    public class SfTreeView<TValue> : ComponentBase
    {
        /// <summary>
        /// FullRowSelect is never read here: only the text span of a node selects it, whatever the
        /// value, unlike Syncfusion, where the parameter decides whether the whole row selects.
        /// </summary>
        [Parameter] public bool FullRowSelect { get; set; }
        [Parameter] public string[] SelectedNodes { get; set; }
        [Parameter] public EventCallback<string[]> SelectedNodesChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal TreeViewFieldsSettings<TValue> Fields { get; set; }
        internal TreeViewEvents<TValue> Events { get; set; }
        private readonly HashSet<string> expanded = new();

        internal void Refresh() => InvokeAsync(StateHasChanged);

        private string Id(TValue item) => FieldValue.Text(item, Fields.Id);
        private string Parent(TValue item) => FieldValue.Text(item, Fields.ParentID);

        private async Task Toggle(TValue item)
        {
            var id = Id(item);
            // Collapsing only drops the id and raises nothing, unlike Syncfusion, which raises
            // NodeCollapsing and NodeCollapsed.
            if (!expanded.Remove(id))
            {
                // The stub's NodeExpandEventArgs has no Cancel, so the node always expands once
                // the handler returns. Syncfusion's NodeExpanding args carry Cancel to stop the
                // expansion.
                if (Events?.NodeExpanding.HasDelegate == true)
                    await Events.NodeExpanding.InvokeAsync(new NodeExpandEventArgs { NodeData = new NodeData { Id = id, Text = FieldValue.Text(item, Fields.Text) } });
                expanded.Add(id);
            }
        }

        private async Task Select(TValue item)
        {
            // Selection always becomes exactly this one id and raises only SelectedNodesChanged.
            // Syncfusion also raises NodeSelecting and NodeSelected and can keep several selected
            // nodes.
            SelectedNodes = new[] { Id(item) };
            await SelectedNodesChanged.InvokeAsync(SelectedNodes);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfTreeView<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-treeview");
            var items = Fields?.DataSource ?? new List<TValue>();
            var ids = items.Select(Id).ToHashSet();
            RenderLevel(builder, items, items.Where(i => string.IsNullOrEmpty(Parent(i)) || !ids.Contains(Parent(i))).ToList());
            builder.CloseElement();
        }

        private void RenderLevel(RenderTreeBuilder builder, List<TValue> all, List<TValue> level)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "e-list-parent");
            foreach (var item in level)
            {
                var id = Id(item);
                var children = all.Where(i => Parent(i) == id).ToList();
                var hasChildren = children.Count > 0 || FieldValue.Get(item, Fields.HasChildren) is true;
                var selected = SelectedNodes?.Contains(id) == true;
                builder.OpenElement(2, "li");
                builder.AddAttribute(3, "class", "e-list-item" + (selected ? " e-active" : ""));
                builder.AddAttribute(4, "data-uid", id);
                if (hasChildren)
                {
                    builder.OpenElement(5, "span");
                    builder.AddAttribute(6, "class", "e-icons " + (expanded.Contains(id) ? "e-icon-collapsible" : "e-icon-expandable"));
                    builder.AddAttribute(7, "style", "cursor:pointer");
                    builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle(item)));
                    builder.AddContent(9, expanded.Contains(id) ? "▾ " : "▸ ");
                    builder.CloseElement();
                }
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "e-list-text" + (selected ? " font-weight-bold" : ""));
                builder.AddAttribute(12, "style", "cursor:pointer");
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(item)));
                builder.AddContent(14, FieldValue.Text(item, Fields.Text));
                builder.CloseElement();
                if (hasChildren && expanded.Contains(id)) RenderLevel(builder, all, children);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class TreeViewFieldsSettings<TValue> : ComponentBase
    {
        [CascadingParameter] private SfTreeView<TValue> Tree { get; set; }
        [Parameter] public List<TValue> DataSource { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string ParentID { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string HasChildren { get; set; }

        protected override void OnParametersSet()
        {
            if (Tree == null) return;
            var first = Tree.Fields == null;
            Tree.Fields = this;
            if (first) Tree.Refresh();
        }
    }

    public class TreeViewEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfTreeView<TValue> Tree { get; set; }
        [Parameter] public EventCallback<NodeExpandEventArgs> NodeExpanding { get; set; }
        protected override void OnParametersSet() { if (Tree != null) Tree.Events = this; }
    }
}
