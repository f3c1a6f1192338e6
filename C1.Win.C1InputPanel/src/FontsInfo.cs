/*
 * Holds one element's text overrides (font, color, single-line flag and two alignments) and writes
 * them onto copies of C1.Framework.ElementRule objects used for drawing. Each setter stores a
 * value only when it differs from the current one, and then asks the owning InputComponent to
 * repaint and lay out again. The rule builders copy the incoming rule before changing it, so the
 * source rule they are given is not modified. Unset values (null Font, empty Color, NotSet
 * alignment, false SingleLine) leave the rule's own settings in place. Copy yields a detached
 * clone whose changes trigger no repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Represents an class that can be used to set up fonts for displaying Input elements.
    /// </summary>
    internal class FontsInfo
    {
        /// <summary>
        /// Owner whose XInputElement is refreshed by OnChanged; null in clones made by Copy, so
        /// their setters only store the value.
        /// </summary>
        private InputComponent _inputObj;

        /// <summary>
        /// Color.Empty means no override: GetDefiniteColor and the rule builders test IsEmpty and
        /// then keep the fallback or rule color.
        /// </summary>
        private Color _color = Color.Empty;
        private Font _font;
        private InputContentAlignment _alignment;
        private InputContentAlignment _lineAlignment;
        private bool _singleLine;

        internal FontsInfo(InputComponent inputObj)
        {
            _inputObj = inputObj;
        }

        /// <summary>
        /// The font to be used to display this element.
        /// </summary>
        internal Font Font
        {
            get { return _font; }
            set { 
                // Font does not overload !=, so this compares references: assigning an equal but
                // distinct Font instance still raises OnChanged, while reassigning the same
                // instance does nothing.
                if (value != Font)
                {
                    _font = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Specifies whether or not this element should be represented as one line
        /// with cut off at the end (ignoring a value of the Multiline property of the InputItem control).
        /// </summary>
        internal bool SingleLine
        {
            get { return _singleLine; }
            set
            {
                if (value != SingleLine)
                {
                    _singleLine = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// The color to be used to display the value of this element.
        /// </summary>
        internal Color Color
        {
            get { return _color; }
            set
            {
                if (value != Color)
                {
                    _color = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Specifies how text in an Input element is horizontally aligned within the input element.
        /// </summary>
        internal InputContentAlignment Alignment
        {
            get { return _alignment; }
            set
            {
                if (value != this.Alignment)
                {
                    _alignment = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Specifies how text in a single line Input element is horizontally aligned within the input element.
        /// </summary>
        internal InputContentAlignment LineAlignment
        {
            get { return _lineAlignment; }
            set
            {
                if (value != this.LineAlignment)
                {
                    this._lineAlignment = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Always applies the InputItem's padding and applies the alignments only when they are
        /// set; font, color and single-line are not touched here.
        /// </summary>
        internal C1.Framework.ElementRule GetElementRule(CellData cellData, C1.Framework.ElementRule rule)
        {
            rule = rule.Copy();
            Padding padding = cellData.InputItem.Padding;
            rule.SetPadding(new C1.Drawing.Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom));

            if (Alignment != InputContentAlignment.NotSet)
            {
                // Casting through byte requires InputContentAlignment values to line up
                // numerically with WrapTextAlignment.
                rule.SetTextAlignment((C1.Framework.WrapTextAlignment)(byte)Alignment);
            }
            if (LineAlignment != InputContentAlignment.NotSet)
            {
                rule.SetTextLineAlignment((C1.Framework.WrapTextAlignment)(byte)LineAlignment);
            }
            return rule;
        }

        /// <summary>
        /// Copies lazily and at most once. When outerText is false, Font is null and SingleLine is
        /// false, the caller's own rule instance is returned, so the result must not be modified in
        /// that case. When outerText is true, a copy is always returned even if nothing is
        /// overridden.
        /// </summary>
        internal C1.Framework.ElementRule GetElementRule(C1.Framework.ElementRule rule, bool outerText)
        {
            bool ruleInitialized = false;
            if (outerText)
            {
                rule = rule.Copy();
                ruleInitialized = true;
            }
            if (Font != null)
            {
                if (!ruleInitialized)
                {
                    rule = rule.Copy();
                    ruleInitialized = true;
                }
                rule.SetFont(Font);
            }
            if (SingleLine)
            {
                if (!ruleInitialized)
                {
                    rule = rule.Copy();
                    ruleInitialized = true;
                }
                rule.SetSingleLine(true);
            }
            return rule;
        }

        /// <summary>
        /// Example: if Color is empty and Red is passed, Red is returned; if Color is Blue, Blue is
        /// returned whatever is passed.
        /// </summary>
        internal Color GetDefiniteColor(Color color)
        {
            if (Color.IsEmpty)
            {
                return color;
            }
            return Color;
        }

        /// <summary>
        /// Applies the overrides to the copied base rule and to its Linked, Hovering,
        /// HoveringLinked and Grayed state rules. Unlike the GetElementRule overloads, it also sets
        /// the text fill color on each of them.
        /// </summary>
        internal C1.Framework.ElementRule CreateElementRule(C1.Framework.ElementRule rule)
        {
            rule = rule.Copy();
            SetToRule(rule);
            SetToRule(rule.GetStateRule(C1.Framework.State.Linked));
            SetToRule(rule.GetStateRule(C1.Framework.State.Hovering));
            SetToRule(rule.GetStateRule(C1.Framework.State.HoveringLinked));
            SetToRule(rule.GetStateRule(C1.Framework.State.Grayed));
            return rule;
        }

        private void SetToRule(C1.Framework.ElementRule rule)
        {
            // State rules may be absent, so a null rule is skipped silently.
            if (rule != null)
            {
                if (Font != null)
                {
                    rule.SetFont(Font);
                }
                if (!Color.IsEmpty)
                {
                    rule.SetTextFillColor(Color);
                }
                if (SingleLine)
                {
                    rule.SetSingleLine(true);
                }
                if (Alignment != InputContentAlignment.NotSet)
                {
                    rule.SetTextAlignment((C1.Framework.WrapTextAlignment)(byte)Alignment);
                }
                if (LineAlignment != InputContentAlignment.NotSet)
                {
                    rule.SetTextLineAlignment((C1.Framework.WrapTextAlignment)(byte)LineAlignment);
                }
            }
        }

        /// <summary>
        /// Picks the OuterText or InnerText style from the artwork. Font and single-line are also
        /// pushed to the Grayed state rule when one exists, but color is set on the base rule only.
        /// </summary>
        internal C1.Framework.ElementRule GetElementRule(ArtWork artwork, CellData cellData, bool outerText)
        {
            C1.Framework.ElementRule rule = outerText ? artwork.GetRuleFor(CoreStyles.OuterText) : artwork.GetRuleFor(CoreStyles.InnerText);
            rule = rule.Copy();

            if (Font != null)
            {
                rule.SetFont(Font);
                if (rule.GetStateRule(C1.Framework.State.Grayed) != null)
                {
                    rule.GetStateRule(C1.Framework.State.Grayed).SetFont(Font);
                }
            }
            if ((this.SingleLine))
            {
                rule.SetSingleLine(true);
                if (rule.GetStateRule(C1.Framework.State.Grayed) != null)
                {
                    rule.GetStateRule(C1.Framework.State.Grayed).SetSingleLine(true);
                }
            }

            C1InputPanel parent;
            if (!Color.IsEmpty)
            {
                rule.SetTextFillColor(Color);
            }
            else
            {
                parent = cellData.InputItem.InputPanel;
                if (parent != null)
                {
                    if (!parent.ForeColor.IsEmpty)
                    {
                        rule.SetTextFillColor(parent.ForeColor);
                    }
                }
            }

            return rule;
        }

        internal FontsInfo Copy()
        {
            // The clone is shallow, so it shares the same Font instance. Clearing the owner keeps
            // edits on the copy from invalidating the original's element.
            FontsInfo newInfo = (FontsInfo) this.MemberwiseClone();
            newInfo._inputObj = null;
            return newInfo;
        }

        /// <summary>
        /// Does nothing for a detached instance; otherwise it repaints and re-lays out the owner's
        /// XInputElement so the new text settings take effect.
        /// </summary>
        private void OnChanged()
        {
            if (_inputObj != null)
            {
                _inputObj.XInputElement.Invalidate();
                _inputObj.XInputElement.PerformLayout();
            }
        }
    }
}
