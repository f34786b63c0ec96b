/*
 * Static helpers that render a ValidationMessage or a Syncfusion SfCheckBox whose generic type
 * argument is taken from the arguments passed in. A call such as
 * OpenComponent<ValidationMessage<TValue>> needs TValue written out, but a generic method lets C#
 * infer it from the expression or value. Each public numbered method serves one call site and
 * forwards its arguments unchanged to one of the two private builders. The seq arguments are the
 * render-tree sequence numbers of the component and of each of its parameters, used exactly as
 * given.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;

namespace __Blazor.B2BAdmin50.Components.ConfigSettings.ConfigSettingsView
{
    /// <summary>
    /// The generic-type helpers that the compiled markup ConfigSettingsView.razor.g.cs calls (the Razor
    /// compiler writes them beside the markup it compiles): each opens the component with the type
    /// taken from its bound value.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens ValidationMessage&lt;TValue&gt; at seq and sets For at seq0; TValue comes from the
        /// expression's type, so () =&gt; model.Name with a string Name gives
        /// ValidationMessage&lt;string&gt;.
        /// </summary>
        private static void ValidationMessage<TValue>(RenderTreeBuilder builder, int seq, int seq0, Expression<Func<TValue>> forValue)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(seq);
            // For is passed as an expression rather than a value because ValidationMessage uses it
            // to identify the field whose messages it shows.
            builder.AddComponentParameter(seq0, "For", forValue);
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens SfCheckBox&lt;TChecked&gt; and sets Label, Checked, CheckedChanged and
        /// CheckedExpression, each at its own sequence number. TChecked is inferred from isChecked,
        /// checkedChanged and checkedExpression together, so all three must agree: bool for a plain
        /// flag, bool? for a nullable one.
        /// </summary>
        private static void CheckBox<TChecked>(RenderTreeBuilder builder, int seq, int seq0, string label, int seq1, TChecked isChecked, int seq2, EventCallback<TChecked> checkedChanged, int seq3, Expression<Func<TChecked>> checkedExpression)
        {
            builder.OpenComponent<SfCheckBox<TChecked>>(seq);
            builder.AddComponentParameter(seq0, "Label", label);
            // Checked and CheckedChanged form a two-way binding: the callback receives the new
            // value, and the expression set below ties the box to its field for form validation.
            builder.AddComponentParameter(seq1, "Checked", isChecked);
            builder.AddComponentParameter(seq2, "CheckedChanged", checkedChanged);
            builder.AddComponentParameter(seq3, "CheckedExpression", checkedExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Entries are numbered 0 to 22; the suffix only tells call sites apart and does not change
        /// behavior. Validation messages and check boxes share one counter, so 10, 12 to 16 and 20
        /// are check boxes and the other sixteen are validation messages.
        /// </summary>
        public static void CreateValidationMessage_0<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_1<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_2<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_3<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_4<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_5<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_6<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_7<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_8<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_9<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        /// <summary>
        /// First check-box entry; its arguments (label, value, callback, expression, each after its
        /// sequence number) map one to one onto CheckBox.
        /// </summary>
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_10<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        /// <summary>
        /// Like the validation entries above, this passes its single expression straight to
        /// ValidationMessage.
        /// </summary>
        public static void CreateValidationMessage_11<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_12<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_13<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_14<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_15<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_16<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        public static void CreateValidationMessage_17<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_18<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateValidationMessage_19<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        public static void CreateSyncfusion_Blazor_Buttons_SfCheckBox_20<TChecked>(RenderTreeBuilder b, int seq, int seq0, string arg0, int seq1, TChecked arg1, int seq2, EventCallback<TChecked> arg2, int seq3, Expression<Func<TChecked>> arg3) => CheckBox(b, seq, seq0, arg0, seq1, arg1, seq2, arg2, seq3, arg3);
        public static void CreateValidationMessage_21<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
        /// <summary>
        /// Last numbered entry; all entries of one kind have identical bodies, so renaming or
        /// removing one only affects callers using that exact name.
        /// </summary>
        public static void CreateValidationMessage_22<TValue>(RenderTreeBuilder b, int seq, int seq0, Expression<Func<TValue>> arg0) => ValidationMessage(b, seq, seq0, arg0);
    }
}
