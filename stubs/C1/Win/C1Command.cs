// Stand-in for the C1.Win.C1Command library (commands, menus, docking tabs), written from the
// callers in 001 only. Menus are shown with a MenuStrip, docking tabs with a TabControl.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    public enum VisualStyle
    {
        Office2007Blue
    }

    public enum TabSizeModeEnum
    {
        FitToAlignment
    }

    public enum TabStyleEnum
    {
        Office2007,
        StackedRotated90
    }

    public enum TabTextDirectionEnum
    {
        TTB_FaceForward
    }

    public class ClickEventArgs : EventArgs
    {
    }

    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    /// <summary>
    /// A command shown by the menu items that link to it. A command whose text is "-" shows as a
    /// separator.
    /// </summary>
    public class C1Command
    {
        private bool _visible = true;

        public string Name { get; set; }

        public string Text { get; set; }

        public string ShortcutText { get; set; }

        /// <summary>
        /// Shows or hides every menu item that links to this command.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (VisibleChanged != null)
                {
                    VisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        public event ClickEventHandler Click;

        internal event EventHandler VisibleChanged;

        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, new ClickEventArgs());
            }
        }
    }

    /// <summary>
    /// A command that opens its links as a drop-down menu.
    /// </summary>
    public class C1CommandMenu : C1Command
    {
        public C1CommandMenu()
        {
            CommandLinks = new C1CommandLinks();
        }

        public C1CommandLinks CommandLinks { get; private set; }

        public bool HideNonRecentLinks { get; set; }
    }

    /// <summary>
    /// A place of a command in a menu. Its own text, where set, is shown instead of the command's.
    /// </summary>
    public class C1CommandLink
    {
        public C1Command Command { get; set; }

        public int SortOrder { get; set; }

        public string Text { get; set; }
    }

    public class C1CommandLinks : Collection<C1CommandLink>
    {
        public void AddRange(C1CommandLink[] links)
        {
            foreach (C1CommandLink link in links)
            {
                Add(link);
            }
        }

        /// <summary>
        /// Adds a menu item for each link, in SortOrder, to the given items.
        /// </summary>
        internal void Fill(ToolStripItemCollection items)
        {
            foreach (C1CommandLink link in this.OrderBy(l => l.SortOrder))
            {
                C1Command command = link.Command;
                if (command == null)
                {
                    continue;
                }
                if (command.Text == "-")
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(link.Text ?? command.Text);
                C1CommandMenu menu = command as C1CommandMenu;
                if (menu != null)
                {
                    menu.CommandLinks.Fill(item.DropDownItems);
                }
                item.Click += delegate { command.RaiseClick(); };
                item.Visible = command.Visible;
                command.VisibleChanged += delegate { item.Visible = command.Visible; };
                items.Add(item);
            }
        }
    }

    /// <summary>
    /// Holds the commands of a form.
    /// </summary>
    public class C1CommandHolder : Component, ISupportInitialize
    {
        public C1CommandHolder()
        {
            Commands = new List<C1Command>();
        }

        public List<C1Command> Commands { get; private set; }

        public Form Owner { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// A menu bar showing its command links; the items are made when the control is created.
    /// </summary>
    public class C1MainMenu : MenuStrip
    {
        public C1MainMenu()
        {
            CommandLinks = new C1CommandLinks();
        }

        public C1CommandHolder CommandHolder { get; set; }

        public C1CommandLinks CommandLinks { get; private set; }

        public VisualStyle VisualStyleBase { get; set; }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Items.Clear();
            CommandLinks.Fill(Items);
        }
    }

    /// <summary>
    /// A docking area; the control it holds fills it.
    /// </summary>
    public class C1CommandDock : Panel, ISupportInitialize
    {
        public bool AllowFloat { get; set; }

        public int Id { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Dock = DockStyle.Fill;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// A set of tab pages; the look settings are kept but the tabs are the TabControl's own.
    /// </summary>
    public class C1DockingTab : TabControl, ISupportInitialize
    {
        public bool CanAutoHide { get; set; }

        public bool ShowCaption { get; set; }

        public TabSizeModeEnum TabSizeMode { get; set; }

        public TabStyleEnum TabStyle { get; set; }

        public int TabsSpacing { get; set; }

        public TabTextDirectionEnum TextDirection { get; set; }

        public VisualStyle VisualStyle { get; set; }

        public VisualStyle VisualStyleBase { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class C1DockingTabPage : TabPage
    {
        public string CaptionText { get; set; }

        public bool CaptionVisible { get; set; }

        public Color TabForeColor { get; set; }
    }
}
