/*
 * Declares the enumerations, event delegates and small helper types shared by the panel and its
 * components. These include the alignment, break and visibility values the layout reads, the flags
 * that choose what persistence leaves out, and the item types the editor can create. NativeMethods
 * releases mouse capture by walking every open form's control tree, and the remaining static
 * classes hold message format strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Collapsed hides an element only at run time on a panel; in the designer it stays shown.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum BreakType
    {
        None,
        /// <summary>
        /// Row makes the panel start a new layout row after the component.
        /// </summary>
        Row
    }

    /// <summary>
    /// In layout, Spread fills the available space, Center and Far shift the element, and NotSet,
    /// Near and Spread give no offset.
    /// </summary>
    public enum InputContentAlignment
    {
        NotSet = 0,
        Near = 1,
        Center = 2,
        Far = 4,
        Spread = 8
    }

    /// <summary>
    /// Declaration order matters: the panel offers Enum.GetValues order, and its default index 0
    /// picks InputTextBox.
    /// </summary>
    internal enum NewItemType
    {
        InputTextBox, InputComboBox, InputDatePicker, InputTimePicker, InputNumericBox, InputMaskedTextBox,
        InputDataNavigator, InputGroupHeader, InputControlHost, InputSplitButton, InputOption, InputMenu,
        InputButton, InputCheckBox, InputHtmlLabel, InputImage, InputLabel, InputProgressBar, InputRadioButton,
        InputSeparator, InputTrackBar
    }

    /// <summary>
    /// Bit flags that combine; None excludes nothing when state is saved or loaded.
    /// </summary>
    [Flags]
    internal enum PersistExcludeFlags
    {
        None = 0,
        Text = 1,
        DisableOnNoData = 2,
        Font = 4,
        TabStop = 8,
        Break = 16,
        Height = 32,
        Width = 64,
        Padding = 128
    }

    public enum InputComboBoxStyle
    {
        DropDown,
        DropDownList
    }

    public enum InputAutoCompleteMode
    {
        None,
        Append
    }

    public enum InputDateFormat
    {
        ShortDate,
        LongDate,
        MonthDay,
        YearMonth,
        Custom
    }

    public enum InputTimeFormat
    {
        ShortTime,
        LongTime,
        Custom
    }

    public enum InputNumberFormat
    {
        General,
        Currency,
        Decimal,
        Scientific,
        FixedPoint,
        Number,
        Percent,
        Hexadecimal,
        Custom
    }

    [Flags]
    public enum InputNavigatorItems
    {
        None = 0,
        Navigation = 1,
        Position = 2,
        Editing = 4,
        /// <summary>
        /// All is Navigation, Position and Editing together (1 + 2 + 4).
        /// </summary>
        All = 7
    }

    public enum InputNavigatorButton
    {
        MoveFirst,
        MovePrevious,
        MoveNext,
        MoveLast,
        AddNew,
        Delete,
        Edit,
        Apply,
        Cancel,
        Save,
        Reload
    }

    public enum InputImageAlignment
    {
        MiddleCenter
    }

    public enum InputImageScaling
    {
        Scale
    }

    public delegate void ContextMenuShowingEventHandler(object sender, ContextMenuShowingEventArgs e);
    public delegate void PrepareDateTimeFormatEventHandler(object sender, PrepareDateTimeFormatEventArgs e);
    public delegate void PrepareNumberFormatEventHandler(object sender, PrepareNumberFormatEventArgs e);
    public delegate void SpinButtonClickEventHandler(object sender, SpinButtonClickEventArgs e);
    public delegate void InputNavigatorEditingEventHandler(object sender, InputNavigatorEditingEventArgs e);
    public delegate void InputNavigatorErrorEventHandler(object sender, InputNavigatorErrorEventArgs e);
    public delegate void InputNavigatorClickEventHandler(object sender, InputNavigatorClickEventArgs e);

    internal class C1CategoryAttribute : CategoryAttribute
    {
        public C1CategoryAttribute(string category) : base(category) { }
        public C1CategoryAttribute(string key, string displayName) : base(displayName) { }
    }

    internal class C1DescriptionAttribute : DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string text) : base(text) { }
    }

    /// <summary>
    /// The panel gets Container from Component, so it needs no explicit member for it.
    /// </summary>
    internal interface IInputComponent
    {
        bool Initializing { get; }
        InputComponentCollection GetComponents();
        C1.Framework.ElementCollection GetElements();
        NewItemType[] GetEditorNewItemTypes();
        int GetDefaultNewTypeIndex();
        string GetEditorCaption();
        IContainer Container { get; }
    }

    internal static class NativeMethods
    {
        // There is no user32 here: the capture is taken back from whichever open control holds it.
        internal static void ReleaseCapture()
        {
            // Walks every open form and all their descendants, clearing capture on whichever
            // controls hold it.
            foreach (Form form in Application.OpenForms)
                ReleaseCapture(form);
        }

        private static void ReleaseCapture(Control control)
        {
            // Capture is written only when it is set, so controls without capture are left
            // untouched.
            if (control.Capture)
                control.Capture = false;
            foreach (Control child in control.Controls)
                ReleaseCapture(child);
        }
    }

    internal static class InputDefaults
    {
        /// <summary>
        /// Composite format string; {0} receives the unmatched text.
        /// </summary>
        internal static readonly string MismatchValueErrorText = "'{0}' does not match any item of the list.";
        internal static readonly string WrongPositionErrorText = InputConst.IncorrectPositionNumber;
    }

    internal static class StaticStringsLoc
    {
        /// <summary>
        /// Composite format string taking three arguments.
        /// </summary>
        internal static readonly string OutOfRange = "{0} is out of range: the value must be between {1} and {2}.";
    }
}

namespace C1.Win.C1InputPanel.Design
{
    internal class PositivePatternConverter : Int32Converter
    {
    }

    internal class NegativePatternConverter : Int32Converter
    {
    }
}

namespace C1.Win.C1InputPanel.Localization
{
    /// <summary>
    /// Constant message and label texts; those with {0} are composite format strings.
    /// </summary>
    internal static class Strings
    {
        internal static class Misc
        {
            internal const string AddNew = "Add New";
            internal const string ApplyChanges = "Apply Changes";
            internal const string CancelChanges = "Cancel Changes";
            internal const string ComboBoxCollectionEditor = "ComboBox Items Editor";
            internal const string DefaultItem = "Item";
            internal const string Delete = "Delete";
            internal const string Edit = "Edit";
            internal const string Group = "Group";
            internal const string IncorrectPositionNumber = "'{0}' is not a correct position number.";
            internal const string MoveFirst = "Move First";
            internal const string MoveLast = "Move Last";
            internal const string MoveNext = "Move Next";
            internal const string MovePrevious = "Move Previous";
            internal const string NoArgumentInCountLabel = "The count label format must contain the {0} placeholder.";
            internal const string OfX = "of {0}";
            internal const string ReloadData = "Reload Data";
            internal const string SaveData = "Save Data";
            internal const string SettingTextNotSupported = "This component does not support setting the Text property.";
            internal const string SplitButton = "Split Button";
            internal const string SplitButtonCollectionEditor = "Split Button Items Editor";
            internal const string UnknownComponentType = "Unknown component type: '{0}'.";
            internal const string UnsupportedDataSource = "The data source must be an IList or an IListSource.";
            internal const string ValueOutOfBounds = "{0} must be less than or equal to {1}.";
            internal const string ValueOutOfScope = "{0} must be greater than or equal to {1}.";
        }
    }
}
