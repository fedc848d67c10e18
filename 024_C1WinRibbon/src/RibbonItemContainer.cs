using System.Xml;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The base of the ribbon's item containers: the element that shows it, its visibility, and its
	/// persistence as XML.
	/// </summary>
	public abstract class RibbonItemContainer
	{
		private bool _visible = true;

		protected RibbonItemContainer()
		{
			CreateElement();
		}

		/// <summary>Creates the element that shows the container.</summary>
		internal abstract void CreateElement();

		/// <summary>Gets or sets the element that shows the container.</summary>
		internal Element XRibbonElement { get; set; }

		/// <summary>Gets the ribbon that holds the container; null until it is loaded into one.</summary>
		internal IRibbonControl Ribbon { get; private set; }

		/// <summary>Gets whether no update of the ribbon is needed: it has none, or it is being set up.</summary>
		internal bool Initializing
		{
			get { return Ribbon == null || Ribbon.Initializing; }
		}

		/// <summary>Gets or sets the name of the container.</summary>
		public string Name { get; set; }

		/// <summary>Gets or sets whether the container is visible; its element follows it.</summary>
		public virtual bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (XRibbonElement != null)
					XRibbonElement.Visible = value;
			}
		}

		internal abstract RibbonItemTypeCode GetRibbonItemTypeCode();

		internal abstract string GetEditorCaption(ItemListType listType);

		/// <summary>Reads the container from its XML element and makes rc its ribbon.</summary>
		internal virtual void Load(XmlNode node, IRibbonControl rc)
		{
			Ribbon = rc;
			Visible = XmlUtil.Read(node, "visible", true);
		}

		/// <summary>Writes the attributes of the container into its XML element.</summary>
		internal virtual void Save(XmlWriter writer)
		{
			XmlUtil.Write(writer, "id", Name, string.Empty);
			XmlUtil.Write(writer, "visible", Visible, true);
		}
	}
}
