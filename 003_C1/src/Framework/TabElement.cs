using System;

namespace C1.Framework
{
	/// <summary>
	/// implements a tabbed control, consisting of a tabbed header and content area.
	/// </summary>
	internal class TabElement : DockPanel
	{
		/// <summary>
		/// initializes a new instance of the TabElement class.
		/// </summary>
		/// <param name="style">The style to use.</param>
		public TabElement(Style style) : base(style)
		{
			RowPanel tabArea = new RowPanel();
			AddChild(tabArea, System.Windows.Forms.DockStyle.Top);

			RowPanel contentArea = new RowPanel();
			Children.Add(contentArea);
		}

		/// <summary>
		/// initializes a new instance of the TabElement class.
		/// </summary>
		public TabElement() : this(null)
		{ }

		#region Public Properties

		/// <summary>
		/// The tab header area.
		/// </summary>
		public RowPanel TabArea
		{
			get { return Children[0] as RowPanel; }
		}

		/// <summary>
		/// The tab content area.
		/// </summary>
		public RowPanel ContentArea
		{
			get { return Children[1] as RowPanel; }
		}

		/// <summary>
		/// The tab header button which is checked currently.
		/// </summary>
		public TabPageElement SelectedTab
		{
			get
			{
				foreach (Element e in TabArea.Children)
				{
					TabPageElement tab = e as TabPageElement;
					if (tab != null && tab.Checked)
					{
						return tab;
					}
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					// Only a tab already in TabArea can be selected. Setting null does nothing,
					// and unchecking others is left to the radio-button behaviour.
					if (!TabArea.Children.Contains(value))
						throw new ArgumentException("Element is not a member of the TabArea.Children collection");
					value.Checked = true;
				}
			}
		}

		/// <summary>
		/// all available tab headers.
		/// </summary>
		public ElementList TabPages
		{
			get { return TabArea.Children; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// clear all tab headers.
		/// </summary>
		public void Clear()
		{
			TabArea.Children.Clear();
			TabPages.Clear();
		}

		/// <summary>
		/// retrieves the parent tab page not visual child element of the given element.
		/// </summary>
		/// <param name="childElement"></param>
		/// <returns></returns>
		public TabPageElement GetParentTab(Element childElement)
		{
			foreach (Element e in TabArea.Children)
			{
				TabPageElement tab = e as TabPageElement;
				if (tab != null && childElement.IsChildOf(tab.Content))
				{
					return tab;
				}
			}
			return null;
		}

		#endregion

		/// <summary>
		/// updates the right content area when the selected tab changed.
		/// </summary>
		internal void UpdateContentArea()
		{
			ElementList list = ContentArea.Children;
			foreach (Element e in TabArea.Children)
			{
				TabPageElement tab = e as TabPageElement;
				// Each tab's content is added to the content area once, the first time it is seen.
				// After that, visibility alone decides which one is shown.
				if (tab != null && tab.Content != null && !list.Contains(tab.Content))
					list.Add(tab.Content);
			}
			TabPageElement selectedTab = SelectedTab;
			foreach (Element e in list)
				e.Visible = selectedTab != null && e == selectedTab.Content;
		}

		/// <summary>
		/// called when the selected tab has changed.
		/// </summary>
		protected virtual void OnSelectedTabChanged()
		{ }
	}

	/// <summary>
	/// represents a tab page / tab button used by the TabElement instance.
	/// </summary>
	internal class TabPageElement : RadioButtonElement
	{
		private Element _content;

		/// <summary>
		/// initializes a new instance of the TabPageElement class.
		/// </summary>
		/// <param name="style">The style to use.</param>
		/// <param name="text">The caption of the tab.</param>
		public TabPageElement(Style style, string text) : base(style, text)
		{ }

		/// <summary>
		/// initializes a new instance of the TabPageElement class.
		/// </summary>
		/// <param name="text">The caption of the tab.</param>
		public TabPageElement(string text) : this(null, text)
		{ }

		/// <summary>
		/// initializes a new instance of the TabPageElement class.
		/// </summary>
		public TabPageElement() : this(null, null)
		{ }

		/// <summary>
		/// the element shown within the TabElement instances tab page area.
		/// </summary>
		public Element Content
		{
			get { return _content; }
			set
			{
				_content = value;
				UpdateTabContent();
			}
		}

		/// <summary>
		/// updates the shown tab content.
		/// </summary>
		private void UpdateTabContent()
		{
			// Only the checked tab refreshes the content area. It also needs a TabElement
			// ancestor, so a tab that is not yet attached does nothing.
			if (Checked)
			{
				TabElement tabParent = GetParentOfType(typeof(TabElement)) as TabElement;
				if (tabParent != null)
				{
					tabParent.UpdateContentArea();
				}
			}
		}

		/// <summary>
		/// called when the Checked state has changed.
		/// </summary>
		protected override void OnCheckedChanged()
		{
			base.OnCheckedChanged();
			UpdateTabContent();
		}

		/// <summary>
		/// clones this tab page.
		/// </summary>
		/// <returns></returns>
		public override Element Clone()
		{
			TabPageElement clone = (TabPageElement)base.Clone();
			// Content is cloned too, so the copy does not share an element with the original. This
			// requires Content to be set.
			clone.Content = Content.Clone();
			return clone;
		}
	}
}
