// Stand-in for Syncfusion.Blazor.QueryBuilder (not served by any registry): a query builder that
// edits its rules as plain rows (field, operator, value) and returns them as a RuleModel or a
// Query; written from the app's callers.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.QueryBuilder
{
    public enum ColumnType { String, Number, Date, Boolean }

    /// <summary>A group of rules (Condition, Not, Rules) or one rule (Field, Label, Operator, Type, Value).</summary>
    public class RuleModel
    {
        public string Condition { get; set; }
        public string Field { get; set; }
        public string Label { get; set; }
        public bool? Not { get; set; }
        public string Operator { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
        public List<RuleModel> Rules { get; set; }
    }

    public class RuleChangeEventArgs
    {
        public RuleModel Rule { get; set; }
    }

    internal interface IQueryBuilder
    {
        void AddColumn(QueryBuilderColumn column);
    }

    /// <summary>
    /// Unlike Syncfusion's SfQueryBuilder, which lets the user add nested groups, this stub's
    /// markup only adds, edits and removes the rules of one flat group; nested Rules still pass
    /// through GetRules, SetRules and GetDataManagerQuery.
    /// </summary>
    public class SfQueryBuilder<TValue> : ComponentBase, IQueryBuilder
    {
        /// <summary>
        /// Syncfusion's builder also offers operators such as between, in and isnull; this stub
        /// offers only these nine, whatever the column type.
        /// </summary>
        private static readonly string[] Operators = { "equal", "notequal", "contains", "startswith", "endswith", "greaterthan", "greaterthanorequal", "lessthan", "lessthanorequal" };

        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<QueryBuilderColumn> Columns { get; } = new();
        internal QueryBuilderEvents<TValue> Events { get; set; }
        private List<RuleModel> rules = new();
        private string condition = "and";
        private bool not;

        void IQueryBuilder.AddColumn(QueryBuilderColumn column)
        {
            if (Columns.Contains(column)) return;
            Columns.Add(column);
            InvokeAsync(StateHasChanged);
        }

        public RuleModel GetRules() => new() { Condition = condition, Not = not, Rules = rules.Select(Copy).ToList() };

        private static RuleModel Copy(RuleModel rule) => new()
        {
            Condition = rule.Condition, Field = rule.Field, Label = rule.Label, Not = rule.Not, Operator = rule.Operator,
            Type = rule.Type, Value = rule.Value, Rules = rule.Rules?.Select(Copy).ToList(),
        };

        public void SetRules(List<RuleModel> newRules, string newCondition, bool newNot)
        {
            rules = (newRules ?? new List<RuleModel>()).Select(Copy).ToList();
            condition = newCondition ?? "and";
            not = newNot;
            InvokeAsync(StateHasChanged);
        }

        public void Reset() => SetRules(null, "and", false);

        /// <summary>The rules as a Query: one filter per rule, joined by the group's condition.</summary>
        public Query GetDataManagerQuery(RuleModel rule = null)
        {
            var query = new Query();
            var filter = ToFilter(rule ?? GetRules());
            if (filter != null) query.Where(new List<WhereFilter> { filter });
            return query;
        }

        private static WhereFilter ToFilter(RuleModel rule)
        {
            if (rule.Rules == null) return string.IsNullOrEmpty(rule.Field) ? null : new WhereFilter { Field = rule.Field, Operator = rule.Operator ?? "equal", value = rule.Value, IgnoreCase = true };
            var parts = rule.Rules.Select(ToFilter).Where(f => f != null).ToList();
            return parts.Count == 0 ? null : new WhereFilter { IsComplex = true, Condition = rule.Condition ?? "and", predicates = parts };
        }

        /// <summary>There is no DataSource to filter: the builder's rows come from its caller, so this is empty.</summary>
        public IEnumerable<TValue> GetFilteredRecords() => Enumerable.Empty<TValue>();

        private async Task Changed(RuleModel rule)
        {
            if (Events?.RuleChanged.HasDelegate == true) await Events.RuleChanged.InvokeAsync(new RuleChangeEventArgs { Rule = rule });
        }

        private static object Parse(QueryBuilderColumn column, string text) => column?.Type switch
        {
            ColumnType.Number => decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var number) ? number : null,
            ColumnType.Date => DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null,
            ColumnType.Boolean => bool.TryParse(text, out var flag) ? flag : null,
            _ => text,
        };

        private Task SetField(RuleModel rule, string field)
        {
            var column = Columns.FirstOrDefault(c => c.Field == field);
            rule.Field = field;
            rule.Label = column?.Label ?? field;
            rule.Type = column?.Type.ToString();
            return Changed(rule);
        }

        private void Select(RenderTreeBuilder b, string css, IEnumerable<(string Value, string Text)> options, string current, Func<string, Task> onChange)
        {
            b.OpenElement(0, "select");
            b.AddAttribute(1, "class", css + " form-control form-control-sm d-inline-block w-auto");
            b.AddAttribute(2, "value", current);
            b.AddAttribute(3, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => onChange(e.Value as string)));
            foreach (var (value, text) in options)
            {
                b.OpenElement(4, "option");
                b.AddAttribute(5, "value", value);
                b.AddAttribute(6, "selected", value == current);
                b.AddContent(7, text);
                b.CloseElement();
            }
            b.CloseElement();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfQueryBuilder<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-query-builder");
            Select(builder, "e-condition", new[] { ("and", "AND"), ("or", "OR") }, condition, value => { condition = value; return Changed(null); });
            foreach (var rule in rules.ToList())
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "e-rule-container");
                Select(builder, "e-rule-field", new[] { ("", "") }.Concat(Columns.Select(c => (c.Field, c.Label ?? c.Field))), rule.Field, field => SetField(rule, field));
                Select(builder, "e-rule-operator", Operators.Select(o => (o, o)), rule.Operator, op => { rule.Operator = op; return Changed(rule); });
                // Every column type gets a plain text input here, where Syncfusion shows a numeric
                // box, date picker or checkbox by column type; the text is converted by Parse on
                // change.
                builder.OpenElement(8, "input");
                builder.AddAttribute(9, "class", "e-rule-value form-control form-control-sm d-inline-block w-auto");
                builder.AddAttribute(10, "value", rule.Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : rule.Value?.ToString());
                builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                {
                    rule.Value = Parse(Columns.FirstOrDefault(c => c.Field == rule.Field), e.Value as string);
                    return Changed(rule);
                }));
                builder.CloseElement();
                builder.OpenElement(12, "button");
                builder.AddAttribute(13, "type", "button");
                builder.AddAttribute(14, "class", "e-btn btn btn-sm e-removerule");
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { rules.Remove(rule); return Changed(rule); }));
                builder.AddContent(16, "×");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenElement(17, "button");
            builder.AddAttribute(18, "type", "button");
            builder.AddAttribute(19, "class", "e-btn btn btn-sm e-addrule");
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                var rule = new RuleModel { Operator = "equal" };
                rules.Add(rule);
                return SetField(rule, Columns.FirstOrDefault()?.Field);
            }));
            builder.AddContent(21, "+ Rule");
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public class QueryBuilderColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class QueryBuilderColumn : ComponentBase
    {
        [CascadingParameter] private IComponent Parent { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        /// <summary>
        /// Format is accepted but never read here, whereas Syncfusion applies it when showing a
        /// column's number or date values.
        /// </summary>
        [Parameter] public string Format { get; set; }

        protected override void OnInitialized() => (Parent as IQueryBuilder)?.AddColumn(this);
    }

    public class QueryBuilderEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfQueryBuilder<TValue> Builder { get; set; }
        [Parameter] public EventCallback<RuleChangeEventArgs> RuleChanged { get; set; }
        protected override void OnParametersSet() { if (Builder != null) Builder.Events = this; }
    }
}
