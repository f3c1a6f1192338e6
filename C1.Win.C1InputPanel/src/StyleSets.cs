/*
 * Holds the per-slot values of an InputStyle in one set per kind: brushes, colours, integer
 * constants, boolean flags, font changes and glyph images. Each set sizes its arrays from the
 * member count of its enum and indexes them by the enum value cast to int. Setters that change a
 * value notify the owning InputStyle through OnChanged, while the internal Clear methods wipe a
 * set in bulk without notifying. Brushes, fonts and recoloured glyph images are built lazily on
 * first request and cached, and a change to the underlying value disposes or drops the cached
 * object so the next request rebuilds it. The private source classes hand out IBrushSource views
 * that read a slot's current state on every call.
 */
namespace C1.Win.C1InputPanel {
    /// <summary>
    /// Each slot can be filled from one of three sources kept in parallel arrays: a plain colour, a
    /// GDI+ brush or a theme brush. Setting one source resets the other two for that slot, though
    /// SetBrush still records a SolidBrush's colour. Brushes in the brushes array belong to the set
    /// and are disposed when replaced or cleared.
    /// </summary>
    public class StyleBrushSet {
        private static string[] brushNames;
        private static int brushCount;
        private InputStyle owner;
        private System.Drawing.Color[] colors;
        private C1.Win.C1Themes.Shared.ThemeBrush[] themeBrushes;
        private System.Drawing.Brush[] brushes;
        /// <summary>
        /// The slot count equals the number of StyleBrush names, so indexing by the cast member
        /// assumes members run from 0 upward without gaps.
        /// </summary>
        static StyleBrushSet() {
            brushNames = System.Enum.GetNames(typeof(StyleBrush));
            brushCount = brushNames.Length;
        }
        /// <summary>
        /// Every slot starts with Color.Empty, no theme brush and no cached brush.
        /// </summary>
        internal StyleBrushSet(InputStyle style) {
            owner = style;
            this.colors = new System.Drawing.Color[brushCount];
            themeBrushes = new C1.Win.C1Themes.Shared.ThemeBrush[brushCount];
            brushes = new System.Drawing.Brush[brushCount];
        }
        /// <summary>
        /// The source keeps this set and the slot index rather than a snapshot, so a later SetColor
        /// or SetThemeBrush shows up in brushes it hands out afterwards.
        /// </summary>
        internal C1.Framework.IBrushSource GetBrushSource(StyleBrush styleBrush) {
            return new StyleBrushSet.BrushSource(this, styleBrush);
        }
        /// <summary>
        /// When these bounds have a width above zero, they replace the rectangle passed to
        /// BrushSource.GetBrush for bounds-dependent theme brushes.
        /// </summary>
        internal C1.Framework.IBrushSource GetBrushSource(StyleBrush styleBrush, System.Drawing.Rectangle bounds) {
            return new StyleBrushSet.BrushSource(this, styleBrush, bounds);
        }
        public void SetColor(StyleBrush styleBrush, System.Drawing.Color color) {
            int index = (int)styleBrush;
            // Slot 0 is never written here, and assigning an equal colour does nothing and raises
            // no change notice.
            if (this.colors[index] != color && index > 0) {
                this.colors[index] = color;
                // Dropping the theme brush and the cached brush leaves the colour as the slot's
                // only source, and the next GetBrush builds a fresh SolidBrush from it.
                themeBrushes[index] = null;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null) {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }
                owner.OnChanged();
            }
        }
        /// <summary>
        /// The set takes ownership of the given brush: it is stored as the slot's cached brush and
        /// is disposed when a later SetColor, SetBrush, SetThemeBrush or Clear replaces it.
        /// </summary>
        public void SetBrush(StyleBrush styleBrush, System.Drawing.Brush brush) {
            int index = (int)styleBrush;
            System.Drawing.Brush oldBrush = brushes[index];
            // The comparison is by reference, so passing the same brush again does nothing, while
            // a different brush of the same colour still replaces the old one and disposes it.
            if (oldBrush != brush && index > 0) {
                System.Drawing.SolidBrush solidBrush = brush as System.Drawing.SolidBrush;
                // Recording a SolidBrush's colour lets BrushSource.GetColor report it. Any other
                // brush type leaves the colour empty; a gradient brush, for example, reports
                // Color.Empty.
                this.colors[index] = solidBrush != null ? solidBrush.Color : System.Drawing.Color.Empty;
                themeBrushes[index] = null;
                brushes[index] = brush;
                if (oldBrush != null) {
                    oldBrush.Dispose();
                }
                owner.OnChanged();
            }
        }
        /// <summary>
        /// Unlike SetColor and SetBrush, this setter has no index &gt; 0 test, and whether the
        /// brush changed is decided by ThemeBrush.AreEqual rather than by reference.
        /// </summary>
        internal void SetThemeBrush(StyleBrush styleBrush, C1.Win.C1Themes.Shared.ThemeBrush themeBrush) {
            int index = (int)styleBrush;
            if (!C1.Win.C1Themes.Shared.ThemeBrush.AreEqual(themeBrushes[index], themeBrush)) {
                // The colour and the cached brush are emptied so that BrushSource.GetBrush falls
                // through to the theme brush on its next call.
                this.colors[index] = System.Drawing.Color.Empty;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null) {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }
                themeBrushes[index] = themeBrush;
                owner.OnChanged();
            }
        }
        internal System.Drawing.Color GetColorAt(int index) {
            return this.colors[index];
        }
        internal C1.Win.C1Themes.Shared.ThemeBrush GetThemeBrushAt(int index) {
            return themeBrushes[index];
        }
        internal System.Drawing.Brush GetBrushAt(int index) {
            return brushes[index];
        }
        /// <summary>
        /// BrushSource uses this to store a brush it has built; it neither disposes a previous
        /// brush nor raises OnChanged.
        /// </summary>
        internal void SetBrushAt(int index, System.Drawing.Brush brush) {
            brushes[index] = brush;
        }
        /// <summary>
        /// Clears every slot from 1 upward, disposing cached brushes. This does not call owner.OnChanged().
        /// </summary>
        internal void Clear() {
            for (int index = 1; index < brushCount; index++) {
                this.colors[index] = System.Drawing.Color.Empty;
                themeBrushes[index] = null;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null) {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }
            }
        }
        /// <summary>
        /// Reads the owning set's arrays on each call instead of copying them. bounds stays
        /// Rectangle.Empty when the two-argument constructor is used.
        /// </summary>
        private class BrushSource : C1.Framework.IBrushSource {
            private StyleBrushSet owner;
            private System.Drawing.Rectangle bounds;
            private int index;
            internal BrushSource(StyleBrushSet brushSet, StyleBrush styleBrush) {
                owner = brushSet;
                index = (int)styleBrush;
            }
            internal BrushSource(StyleBrushSet brushSet, StyleBrush styleBrush, System.Drawing.Rectangle brushBounds) {
                owner = brushSet;
                index = (int)styleBrush;
                bounds = brushBounds;
            }
            /// <summary>
            /// Only a theme brush can make the result depend on bounds; a colour or a plain brush
            /// never does.
            /// </summary>
            public bool DependsOnBounds() {
                C1.Win.C1Themes.Shared.ThemeBrush themeBrush = owner.GetThemeBrushAt(index);
                return themeBrush != null && themeBrush.DependsOnBounds();
            }
            /// <summary>
            /// Brushes built from a colour, or from a theme brush whose DependsOnBounds() is false, are
            /// stored back in the set and reused. When it is true, a new brush is built from the
            /// rectangle on each call and is not cached, so the caller owns it.
            /// </summary>
            public System.Drawing.Brush GetBrush(System.Drawing.Rectangle rect) {
                // The lookup order is cached brush, then colour, then theme brush; a slot with
                // none of them yields null.
                System.Drawing.Brush brush = owner.GetBrushAt(index);
                if (brush != null) {
                    return brush;
                }
                System.Drawing.Color color = owner.GetColorAt(index);
                if (!color.IsEmpty) {
                    brush = new System.Drawing.SolidBrush(color);
                    owner.SetBrushAt(index, brush);
                    return brush;
                }
                C1.Win.C1Themes.Shared.ThemeBrush themeBrush = owner.GetThemeBrushAt(index);
                if (themeBrush != null) {
                    if (!themeBrush.DependsOnBounds()) {
                        brush = themeBrush.GetBrush(System.Drawing.Rectangle.Empty);
                        owner.SetBrushAt(index, brush);
                        return brush;
                    }
                    // A width above zero means bounds were given at construction, and those bounds
                    // replace the caller's rectangle.
                    if (bounds.Width > 0) {
                        rect = bounds;
                    }
                    // Inflate grows the rectangle by one pixel on every side; for example (0, 0,
                    // 100, 20) becomes (-1, -1, 102, 22).
                    rect.Inflate(1, 1);
                    return themeBrush.GetBrush(rect);
                }
                return null;
            }
            /// <summary>
            /// Falls back to the colour of a theme brush only when it is a ThemeColorBrush. Any
            /// other theme brush yields Color.Empty.
            /// </summary>
            public System.Drawing.Color GetColor() {
                // A colour set directly, or recorded by SetBrush from a SolidBrush, takes
                // precedence over the theme brush.
                System.Drawing.Color color = owner.GetColorAt(index);
                if (!color.IsEmpty) {
                    return color;
                }
                C1.Win.C1Themes.Shared.ThemeColorBrush themeColorBrush = owner.GetThemeBrushAt(index) as C1.Win.C1Themes.Shared.ThemeColorBrush;
                if (themeColorBrush != null) {
                    return themeColorBrush.GetColor();
                }
                return System.Drawing.Color.Empty;
            }
        }
    }
    /// <summary>
    /// Holds only colours, each paired with a lazily created SolidBrush that the set owns and
    /// disposes when the colour changes or is cleared.
    /// </summary>
    public class StyleColorSet {
        private static string[] colorNames;
        private static int colorCount;
        private InputStyle owner;
        private System.Drawing.Color[] colors;
        private System.Drawing.Brush[] brushes;
        static StyleColorSet() {
            colorNames = System.Enum.GetNames(typeof(StyleColor));
            colorCount = colorNames.Length;
        }
        internal StyleColorSet(InputStyle style) {
            owner = style;
            this.colors = new System.Drawing.Color[colorCount];
            brushes = new System.Drawing.Brush[colorCount];
        }
        public System.Drawing.Color this[StyleColor styleColor] {
            get {
                return this.colors[(int)styleColor];
            }
            set {
                int index = (int)styleColor;
                // Slot 0 is never written, and setting the same colour again neither drops the
                // brush nor raises a notice.
                if (this.colors[index] != value && index > 0) {
                    this.colors[index] = value;
                    System.Drawing.Brush oldBrush = brushes[index];
                    if (oldBrush != null) {
                        brushes[index] = null;
                        oldBrush.Dispose();
                    }
                    owner.OnChanged();
                }
            }
        }
        /// <summary>
        /// Returns the cached brush or builds one from the colour. An empty colour yields null and
        /// caches nothing, so every later call checks again. A returned brush stays cached and
        /// owned by the set until the colour changes or Clear runs.
        /// </summary>
        public System.Drawing.Brush GetBrush(StyleColor styleColor) {
            int index = (int)styleColor;
            System.Drawing.Brush brush = brushes[index];
            if (brush == null) {
                System.Drawing.Color color = this.colors[index];
                if (!color.IsEmpty) {
                    brush = new System.Drawing.SolidBrush(color);
                    brushes[index] = brush;
                }
            }
            return brush;
        }
        internal C1.Framework.IBrushSource GetColorSource(StyleColor styleColor) {
            return new StyleColorSet.ColorSource(this, styleColor);
        }
        /// <summary>
        /// Starts at 1 like the setter, so slot 0 keeps its value; no change notice is raised.
        /// </summary>
        internal void Clear() {
            for (int index = 1; index < colorCount; index++) {
                this.colors[index] = System.Drawing.Color.Empty;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null) {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }
            }
        }
        /// <summary>
        /// Adapts one colour slot to IBrushSource. It ignores the rectangle, returns the set's
        /// shared cached brush and is never bounds-dependent.
        /// </summary>
        private class ColorSource : C1.Framework.IBrushSource {
            private StyleColorSet owner;
            private StyleColor styleColor;
            internal ColorSource(StyleColorSet colorSet, StyleColor color) {
                owner = colorSet;
                styleColor = color;
            }
            public bool DependsOnBounds() {
                return false;
            }
            public System.Drawing.Brush GetBrush(System.Drawing.Rectangle rect) {
                return owner.GetBrush(styleColor);
            }
            public System.Drawing.Color GetColor() {
                return owner[styleColor];
            }
        }
    }
    /// <summary>
    /// Stores one non-negative integer per StyleConst member, all 0 at start.
    /// </summary>
    public class StyleConstSet {
        private static string[] constNames;
        private static int constCount;
        private InputStyle owner;
        private int[] values;
        static StyleConstSet() {
            constNames = System.Enum.GetNames(typeof(StyleConst));
            constCount = constNames.Length;
        }
        internal StyleConstSet(InputStyle style) {
            owner = style;
            this.values = new int[constCount];
        }
        public int this[StyleConst styleConst] {
            get {
                return this.values[(int)styleConst];
            }
            set {
                int index = (int)styleConst;
                // Negative values are clamped before the comparison; setting -5, for example,
                // stores 0 and raises a notice only if the slot was not already 0.
                if (value < 0) {
                    value = 0;
                }
                if (this.values[index] != value && index > 0) {
                    this.values[index] = value;
                    owner.OnChanged();
                }
            }
        }
        /// <summary>
        /// Unlike the other sets' Clear, this zeroes slot 0 as well. It raises no change notice.
        /// </summary>
        internal void Clear() {
            System.Array.Clear(this.values, 0, constCount);
        }
    }
    /// <summary>
    /// Keeps one bit per StyleFlag member, all false at start.
    /// </summary>
    public class StyleFlagSet {
        private static string[] flagNames;
        private static int flagCount;
        private InputStyle owner;
        private System.Collections.BitArray flags;
        static StyleFlagSet() {
            flagNames = System.Enum.GetNames(typeof(StyleFlag));
            flagCount = flagNames.Length;
        }
        internal StyleFlagSet(InputStyle style) {
            owner = style;
            this.flags = new System.Collections.BitArray(flagCount, false);
        }
        public bool this[StyleFlag styleFlag] {
            get {
                return this.flags[(int)styleFlag];
            }
            set {
                int index = (int)styleFlag;
                // Slot 0 stays false, because the setter skips index 0 and Clear resets every bit
                // to false.
                if (this.flags[index] != value && index > 0) {
                    this.flags[index] = value;
                    owner.OnChanged();
                }
            }
        }
        /// <summary>
        /// Raises no change notice.
        /// </summary>
        internal void Clear() {
            this.flags.SetAll(false);
        }
    }
    /// <summary>
    /// Creates one StyleFontDelta per StyleFont member up front, so the indexer never returns null.
    /// The set keeps no owner of its own; each delta notifies the InputStyle directly.
    /// </summary>
    public class StyleFontSet {
        private static string[] fontNames;
        private static int fontCount;
        private StyleFontDelta[] deltas;
        static StyleFontSet() {
            fontNames = System.Enum.GetNames(typeof(StyleFont));
            fontCount = fontNames.Length;
        }
        internal StyleFontSet(InputStyle style) {
            deltas = new StyleFontDelta[fontCount];
            for (int index = 0; index < fontCount; index++) {
                deltas[index] = new StyleFontDelta(style);
            }
        }
        public StyleFontDelta this[StyleFont styleFont] {
            get {
                return deltas[(int)styleFont];
            }
        }
        /// <summary>
        /// Each delta's Reset raises its own OnChanged when it had anything set, so one call can
        /// notify the owner several times.
        /// </summary>
        internal void Reset() {
            for (int index = 0; index < fontCount; index++) {
                deltas[index].Reset();
            }
        }
    }
    /// <summary>
    /// Describes changes to apply to a base font. A DeltaFlags bit per property marks which changes
    /// are active, and any property whose bit is clear is taken from the base font. GetFont builds
    /// the derived font and caches it per base font until any property changes.
    /// </summary>
    public class StyleFontDelta {
        private InputStyle owner;
        /// <summary>
        /// Holds the derived fonts for every base font after the first, whose pair lives in
        /// cachedBaseFont and cachedFont. It is created on the second distinct base font.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Drawing.Font, System.Drawing.Font> fontCache;
        private System.Drawing.Font cachedBaseFont;
        private System.Drawing.Font cachedFont;
        /// <summary>
        /// The set bits decide which fields GetFont applies; a field whose bit is clear is ignored.
        /// </summary>
        private StyleFontDelta.DeltaFlags flags;
        private System.Drawing.Font specificFont;
        /// <summary>
        /// Only the Bold, Italic, Strikeout and Underline bits are used, and each counts only when
        /// its own flag is set.
        /// </summary>
        private System.Drawing.FontStyle fontStyle;
        private float sizeDelta;
        /// <summary>
        /// The installed families are read once per process into this static array, so FindFamily
        /// does not see fonts installed later.
        /// </summary>
        private static System.Drawing.FontFamily[] installedFamilies;
        static StyleFontDelta() {
            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();
            installedFamilies = fonts.Families;
            fonts.Dispose();
        }
        /// <summary>
        /// Matching uses the family's name for language 0 and ignores case. An empty name returns
        /// null without scanning.
        /// </summary>
        private static System.Drawing.FontFamily FindFamily(string name) {
            if (name.Length > 0) {
                for (int index = 0; index < installedFamilies.Length; index++) {
                    if (name.Equals(installedFamilies[index].GetName(0), System.StringComparison.OrdinalIgnoreCase)) {
                        return installedFamilies[index];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// These defaults are the same values Reset restores; NaN means no minimum or maximum has
        /// been set.
        /// </summary>
        private string familyName = string.Empty;
        private float size = 9f;
        private float minSize = float.NaN;
        private float maxSize = float.NaN;
        private float sizeFactor = 1f;
        internal StyleFontDelta(InputStyle style) {
            owner = style;
        }
        /// <summary>
        /// True only when no property has been set, in which case GetFont returns the base font
        /// unchanged.
        /// </summary>
        internal bool IsEmpty() {
            return flags == StyleFontDelta.DeltaFlags.None;
        }
        public System.Drawing.Font SpecificFont {
            get {
                return specificFont;
            }
            set {
                System.Drawing.Font oldFont = specificFont;
                // A change is judged by Font.Equals, so an equal but distinct Font object is not
                // stored.
                if (oldFont == null && value != null || oldFont != null && !oldFont.Equals(value)) {
                    specificFont = value;
                    // Setting null clears the flag, so GetFont goes back to building from the base
                    // font.
                    this.SetFlag(StyleFontDelta.DeltaFlags.SpecificFont, value != null);
                    this.OnChanged();
                }
            }
        }
        public string FamilyName {
            get {
                return this.familyName;
            }
            set {
                if (value == null) {
                    value = string.Empty;
                }
                // Names that differ only in case count as the same, so no change is made.
                if (!this.familyName.Equals(value, System.StringComparison.OrdinalIgnoreCase)) {
                    this.familyName = value;
                    // The name is stored even when no installed family matches it. The flag is set
                    // only when FindFamily finds one, so an unknown name leaves the base font's
                    // family in use.
                    this.SetFlag(StyleFontDelta.DeltaFlags.FamilyName, FindFamily(value) != null);
                    this.OnChanged();
                }
            }
        }
        public bool Bold {
            get {
                return (this.fontStyle & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
            }
            set {
                // The first assignment always sets the flag, even when the value equals the
                // current bit, so assigning false explicitly removes Bold from a bold base font.
                // Later equal assignments do nothing.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.Bold) || Bold != value) {
                    if (value) {
                        this.fontStyle |= System.Drawing.FontStyle.Bold;
                    } else {
                        this.fontStyle &= ~System.Drawing.FontStyle.Bold;
                    }
                    this.SetFlag(StyleFontDelta.DeltaFlags.Bold, true);
                    this.OnChanged();
                }
            }
        }
        public bool Italic {
            get {
                return (this.fontStyle & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
            }
            set {
                // Follows the same rule as Bold, applied to the Italic bit.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.Italic) || Italic != value) {
                    if (value) {
                        this.fontStyle |= System.Drawing.FontStyle.Italic;
                    } else {
                        this.fontStyle &= ~System.Drawing.FontStyle.Italic;
                    }
                    this.SetFlag(StyleFontDelta.DeltaFlags.Italic, true);
                    this.OnChanged();
                }
            }
        }
        public bool Strikeout {
            get {
                return (this.fontStyle & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout;
            }
            set {
                // Follows the same rule as Bold, applied to the Strikeout bit.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.Strikeout) || Strikeout != value) {
                    if (value) {
                        this.fontStyle |= System.Drawing.FontStyle.Strikeout;
                    } else {
                        this.fontStyle &= ~System.Drawing.FontStyle.Strikeout;
                    }
                    this.SetFlag(StyleFontDelta.DeltaFlags.Strikeout, true);
                    this.OnChanged();
                }
            }
        }
        public bool Underline {
            get {
                return (this.fontStyle & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline;
            }
            set {
                // Follows the same rule as Bold, applied to the Underline bit.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.Underline) || Underline != value) {
                    if (value) {
                        this.fontStyle |= System.Drawing.FontStyle.Underline;
                    } else {
                        this.fontStyle &= ~System.Drawing.FontStyle.Underline;
                    }
                    this.SetFlag(StyleFontDelta.DeltaFlags.Underline, true);
                    this.OnChanged();
                }
            }
        }
        public float Size {
            get {
                return this.size;
            }
            set {
                // Values outside 0.1 to 1000 points, infinity and NaN are ignored without an error
                // or a change notice.
                if (value < 0.1f || value > 1000f || float.IsInfinity(value) || float.IsNaN(value)) {
                    return;
                }
                // Once set, Size replaces the base size outright, and GetFont then skips
                // SizeFactor, SizeDelta, MinSize and MaxSize.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.Size) || this.size != value) {
                    this.size = value;
                    this.SetFlag(StyleFontDelta.DeltaFlags.Size, true);
                    this.OnChanged();
                }
            }
        }
        public float MinSize {
            get {
                return this.minSize;
            }
            set {
                // MinSize and MaxSize accept the same range as Size, and they apply only while
                // Size is not set.
                if (float.IsNaN(value) || value < 0.1f || value > 1000f || float.IsInfinity(value)) {
                    return;
                }
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.MinSize) || this.minSize != value) {
                    this.minSize = value;
                    this.SetFlag(StyleFontDelta.DeltaFlags.MinSize, true);
                    this.OnChanged();
                }
            }
        }
        public float MaxSize {
            get {
                return this.maxSize;
            }
            set {
                if (float.IsNaN(value) || value < 0.1f || value > 1000f || float.IsInfinity(value)) {
                    return;
                }
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.MaxSize) || this.maxSize != value) {
                    this.maxSize = value;
                    this.SetFlag(StyleFontDelta.DeltaFlags.MaxSize, true);
                    this.OnChanged();
                }
            }
        }
        public float SizeFactor {
            get {
                return this.sizeFactor;
            }
            set {
                // No range check is made here; GetFont multiplies the base point size by this
                // factor before adding SizeDelta.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.SizeFactor) || this.sizeFactor != value) {
                    this.sizeFactor = value;
                    this.SetFlag(StyleFontDelta.DeltaFlags.SizeFactor, true);
                    this.OnChanged();
                }
            }
        }
        public float SizeDelta {
            get {
                return this.sizeDelta;
            }
            set {
                // Added in points after SizeFactor and may be negative; -1 on a 9-point base, for
                // example, gives 8 points.
                if (!this.HasFlag(StyleFontDelta.DeltaFlags.SizeDelta) || this.sizeDelta != value) {
                    this.sizeDelta = value;
                    this.SetFlag(StyleFontDelta.DeltaFlags.SizeDelta, true);
                    this.OnChanged();
                }
            }
        }
        /// <summary>
        /// Precedence runs: a specific font, then the unchanged base font when nothing is set, then
        /// a cached result, then a newly built font.
        /// </summary>
        public System.Drawing.Font GetFont(System.Drawing.Font baseFont) {
            // A specific font is returned as it is and overrides every other setting, including
            // the base font.
            if (specificFont != null) {
                return specificFont;
            }
            if (baseFont == null || flags == StyleFontDelta.DeltaFlags.None) {
                return baseFont;
            }
            // Font.Equals compares by value, so an equal font object created elsewhere also hits
            // this cache entry.
            if (baseFont.Equals(cachedBaseFont)) {
                return this.cachedFont;
            }
            System.Drawing.Font font;
            // The dictionary is consulted only once the single-entry cache is taken, so the case
            // with one base font never needs a dictionary.
            if (cachedBaseFont != null) {
                if (fontCache == null) {
                    fontCache = new System.Collections.Generic.Dictionary<System.Drawing.Font, System.Drawing.Font>();
                } else if (fontCache.TryGetValue(baseFont, out font)) {
                    return font;
                }
            }
            System.Drawing.FontFamily family;
            // The flag is set only when the family was found at assignment time, so FindFamily
            // finds it again here in the same static list.
            if (this.HasFlag(StyleFontDelta.DeltaFlags.FamilyName)) {
                family = FindFamily(this.familyName);
            } else {
                family = baseFont.FontFamily;
            }
            float emSize;
            // For example, a 10-point base with SizeFactor 1.5 and SizeDelta -2 gives 13 points,
            // which a MaxSize of 12 lowers to 12.
            if (this.HasFlag(StyleFontDelta.DeltaFlags.Size)) {
                emSize = this.size;
            } else {
                emSize = baseFont.SizeInPoints;
                if (this.HasFlag(StyleFontDelta.DeltaFlags.SizeFactor)) {
                    emSize *= this.sizeFactor;
                }
                if (this.HasFlag(StyleFontDelta.DeltaFlags.SizeDelta)) {
                    emSize += this.sizeDelta;
                }
                // Without MinSize or MaxSize, the result is held within 0.1 to 1000 points, the
                // same range the setters accept. The minimum is applied first, so when MinSize
                // exceeds MaxSize the maximum wins.
                if (this.HasFlag(StyleFontDelta.DeltaFlags.MinSize)) {
                    if (emSize < this.minSize) {
                        emSize = this.minSize;
                    }
                } else if (emSize < 0.1f) {
                    emSize = 0.1f;
                }
                if (this.HasFlag(StyleFontDelta.DeltaFlags.MaxSize)) {
                    if (emSize > this.maxSize) {
                        emSize = this.maxSize;
                    }
                } else if (emSize > 1000f) {
                    emSize = 1000f;
                }
            }
            // Each style bit whose flag is set replaces the base font's bit, and the other bits
            // come from the base font; a bold-italic base with only Bold set to false, for
            // example, gives Italic.
            System.Drawing.FontStyle newStyle = baseFont.Style;
            if (this.HasFlag(StyleFontDelta.DeltaFlags.Bold)) {
                newStyle &= ~System.Drawing.FontStyle.Bold;
                newStyle |= this.fontStyle & System.Drawing.FontStyle.Bold;
            }
            if (this.HasFlag(StyleFontDelta.DeltaFlags.Italic)) {
                newStyle &= ~System.Drawing.FontStyle.Italic;
                newStyle |= this.fontStyle & System.Drawing.FontStyle.Italic;
            }
            if (this.HasFlag(StyleFontDelta.DeltaFlags.Strikeout)) {
                newStyle &= ~System.Drawing.FontStyle.Strikeout;
                newStyle |= this.fontStyle & System.Drawing.FontStyle.Strikeout;
            }
            if (this.HasFlag(StyleFontDelta.DeltaFlags.Underline)) {
                newStyle &= ~System.Drawing.FontStyle.Underline;
                newStyle |= this.fontStyle & System.Drawing.FontStyle.Underline;
            }
            // When the family lacks the combined style, GetAvailableStyle picks a nearby style the
            // family has.
            if (!family.IsStyleAvailable(newStyle)) {
                newStyle = GetAvailableStyle(family, newStyle);
            }
            // The size is given in points, matching the SizeInPoints value read from the base font
            // above.
            font = new System.Drawing.Font(family, emSize, newStyle, System.Drawing.GraphicsUnit.Point, 1, false);
            // The first font built fills the single-entry cache and later ones go to the
            // dictionary. The dictionary exists by then, because it was created above whenever
            // cachedBaseFont was already set.
            if (cachedBaseFont != null) {
                fontCache.Add(baseFont, font);
            } else {
                cachedBaseFont = baseFont;
                this.cachedFont = font;
            }
            return font;
        }
        /// <summary>
        /// Does nothing, and raises no notice, when no flag is set. Otherwise it restores the field
        /// defaults and notifies the owner once.
        /// </summary>
        public void Reset() {
            if (flags != StyleFontDelta.DeltaFlags.None) {
                this.ClearCache();
                // Dropping the dictionary as well means the next GetFont starts again from the
                // single-entry cache.
                fontCache = null;
                flags = StyleFontDelta.DeltaFlags.None;
                specificFont = null;
                this.familyName = string.Empty;
                this.fontStyle = System.Drawing.FontStyle.Regular;
                this.size = 9f;
                this.minSize = float.NaN;
                this.maxSize = float.NaN;
                this.sizeFactor = 1f;
                this.sizeDelta = 0f;
                owner.OnChanged();
            }
        }
        private void SetFlag(StyleFontDelta.DeltaFlags flag, bool value) {
            if (value) {
                flags |= flag;
                return;
            }
            flags &= ~flag;
        }
        private bool HasFlag(StyleFontDelta.DeltaFlags flag) {
            return (flags & flag) == flag;
        }
        /// <summary>
        /// Removes the references to cached fonts so the next GetFont rebuilds them; the fonts are
        /// not disposed here.
        /// </summary>
        private void ClearCache() {
            if (fontCache != null) {
                fontCache.Clear();
            }
            cachedBaseFont = null;
            this.cachedFont = null;
        }
        /// <summary>
        /// Every property setter goes through here, so any change drops all cached fonts before the
        /// owner is notified.
        /// </summary>
        private void OnChanged() {
            this.ClearCache();
            owner.OnChanged();
        }
        /// <summary>
        /// Tries candidates in a fixed order and returns the first the family supports. It first
        /// tries the requested style without Bold and Italic (keeping Underline and Strikeout),
        /// then with Italic, Bold and Bold Italic. Failing those, it drops Underline and Strikeout
        /// and tries Regular, Italic, Bold and Bold Italic. The last candidate is returned even if
        /// the family does not support it.
        /// </summary>
        private static System.Drawing.FontStyle GetAvailableStyle(System.Drawing.FontFamily family, System.Drawing.FontStyle style) {
            style &= ~(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            if (!family.IsStyleAvailable(style)) {
                style |= System.Drawing.FontStyle.Italic;
                if (!family.IsStyleAvailable(style)) {
                    style &= ~System.Drawing.FontStyle.Italic;
                    style |= System.Drawing.FontStyle.Bold;
                    if (!family.IsStyleAvailable(style)) {
                        style |= System.Drawing.FontStyle.Italic;
                        if (!family.IsStyleAvailable(style)) {
                            style = System.Drawing.FontStyle.Regular;
                            if (!family.IsStyleAvailable(style)) {
                                style = System.Drawing.FontStyle.Italic;
                                if (!family.IsStyleAvailable(style)) {
                                    style = System.Drawing.FontStyle.Bold;
                                    if (!family.IsStyleAvailable(style)) {
                                        style |= System.Drawing.FontStyle.Italic;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return style;
        }
        /// <summary>
        /// Defines one bit per settable property; HasFlag tests a single bit, and None makes
        /// GetFont return the base font.
        /// </summary>
        [System.Flags]
        private enum DeltaFlags : int {
            None = 0,
            SpecificFont = 1,
            FamilyName = 2,
            Size = 4,
            SizeFactor = 8,
            SizeDelta = 16,
            MaxSize = 32,
            MinSize = 64,
            Bold = 128,
            Italic = 256,
            Strikeout = 512,
            Underline = 1024,
        }
    }
    /// <summary>
    /// Stores a glyph image per StyleGlyph and produces recoloured copies of it. Each image becomes
    /// an alpha mask taken from its darkness, and the mask is then filled with a requested RGB
    /// colour. Masks are kept per slot, and coloured images are kept in a dictionary keyed by slot,
    /// colour and flip.
    /// </summary>
    public class StyleGlyphSet {
        private static string[] glyphNames;
        private static int glyphCount;
        private InputStyle owner;
        private System.Drawing.Image[] images;
        /// <summary>
        /// Marks the slots whose image the set disposes when that image is replaced or cleared.
        /// </summary>
        private System.Collections.BitArray ownedImages;
        /// <summary>
        /// Holds one alpha mask per slot, with one int per pixel in row order, built by the first
        /// GetColored call for that slot. maskFlipped and maskSizes record the mirroring and size
        /// each mask was built with.
        /// </summary>
        private int[][] masks;
        private System.Collections.BitArray maskFlipped;
        private System.Drawing.Size[] maskSizes;
        static StyleGlyphSet() {
            glyphNames = System.Enum.GetNames(typeof(StyleGlyph));
            glyphCount = glyphNames.Length;
        }
        /// <summary>
        /// Holds coloured images owned by the set; all are disposed together whenever any glyph
        /// image changes or Clear runs.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Drawing.Image> coloredCache = new System.Collections.Generic.Dictionary<int, System.Drawing.Image>();
        internal StyleGlyphSet(InputStyle style) {
            owner = style;
            this.images = new System.Drawing.Image[glyphCount];
            ownedImages = new System.Collections.BitArray(glyphCount, false);
            masks = new int[glyphCount][];
            this.maskFlipped = new System.Collections.BitArray(glyphCount, false);
            this.maskSizes = new System.Drawing.Size[glyphCount];
        }
        public System.Drawing.Image this[StyleGlyph styleGlyph] {
            get {
                return this.images[(int)styleGlyph];
            }
        }
        /// <summary>
        /// Slot 0 is ignored. The ownership bit is updated even when the image is the same object,
        /// so calling again with owns false on that image hands disposal back to the caller.
        /// </summary>
        public void Update(StyleGlyph styleGlyph, System.Drawing.Image img, bool owns) {
            int index = (int)styleGlyph;
            if (index > 0) {
                System.Drawing.Image oldImage = this.images[index];
                bool ownedOld = ownedImages[index];
                ownedImages[index] = owns && img != null;
                if (!object.ReferenceEquals(oldImage, img)) {
                    this.images[index] = img;
                    // Any image change empties the whole coloured cache, not only this slot's
                    // entries.
                    if (this.coloredCache.Count > 0) {
                        this.ClearColoredCache();
                    }
                    masks[index] = null;
                    // The old image is disposed only if the set owned it; ownedOld was read before
                    // the bit was overwritten.
                    if (ownedOld) {
                        oldImage.Dispose();
                    }
                    owner.OnChanged();
                }
            }
        }
        /// <summary>
        /// Returns a cached or new image with the glyph's shape in the given colour, discarding the
        /// colour's alpha. The result stays owned by the set and is disposed when the cache is
        /// cleared. A slot without an image returns null and caches nothing.
        /// </summary>
        public System.Drawing.Image GetColored(StyleGlyph styleGlyph, System.Drawing.Color foreColor, bool flipRtl) {
            int index = (int)styleGlyph;
            // Keeping only the low 24 bits drops alpha; ARGB 0x80FF0000, for example, gives rgb
            // 0xFF0000.
            int rgb = foreColor.ToArgb() & 16777215;
            // The slot goes into the top byte, so slot 3 with red, for example, gives 0x03FF0000.
            // Negating the key for flipRtl keeps mirrored and unmirrored versions under distinct
            // keys.
            int key = index << 24 | rgb;
            if (flipRtl) {
                key = -key;
            }
            System.Drawing.Image image;
            if (!this.coloredCache.TryGetValue(key, out image)) {
                image = this.images[index];
                if (image != null) {
                    int[] mask = masks[index];
                    // A mask built with the other flip setting is rebuilt, so alternating flipRtl
                    // rebuilds the mask whenever an uncached colour is requested; coloured images
                    // already cached are still reused.
                    if (mask == null || this.maskFlipped[index] != flipRtl) {
                        int width = image.Width;
                        int height = image.Height;
                        this.maskSizes[index] = new System.Drawing.Size(width, height);
                        mask = CreateMask(image, width, height, flipRtl);
                        masks[index] = mask;
                        this.maskFlipped[index] = flipRtl;
                    }
                    // CreateColoredImage rewrites the mask's colour bits in place. It keeps the
                    // alpha byte and sets every colour bit again on each call.
                    image = CreateColoredImage(mask, rgb, this.maskSizes[index]);
                    this.coloredCache.Add(key, image);
                }
            }
            return image;
        }
        /// <summary>
        /// Prefers the size recorded with the mask, which is the image size at the time the mask
        /// was built. With neither a mask nor an image, the result is Size.Empty.
        /// </summary>
        public System.Drawing.Size GetSize(StyleGlyph styleGlyph) {
            int index = (int)styleGlyph;
            if (masks[index] != null) {
                return this.maskSizes[index];
            }
            System.Drawing.Image image = this.images[index];
            if (image != null) {
                return new System.Drawing.Size(image.Width, image.Height);
            }
            return System.Drawing.Size.Empty;
        }
        /// <summary>
        /// Clears every glyph from slot 1 upward, disposing only the images the set owns along with
        /// all cached coloured images. Unlike Update, this does not call owner.OnChanged().
        /// </summary>
        internal void Clear() {
            if (this.coloredCache.Count > 0) {
                this.ClearColoredCache();
            }
            for (int index = 1; index < glyphCount; index++) {
                masks[index] = null;
                System.Drawing.Image image = this.images[index];
                this.images[index] = null;
                if (ownedImages[index]) {
                    image.Dispose();
                }
            }
            ownedImages.SetAll(false);
        }
        /// <summary>
        /// Disposes every cached coloured image before clearing the dictionary, since the set
        /// creates and owns them.
        /// </summary>
        private void ClearColoredCache() {
            foreach (System.Collections.Generic.KeyValuePair<int, System.Drawing.Image> entry in this.coloredCache) {
                if (entry.Value != null) {
                    entry.Value.Dispose();
                }
            }
            this.coloredCache.Clear();
        }
        /// <summary>
        /// Draws the source scaled to width by height onto a 32-bit ARGB bitmap, mirrors it left to
        /// right when flip is set, and copies its pixels into an int array.
        /// </summary>
        private static int[] CreateMask(System.Drawing.Image source, int width, int height, bool flip) {
            int count = width * height;
            int[] mask = new int[count];
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap)) {
                graphics.DrawImage(source, 0, 0, width, height);
            }
            if (flip) {
                bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
            }
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Copies count ints from the locked rows; with 32 bits per pixel each row is width
            // times four bytes, so the copy matches the pixel grid.
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0, mask, 0, count);
            bitmap.UnlockBits(data);
            bitmap.Dispose();
            for (int i = 0; i < count; i++) {
                // Inverting and then shifting left by 8 bits moves the inverted red byte into the
                // alpha byte and drops the source alpha. Opaque black 0xFF000000, for example,
                // becomes 0xFFFFFF00 (fully opaque), and opaque white becomes 0 (fully
                // transparent). The low byte is left as zero.
                mask[i] = ~mask[i] << 8;
            }
            return mask;
        }
        /// <summary>
        /// Keeps each mask entry's alpha byte and replaces the other 24 bits with rgb, then writes
        /// the pixels into a new bitmap. For example, mask 0xFFFFFF00 with rgb 0x0000FF gives
        /// opaque blue 0xFF0000FF.
        /// </summary>
        private static System.Drawing.Image CreateColoredImage(int[] mask, int rgb, System.Drawing.Size size) {
            int count = size.Width * size.Height;
            for (int i = 0; i < count; i++) {
                mask[i] = mask[i] & -16777216 | rgb;
            }
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, size.Width, size.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Runtime.InteropServices.Marshal.Copy(mask, 0, data.Scan0, count);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
