// Stand-in for Syncfusion.Blazor.Charts (not served by any registry): charts and accumulation
// (pie) charts render each series' points as a plain SVG of bars or a line and a table of X/Y
// values with the data label template; written from the app's callers.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Charts
{
    public enum ChartSeriesType { Line, Column, Bar }
    /// <summary>The kind of the X axis values (the app always writes it fully qualified).</summary>
    public enum ValueType { Double, Category, DateTime }
    public enum LegendPosition { Auto, Top, Right, Bottom, Left }
    public enum AccumulationLabelPosition { Inside, Outside }

    public class ChartDataPointInfo
    {
        public object X { get; set; }
        public object Y { get; set; }
    }

    /// <summary>Shared parts of the two charts: their series and how they render.</summary>
    public abstract class ChartBase : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<SeriesBase> Series { get; } = new();

        internal void Add(SeriesBase series)
        {
            if (!Series.Contains(series)) Series.Add(series);
            InvokeAsync(StateHasChanged);
        }

        internal void Remove(SeriesBase series) { Series.Remove(series); InvokeAsync(StateHasChanged); }

        protected void RenderChart(RenderTreeBuilder builder, string css, string title, string height)
        {
            builder.OpenComponent<CascadingValue<ChartBase>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", css);
            if (!string.IsNullOrEmpty(title))
            {
                builder.OpenElement(6, "h6");
                builder.AddContent(7, title);
                builder.CloseElement();
            }
            foreach (var series in Series) series.Render(builder, height);
            builder.CloseElement();
        }
    }

    public class SfChart : ChartBase
    {
        [Parameter] public string Height { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderChart(builder, "e-chart", null, Height);
    }

    public class SfAccumulationChart : ChartBase
    {
        [Parameter] public bool EnableAnimation { get; set; }
        [Parameter] public bool EnableSmartLabels { get; set; }
        [Parameter] public string Title { get; set; }
        /// <summary>
        /// EnableAnimation and EnableSmartLabels are accepted but change nothing here; Syncfusion
        /// animates the series and rearranges overlapping labels.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderChart(builder, "e-accumulationchart", Title, null);
    }

    /// <summary>A series: its points are the XName/YName fields of its DataSource's rows.</summary>
    public abstract class SeriesBase : ComponentBase, IDisposable
    {
        [CascadingParameter] private ChartBase Chart { get; set; }
        [Parameter] public IEnumerable<object> DataSource { get; set; }
        [Parameter] public string XName { get; set; }
        [Parameter] public string YName { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal RenderFragment<ChartDataPointInfo> LabelTemplate { get; set; }
        internal virtual string Caption => null;
        internal virtual bool IsLine => false;

        protected override void OnInitialized() => Chart?.Add(this);
        public void Dispose() => Chart?.Remove(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SeriesBase>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        private static double Number(object value) => value is IConvertible c ? c.ToDouble(CultureInfo.InvariantCulture) : 0;

        internal void Render(RenderTreeBuilder builder, string height)
        {
            var points = (DataSource ?? Enumerable.Empty<object>())
                .Select(row => new ChartDataPointInfo { X = FieldValue.Get(row, XName), Y = FieldValue.Get(row, YName) }).ToList();
            // Bars and line points scale against the largest absolute Y, so Y values of -10 and 5
            // draw 150 and 75 units tall, both upward from the bottom; Syncfusion plots negative
            // values below a zero line.
            var max = points.Select(p => Math.Abs(Number(p.Y))).DefaultIfEmpty(0).Max();
            const double width = 400, chartHeight = 150;
            builder.OpenElement(0, "figure");
            builder.AddAttribute(1, "class", "e-series");
            builder.OpenElement(2, "svg");
            builder.AddAttribute(3, "viewBox", $"0 0 {width} {chartHeight}");
            builder.AddAttribute(4, "style", $"width:100%;max-height:{height ?? "200px"}");
            var step = points.Count == 0 ? 0 : width / points.Count;
            string Y(ChartDataPointInfo p) => (chartHeight - (max == 0 ? 0 : Math.Abs(Number(p.Y)) / max * chartHeight)).ToString("0.##", CultureInfo.InvariantCulture);
            if (IsLine)
            {
                builder.OpenElement(5, "polyline");
                builder.AddAttribute(6, "fill", "none");
                builder.AddAttribute(7, "stroke", "currentColor");
                builder.AddAttribute(8, "points", string.Join(' ', points.Select((p, i) => (i * step + step / 2).ToString("0.##", CultureInfo.InvariantCulture) + "," + Y(p))));
                builder.CloseElement();
            }
            else
            {
                // Column and Bar series both draw vertical rectangles filling 0.8 of each slot,
                // ignoring ColumnWidth; in Syncfusion a Bar series runs horizontally.
                for (var i = 0; i < points.Count; i++)
                {
                    builder.OpenElement(9, "rect");
                    builder.AddAttribute(10, "x", (i * step + step * 0.1).ToString("0.##", CultureInfo.InvariantCulture));
                    builder.AddAttribute(11, "width", (step * 0.8).ToString("0.##", CultureInfo.InvariantCulture));
                    builder.AddAttribute(12, "y", Y(points[i]));
                    builder.AddAttribute(13, "height", (chartHeight - double.Parse(Y(points[i]), CultureInfo.InvariantCulture)).ToString("0.##", CultureInfo.InvariantCulture));
                    builder.AddAttribute(14, "fill", "currentColor");
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.OpenElement(15, "table");
            builder.AddAttribute(16, "class", "table table-sm e-series-points");
            if (Caption != null)
            {
                builder.OpenElement(17, "caption");
                builder.AddContent(18, Caption);
                builder.CloseElement();
            }
            foreach (var point in points)
            {
                builder.OpenElement(19, "tr");
                builder.OpenElement(20, "td");
                builder.AddContent(21, Convert.ToString(point.X, CultureInfo.CurrentCulture));
                builder.CloseElement();
                builder.OpenElement(22, "td");
                builder.AddContent(23, Convert.ToString(point.Y, CultureInfo.CurrentCulture));
                builder.CloseElement();
                // A visible data label's template fills a table cell beside each point, rather
                // than being drawn at the point on the chart as in Syncfusion.
                if (LabelTemplate != null)
                {
                    builder.OpenElement(24, "td");
                    builder.AddContent(25, LabelTemplate(point));
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public class ChartSeries : SeriesBase
    {
        [Parameter] public ChartSeriesType Type { get; set; }
        [Parameter] public double ColumnWidth { get; set; }
        internal override bool IsLine => Type == ChartSeriesType.Line;
    }

    /// <summary>
    /// An accumulation series draws the same bars as a column chart, not pie slices, and its
    /// explode, radius and angle parameters have no effect, unlike Syncfusion's.
    /// </summary>
    public class AccumulationChartSeries : SeriesBase
    {
        [Parameter] public string Name { get; set; }
        [Parameter] public bool Explode { get; set; }
        [Parameter] public double ExplodeIndex { get; set; }
        [Parameter] public string ExplodeOffset { get; set; }
        [Parameter] public string InnerRadius { get; set; }
        [Parameter] public string Radius { get; set; }
        [Parameter] public double StartAngle { get; set; }
        [Parameter] public double EndAngle { get; set; }
        internal override string Caption => Name;
    }

    /// <summary>A child that only renders its children (series collections, markers).</summary>
    public abstract class ChartContainer : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class ChartSeriesCollection : ChartContainer { }
    public class AccumulationChartSeriesCollection : ChartContainer { }
    public class ChartMarker : ChartContainer { }

    public class ChartDataLabel : ComponentBase
    {
        [CascadingParameter] private SeriesBase Series { get; set; }
        [Parameter] public bool Visible { get; set; }
        [Parameter] public RenderFragment<ChartDataPointInfo> Template { get; set; }
        protected override void OnParametersSet() { if (Series != null) Series.LabelTemplate = Visible ? Template : null; }
    }

    /// <summary>
    /// These settings and the axis, tooltip and legend components below are accepted but render
    /// nothing and change nothing; in Syncfusion they place data labels, set the axis type, show
    /// tooltips and show a legend.
    /// </summary>
    public class AccumulationDataLabelSettings : ComponentBase
    {
        [Parameter] public string Name { get; set; }
        [Parameter] public bool Visible { get; set; }
        [Parameter] public AccumulationLabelPosition Position { get; set; }
    }

    public class ChartPrimaryXAxis : ComponentBase
    {
        [Parameter] public ValueType ValueType { get; set; }
    }

    public class ChartTooltipSettings : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
    }

    public class ChartLegendSettings : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
    }

    public class AccumulationChartTooltipSettings : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
    }

    public class AccumulationChartLegendSettings : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public LegendPosition Position { get; set; }
    }
}
