// Stand-in for the C1.Win.C1SpellChecker library, written from the program's callers only. It is a
// plain stand-in: spell checking needs dictionaries that no package served here brings, so no
// control is checked.
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1SpellChecker
{
    public class C1SpellChecker : Component, ISupportInitialize
    {
        public C1SpellChecker(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Checks nothing (see above).
        /// </summary>
        public void SetSpellChecking(Control control, bool enabled)
        {
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
