/*
 * Represents a configuration toolbar as a ribbon item container: it builds its
 * XRibbonConfigToolBar element, refreshes the ribbon when its visibility changes outside
 * initialization, and is stored as a "configToolBar" XML element.
 */
using System.Xml;

using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Defines a RibbonConfigToolBar element of the C1Ribbon control.
	/// </summary>
	public class RibbonConfigToolBar : RibbonItemContainer
	{
		#region Constructor

		public RibbonConfigToolBar()
			: base()
		{
		}

		#endregion

		#region Element

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonConfigToolBar(this);
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets whether RibbonConfigToolBar is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonConfigToolBar.Visible", "Gets or sets whether RibbonConfigToolBar is visible.")]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Assigning the current value does nothing, so no ribbon refresh happens.
				if (Visible != value)
				{
					base.Visible = value;
					// While initializing, the new value is stored without refreshing the ribbon.
					if (!Initializing)
					{
						Ribbon.UpdateState(true, true);
					}
				}
			}
		}
		#endregion

		#region overrides
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ConfigToolBar;
		}

		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.ConfigToolbarItems:
					return Strings.MiscStrings.ConfigToolBarItemsCE;
			}
			// Any list type other than ConfigToolbarItems has no caption.
			return null;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			// Name comes from the "id" attribute, with string.Empty as the default, before the
			// base class loads the rest.
			Name = XmlUtil.Read(node, "id", string.Empty);
			base.Load(node, rc);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("configToolBar");
			// Whatever the base writes is nested inside the configToolBar element.
			base.Save(writer);
			writer.WriteEndElement();
		}
		#endregion
	}
}
