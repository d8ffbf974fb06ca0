// Stand-in for DevExpress XtraBars (a commercial library that no registry serves). It holds only
// the members that MainForm calls and builds them on WinForms strips: the main-menu bar becomes a
// MenuStrip, other top bars ToolStrips, the status bar a StatusStrip, and each link a strip item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarItemVisibility { Always, Never, OnlyInRuntime }
	public enum BarDockStyle { Top, Bottom }
	public enum BarCanDockStyle { Bottom }
	public enum BarItemPaintStyle { Standard, CaptionGlyph }
	public enum BarLinkUserDefines { None, Width, PaintStyle }
	public enum BarButtonStyle { Default, DropDown }
	public enum BarStaticItemSize { None, Spring }

	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item) { Item = item; }
		public BarItem Item { get; private set; }
	}

	public class BarShortcut
	{
		public BarShortcut(Keys key) { Key = key; }
		public Keys Key { get; private set; }
	}

	/// <summary>A named group of items, read from the form's resources as "name, guid".</summary>
	[TypeConverter(typeof(BarManagerCategoryConverter))]
	public class BarManagerCategory
	{
		public string Name;
		public Guid Guid;
	}

	public class BarManagerCategoryConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string[] parts = ((string)value).Split(',');
			BarManagerCategory category = new BarManagerCategory();
			category.Name = parts[0].Trim();
			category.Guid = new Guid(parts[1].Trim());
			return category;
		}
	}

	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public LinkPersistInfo(BarLinkUserDefines userDefines, bool mostRecentlyUsed, BarItem item, bool beginGroup) : this(item, beginGroup) { }
		public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width)
			: this(item, beginGroup) { Width = width; }
		public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width, Image glyph, BarItemPaintStyle paintStyle)
			: this(userDefines, item, caption, beginGroup, mostRecentlyUsed, visible, width) { }

		public BarItem Item;
		public bool BeginGroup;
		public int Width;

		/// <summary>Adds the strip items of the links to a strip, with a separator for each group.</summary>
		internal static void Fill(ToolStrip strip, IEnumerable<LinkPersistInfo> links)
		{
			foreach(LinkPersistInfo link in links)
			{
				if(link.BeginGroup && strip.Items.Count > 0)
					strip.Items.Add(new ToolStripSeparator());
				strip.Items.Add(link.Item.CreateLink(strip, link.Width));
			}
		}
	}

	/// <summary>One command; every link made of it follows its caption, hint, state and image.</summary>
	public abstract class BarItem : Component
	{
		private string m_caption = string.Empty;
		private string m_hint = string.Empty;
		private bool m_enabled = true;
		private BarItemVisibility m_visibility = BarItemVisibility.Always;
		private int m_width;
		protected readonly List<ToolStripItem> m_links = new List<ToolStripItem>();

		public event ItemClickEventHandler ItemClick;

		public string Name;
		public int Id;
		public Guid CategoryGuid;
		public int ImageIndex = -1;
		public Image Glyph;
		public BarShortcut ItemShortcut;
		public BarItemPaintStyle PaintStyle;
		public object Tag;
		internal BarManager Manager;

		public string Caption { get { return m_caption; } set { m_caption = value; updateLinks(); } }
		public string Hint { get { return m_hint; } set { m_hint = value; updateLinks(); } }
		public bool Enabled { get { return m_enabled; } set { m_enabled = value; updateLinks(); } }
		public BarItemVisibility Visibility { get { return m_visibility; } set { m_visibility = value; updateLinks(); } }
		public int Width { get { return m_width; } set { m_width = value; updateLinks(); } }

		public void PerformClick()
		{
			if(ItemClick != null)
				ItemClick(this, new ItemClickEventArgs(this));
		}

		/// <summary>A menu item in a menu, a button elsewhere.</summary>
		internal virtual ToolStripItem CreateLink(ToolStrip strip, int width)
		{
			ToolStripItem link;
			if(IsMenu(strip))
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem();
				if(ItemShortcut != null)
					menuItem.ShortcutKeys = ItemShortcut.Key;
				link = menuItem;
			}
			else
				link = new ToolStripButton();
			link.Click += delegate { PerformClick(); };
			return AddLink(link, width);
		}

		protected ToolStripItem AddLink(ToolStripItem link, int width)
		{
			if(width > 0)
			{
				link.AutoSize = false;
				link.Width = width;
			}
			m_links.Add(link);
			UpdateLink(link);
			return link;
		}

		protected static bool IsMenu(ToolStrip strip)
		{
			return strip is MenuStrip || strip is ToolStripDropDown;
		}

		protected virtual void UpdateLink(ToolStripItem link)
		{
			if(!(link is ToolStripControlHost))
				link.Text = m_caption;
			link.ToolTipText = m_hint;
			link.Enabled = m_enabled;
			link.Visible = m_visibility != BarItemVisibility.Never;
			if(m_width > 0)
			{
				link.AutoSize = false;
				link.Width = m_width;
			}
			if(Glyph != null)
				link.Image = Glyph;
			else if(Manager != null && Manager.Images != null && ImageIndex >= 0 && ImageIndex < Manager.Images.Images.Count)
				link.Image = Manager.Images.Images[ImageIndex];
		}

		protected void updateLinks()
		{
			foreach(ToolStripItem link in m_links)
				UpdateLink(link);
		}
	}

	public class BarButtonItem : BarItem
	{
		public BarButtonStyle ButtonStyle;
		public PopupMenu DropDownControl;

		/// <summary>A button with a drop-down popup becomes a split button listing the popup.</summary>
		internal override ToolStripItem CreateLink(ToolStrip strip, int width)
		{
			if(ButtonStyle != BarButtonStyle.DropDown || DropDownControl == null || IsMenu(strip))
				return base.CreateLink(strip, width);
			ToolStripSplitButton button = new ToolStripSplitButton();
			button.ButtonClick += delegate { PerformClick(); };
			// Mono finds the parts of a split button as if it stood in the strip's first row, so on
			// a wrapped row the strip hands the click on itself.
			strip.MouseUp += delegate(object sender, MouseEventArgs e)
			{
				if(button.Enabled && button.Bounds.Contains(e.Location) && e.Y >= button.Height)
				{
					if(e.X >= button.Bounds.Right - button.DropDownButtonWidth)
						button.ShowDropDown();
					else
						PerformClick();
				}
			};
			DropDownControl.AddOwner(button);
			return AddLink(button, width);
		}
	}

	public class BarCheckItem : BarItem
	{
		private bool m_checked;

		public bool Checked { get { return m_checked; } set { m_checked = value; updateLinks(); } }

		protected override void UpdateLink(ToolStripItem link)
		{
			base.UpdateLink(link);
			if(link is ToolStripMenuItem)
				((ToolStripMenuItem)link).Checked = m_checked;
			else
				((ToolStripButton)link).Checked = m_checked;
		}
	}

	public class BarSubItem : BarItem
	{
		public readonly List<LinkPersistInfo> LinksPersistInfo = new List<LinkPersistInfo>();

		/// <summary>Adds an item to the menu, also after the menu has been built.</summary>
		public void AddItem(BarItem item)
		{
			LinkPersistInfo link = new LinkPersistInfo(item);
			LinksPersistInfo.Add(link);
			foreach(ToolStripMenuItem menu in m_links)
				LinkPersistInfo.Fill(menu.DropDown, new LinkPersistInfo[] { link });
		}

		internal override ToolStripItem CreateLink(ToolStrip strip, int width)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem();
			LinkPersistInfo.Fill(menu.DropDown, LinksPersistInfo);
			return AddLink(menu, width);
		}
	}

	public class BarStaticItem : BarItem
	{
		public BarStaticItemSize AutoSize;
		public StringAlignment TextAlignment;
		public DevExpress.XtraEditors.Controls.BorderStyles Border;

		/// <summary>A label; in the status bar a status label that springs or keeps its width.</summary>
		internal override ToolStripItem CreateLink(ToolStrip strip, int width)
		{
			ToolStripLabel label = strip is StatusStrip ? new ToolStripStatusLabel() : new ToolStripLabel();
			label.TextAlign = ContentAlignment.MiddleLeft;
			if(label is ToolStripStatusLabel && AutoSize == BarStaticItemSize.Spring)
				((ToolStripStatusLabel)label).Spring = true;
			return AddLink(label, width);
		}

		/// <summary>A spring label takes the room left, whatever its width.</summary>
		protected override void UpdateLink(ToolStripItem link)
		{
			base.UpdateLink(link);
			if(AutoSize == BarStaticItemSize.Spring)
				link.AutoSize = true;
		}
	}

	/// <summary>An editor on a bar: a text box whose text is the edit value.</summary>
	public class BarEditItem : BarItem
	{
		private object m_editValue;

		public event EventHandler EditValueChanged;

		public RepositoryItem Edit;

		public object EditValue
		{
			get { return m_editValue; }
			set
			{
				m_editValue = value;
				foreach(ToolStripTextBox box in m_links)
					if(box.Text != Convert.ToString(value))
						box.Text = Convert.ToString(value);
				if(EditValueChanged != null)
					EditValueChanged(this, EventArgs.Empty);
			}
		}

		internal override ToolStripItem CreateLink(ToolStrip strip, int width)
		{
			ToolStripTextBox box = new ToolStripTextBox();
			box.TextChanged += delegate { if(box.Text != Convert.ToString(m_editValue)) EditValue = box.Text; };
			return AddLink(box, width);
		}
	}

	public class BarOptions
	{
		public bool DrawDragBorder;
		public bool MultiLine;
		public bool UseWholeRow;
		public bool AllowQuickCustomization;
	}

	public class Bar
	{
		public string BarName;
		public int DockCol;
		public int DockRow;
		public BarDockStyle DockStyle;
		public BarCanDockStyle CanDockStyle;
		public readonly List<LinkPersistInfo> LinksPersistInfo = new List<LinkPersistInfo>();
		public readonly BarOptions OptionsBar = new BarOptions();
	}

	/// <summary>Kept for the form's layout; the strips are docked on the form itself.</summary>
	public class BarDockControl : Control
	{
	}

	public class BarControllerProperties
	{
		public bool AllowLinkLighting;
	}

	public class BarAndDockingController : Component, ISupportInitialize
	{
		public BarAndDockingController(IContainer container) { container.Add(this); }
		public readonly BarControllerProperties PropertiesBar = new BarControllerProperties();
		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>A list of items that drops down from the split buttons of the items that own it.</summary>
	public class PopupMenu : Component, ISupportInitialize
	{
		private readonly List<BarItem> m_items = new List<BarItem>();
		private readonly List<ToolStripSplitButton> m_owners = new List<ToolStripSplitButton>();

		public PopupMenu(IContainer container) { container.Add(this); }

		public BarManager Manager;
		public string Name;

		public void AddItem(BarItem item)
		{
			m_items.Add(item);
			foreach(ToolStripSplitButton owner in m_owners)
				owner.DropDownItems.Add(item.CreateLink(owner.DropDown, 0));
		}

		internal void AddOwner(ToolStripSplitButton owner)
		{
			m_owners.Add(owner);
			foreach(BarItem item in m_items)
				owner.DropDownItems.Add(item.CreateLink(owner.DropDown, 0));
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>Holds the bars and items of a form and puts their strips on it at EndInit.</summary>
	public class BarManager : Component, ISupportInitialize
	{
		public BarManager(IContainer container) { container.Add(this); }

		public readonly List<Bar> Bars = new List<Bar>();
		public readonly List<BarItem> Items = new List<BarItem>();
		public readonly List<BarManagerCategory> Categories = new List<BarManagerCategory>();
		public readonly List<BarDockControl> DockControls = new List<BarDockControl>();
		public readonly List<RepositoryItem> RepositoryItems = new List<RepositoryItem>();
		public bool AllowCustomization;
		public bool AllowMoveBarOnToolbar;
		public bool AllowQuickCustomization;
		public bool AllowShowToolbarsPopup;
		public bool ShowFullMenus;
		public bool ShowShortcutInScreenTips;
		public int MaxItemId;
		public BarAndDockingController Controller;
		public DevExpress.Utils.ToolTipController ToolTipController;
		public System.Windows.Forms.Form Form;
		public ImageList Images;
		public Bar MainMenu;
		public Bar StatusBar;

		public void BeginInit() { }

		/// <summary>
		/// Docks a strip per bar on the form. Controls added last dock first, so the bars go from
		/// the last row to the first.
		/// </summary>
		public void EndInit()
		{
			foreach(BarItem item in Items)
				item.Manager = this;
			List<Bar> bars = new List<Bar>(Bars);
			bars.Sort(delegate(Bar a, Bar b) { return b.DockRow.CompareTo(a.DockRow); });
			foreach(Bar bar in bars)
			{
				ToolStrip strip = bar == MainMenu ? new MenuStrip() : bar == StatusBar ? new StatusStrip() : new ToolStrip();
				strip.Name = bar.BarName;
				strip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
				if(bar.OptionsBar.MultiLine)
					strip.LayoutStyle = ToolStripLayoutStyle.Flow;
				LinkPersistInfo.Fill(strip, bar.LinksPersistInfo);
				Form.Controls.Add(strip);
				if(strip is MenuStrip)
					Form.MainMenuStrip = (MenuStrip)strip;
			}
		}
	}
}
