// Stand-in for two Syncfusion names that the app's files use unqualified while importing two
// Syncfusion namespaces that both have them: FailureEventArgs (Syncfusion.Blazor.Grids and
// Syncfusion.Blazor.Inputs) and FilterType (Syncfusion.Blazor.Grids and Syncfusion.Blazor.DropDowns).
// One type serves both: C# finds a type of the global namespace before the types that a file's
// top-level using directives import, so these two are found by every file, whichever of the two
// namespaces it imports. (Razor files find FilterType through an alias in src/_Imports.razor.)

/// <summary>A failed grid action or upload; Error.Message / Error.InnerException.Message tell why.</summary>
public class FailureEventArgs
{
    public Exception Error { get; set; }
}

/// <summary>The members of <see cref="Syncfusion.Blazor.Grids.FilterType"/>, the one filter-type enum of grids and dropdowns.</summary>
public static class FilterType
{
    public const Syncfusion.Blazor.Grids.FilterType FilterBar = Syncfusion.Blazor.Grids.FilterType.FilterBar;
    public const Syncfusion.Blazor.Grids.FilterType Excel = Syncfusion.Blazor.Grids.FilterType.Excel;
    public const Syncfusion.Blazor.Grids.FilterType Menu = Syncfusion.Blazor.Grids.FilterType.Menu;
    public const Syncfusion.Blazor.Grids.FilterType StartsWith = Syncfusion.Blazor.Grids.FilterType.StartsWith;
}
