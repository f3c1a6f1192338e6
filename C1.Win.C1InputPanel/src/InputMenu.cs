/*
 * Provides a menu button component and a split-button element. InputMenu owns a nested component
 * collection and an XInputMenu element whose Button is the control placed on the panel. Each
 * button click rebuilds a ContextMenuStrip from the current items and drops it below the button.
 * Nested InputMenu items become submenus, separators become menu separators, and other items call
 * their component's click handler. Save and Load write and read a "menu" element holding the base
 * state, the image and the items in order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.C1InputPanel
{
    // A button that drops down a menu of its items; an item that is itself a menu opens a submenu.
    public class InputMenu : InputComponent
    {
        /// <summary>
        /// Created by the CreateCollection override, not in the constructor.
        /// </summary>
        private InputComponentCollection _items;

        public InputMenu()
        {
        }

        public InputComponentCollection Items
        {
            get { return _items; }
        }

        public override string Text
        {
            // The text lives on the button itself, so there is no separate field.
            get { return XInputMenu.Button.Text; }
            set { XInputMenu.Button.Text = value; }
        }

        public Image Image
        {
            get { return XInputMenu.Button.Image; }
            // A new image changes the button's preferred size, so the panel is laid out again.
            set { XInputMenu.Button.Image = value; InvalidateLayout(); }
        }

        internal XInputMenu XInputMenu
        {
            get { return (XInputMenu)XInputElement; }
        }

        internal override void CreateElement()
        {
            XInputElement = new XInputMenu(this);
        }

        internal override void CreateCollection()
        {
            _items = new InputComponentCollection(this);
        }

        internal override void ClearCollection()
        {
            _items.Clear(true);
        }

        internal override InputComponentCollection GetComponents()
        {
            return _items;
        }

        internal override NewItemType GetItemType()
        {
            return NewItemType.InputMenu;
        }

        internal override Control ContainedControl
        {
            // The button stays the focus target even in the split variant, where the host control
            // is a panel.
            get { return XInputMenu.Button; }
        }

        // Reads what SaveMenu writes: the base attributes, the image and one element per item.
        internal override void Load(XmlNode node)
        {
            // Cleared first so loading into an existing menu replaces its items rather than
            // appending.
            _items.Clear(true);
            LoadState(node, PersistExcludeFlags.None);
            Image = InputUtil.ReadImage(node, "image");
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element) continue;
                // The item type comes from the child element; the item is added before it reads
                // its own state.
                InputComponent item = ParseXmlNode(child);
                _items.Add(item);
                item.Load(child);
            }
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("menu");
            SaveMenu(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the contents without the wrapping element, which Save supplies.
        /// </summary>
        internal void SaveMenu(XmlWriter writer)
        {
            SaveState(writer, PersistExcludeFlags.None);
            InputUtil.WriteImage(writer, "image", Image);
            foreach (InputComponent item in _items)
                item.Save(writer);
        }

        private void InvalidateLayout()
        {
            XInputElement.InvalidateLayout();
        }
    }

    internal class XInputMenu : InputElementBase
    {
        /// <summary>
        /// A field initializer, so it runs before the base constructor and the button exists
        /// throughout construction.
        /// </summary>
        internal readonly Button Button = new Button();
        private readonly ContextMenuStrip _menu = new ContextMenuStrip();

        internal XInputMenu(InputMenu owner)
            : base(owner)
        {
            // The button is the control the panel hosts and lays out for a plain menu.
            control = Button;
            Button.AutoSize = true;
            Button.TextImageRelation = TextImageRelation.ImageBeforeText;
            Button.Click += delegate { OnButtonClick(); };
        }

        protected virtual void OnButtonClick()
        {
            ShowMenu();
        }

        internal void ShowMenu()
        {
            // Rebuilt on every show so the menu reflects the current items.
            _menu.Items.Clear();
            AddItems(_menu.Items, ((InputMenu)owner).Items);
            // Drops down at the control's bottom-left corner.
            _menu.Show(control, 0, control.Height);
        }

        private static void AddItems(ToolStripItemCollection target, InputComponentCollection items)
        {
            foreach (InputComponent item in items)
            {
                if (item is InputSeparator)
                {
                    target.Add(new ToolStripSeparator());
                    continue;
                }
                // Submenu entries get no Click handler; only leaf items are wired.
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text);
                InputMenu menu = item as InputMenu;
                if (menu != null)
                {
                    menuItem.Image = menu.Image;
                    AddItems(menuItem.DropDownItems, menu.Items);
                }
                else
                {
                    // A per-iteration copy, so each handler clicks its own item and not the last
                    // item of the loop.
                    InputComponent clicked = item;
                    menuItem.Click += delegate { clicked.OnComponentClicked(false); };
                }
                target.Add(menuItem);
            }
        }
    }

    // The split button: its button part clicks the component, its arrow drops down the menu.
    internal class XInputSplitButton : XInputMenu
    {
        /// <summary>
        /// A panel that holds the button and a 16-pixel arrow; it replaces the button as the hosted
        /// control.
        /// </summary>
        private readonly Panel _host = new Panel();
        private readonly Button _arrow = new Button();

        internal XInputSplitButton(InputSplitButton owner)
            : base(owner)
        {
            control = _host;
            _arrow.Image = EditorHost.Arrow(false);
            _arrow.Click += delegate { ShowMenu(); };
            _host.Controls.Add(Button);
            _host.Controls.Add(_arrow);
            _host.Layout += delegate
            {
                // Example: a host 100 wide gives a button 0–84 and an arrow 84–100. Math.Max keeps
                // the button width at 0 when the host is narrower than 16.
                Button.Bounds = new Rectangle(0, 0, Math.Max(0, _host.Width - 16), _host.Height);
                _arrow.Bounds = new Rectangle(Button.Width, 0, 16, _host.Height);
            };
        }

        internal XInputSplitButton ButtonElement
        {
            get { return this; }
        }

        internal void PerformClick()
        {
            owner.OnComponentClicked(false);
        }

        /// <summary>
        /// The button part clicks the component instead of opening the menu; only the arrow opens
        /// it.
        /// </summary>
        protected override void OnButtonClick()
        {
            PerformClick();
        }

        internal override Size GetPreferredSize()
        {
            // Preferred size is the button's own preferred width plus 16 for the arrow, at the
            // button's height.
            Size size = Button.GetPreferredSize(Size.Empty);
            return new Size(size.Width + 16, size.Height);
        }
    }
}
