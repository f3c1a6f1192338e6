/*
 * Gathers the fixed sizes, timer intervals, z-index, layout version, numeric bounds and localized
 * message texts that the input panel code reads from one place. Most entries are compile-time
 * constants, so their values are copied into each place that uses them when that code is built.
 * The padding, message texts and floating-point bounds are static readonly fields instead, because
 * they are built from values that cannot be constants, and they are set up once when the class is
 * first initialized.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    internal static class InputConst
    {
        internal const int DefaultSymbolHeight = 8;
        internal const int DefaultBorderWidth = 16;
        internal const int DefaultEditBoxHeight = 40;
        internal const int DefaultEditBoxWidth = 100;
        internal const int DefaultMultiRowItemHeight = 30;
        internal const int InputElementZIndex = 9998;
        internal const int MinDescEditBoxWidth = 2;
        internal const int MinDescEditBoxHeight = 2;
        internal const int DefaultSymbolWidth = 8;
        internal const int DefaultDatePickRowHeight = 24;
        internal const int DefaultDatePickButtonWidth = 25;
        internal const int DefaultDatePickButtonHeight = 100;
        internal const int DefaultCalendarCellWidth = 50;
        internal const int DefaultCalendarAnimation = 500;
        internal const int DefaultCalendarMinWidth = 150;
        internal const int DefaultTimeDropDownHeight = 100;
        internal const int DefaultTimeDropDownRowHeight = 29;
        internal const int DefaultTimeDropDownWidth = 70;
        internal const int DefaultTimeDropDownButtonWidth = 100;
        internal const int DefaultTimeDropDownButtonHeight = 100;
        internal const int DefaultMenuSubItemWidth = 15;
        internal const int DefaultMenuSubItemHeight = 21;
        internal const int DefaultMenuSubItemPick = 100;
        internal const int DefaultMenuMinSubItems = 0;
        internal const int DefaultMenuMaxSubItems = 10;
        internal const int DefaultMenuMinItems = 0;
        internal const int DefaultMenuMaxItems = 106;

        internal const int DefaultLayoutVersion = 1;

        internal const int HotkeyID = 7;

        internal const int HyperlinkEventsTime = 300;
        internal const int SpinButtonHoverTimer = 80;
        internal const int DefaultDropDownAnimation = 500;
        internal const int DefaultScrollButtonHoverInterval = 150;

        internal const int DefaultScrollButtonRepeatTime = 250;
        internal const int DefaultScrollButtonRepeatInterval = 100;

        internal const int DefaultScrollFriction = 500;

        internal const int DetailTimerInterval = 5000;

        internal const int MinScrollingVelocity = 120;

        internal const int DefaultTimeLeapInterval = 10;
        internal const int DefaultTimeLeapSpeed = 0;

        internal const int DefaultDateLeapInterval = 500;
        internal const int DefaultDateLeapSpeed = 150;

        internal const int DefaultMenuMinPages = 1;
        internal const int DefaultMenuMaxPages = 5;
        internal const int DefaultMenuMinPage = 0;
        internal const int DefaultMenuFontSize = 22;
        internal const int DefaultSpinButtonWidth = 14;
        internal const int DefaultScrollButtonsHeight = 20;

        /// <summary>
        /// Decimal constants for the step, percent base and zero, so decimal arithmetic elsewhere
        /// can use them without conversions.
        /// </summary>
        internal const decimal DoubleStep = 1m;
        internal const decimal DoublePercent = 100m;
        internal const decimal DoubleZero = 0m;

        internal const long OneDecimalPointInTimeProperty = 1000000;
        internal const long RatioUpperScrollBound = 3200000;
        internal const long RatioLowerScrollBound = 1500000;

        /// <summary>
        /// Padding is a struct and cannot be const, so it is static readonly; new Padding(2) sets
        /// all four sides to 2.
        /// </summary>
        internal static readonly Padding DefaultBorders = new Padding(2);

        /// <summary>
        /// Read once during type initialization, so later changes to what these Localization
        /// properties return are not picked up by these fields.
        /// </summary>
        internal static readonly string ValueOutOfScope = Localization.Strings.Misc.ValueOutOfScope;
        internal static readonly string IncorrectPositionNumber = Localization.Strings.Misc.IncorrectPositionNumber;
        internal static readonly string ValueOutOfBounds = Localization.Strings.Misc.ValueOutOfBounds;
        internal static readonly string DefaultItem = Localization.Strings.Misc.DefaultItem;

        /// <summary>
        /// new decimal(-1, -1, -1, true, 0) is decimal.MinValue, the negative 96-bit extreme, so
        /// this holds the lowest value, about -7.9e28.
        /// </summary>
        internal static readonly double MinDoubleValue = Convert.ToDouble(new decimal(-1, -1, -1, true, 0));
        /// <summary>
        /// Uses the same 96-bit pattern as MinDoubleValue but with the sign flag false, which gives
        /// its positive counterpart. Converting the decimal to double or float rounds it to the
        /// nearest value those types can represent.
        /// </summary>
        internal static readonly double MaxDoubleValue = Convert.ToDouble(new decimal(-1, -1, -1, false, 0));
        internal static readonly float MinSingleValue = Convert.ToSingle(new decimal(-1, -1, -1, true, 0));
        internal static readonly float MaxSingleValue = Convert.ToSingle(new decimal(-1, -1, -1, false, 0));
    }
}
