using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Shows rich (HTML) tooltips for controls and tool strip items: the <c>ToolTip</c> text that the
	/// component gives each control is shown when the mouse rests on the control and hidden when it leaves.
	/// </summary>
	[ToolboxItem(true)]
	[ProvideProperty("ToolTip", typeof(Control))]
	[ProvideProperty("ToolTip", typeof(ToolStripItem))]
	public class C1SuperTooltip : C1SuperTooltipBase, IExtenderProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1SuperTooltip"/> class.
		/// </summary>
		public C1SuperTooltip()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1SuperTooltip"/> class in a container.
		/// </summary>
		public C1SuperTooltip(IContainer container) : this()
		{
			container.Add(this);
		}

		/// <summary>
		/// Gets whether the component gives tooltips to an object (controls and tool strip items).
		/// </summary>
		public bool CanExtend(object extendee)
		{
			return (extendee is Control && !(extendee is Form)) || extendee is ToolStripItem;
		}

		/// <summary>Gets the tooltip text of a control.</summary>
		[DefaultValue("")]
		public string GetToolTip(Control control)
		{
			return GetToolTipInt(control) ?? string.Empty;
		}

		/// <summary>Sets the tooltip text of a control; an empty text removes the tooltip.</summary>
		public void SetToolTip(Control control, string text)
		{
			SetToolTipInt(control, text);
		}

		/// <summary>Gets the tooltip text of a tool strip item.</summary>
		[DefaultValue("")]
		public string GetToolTip(ToolStripItem item)
		{
			return GetToolTipInt(item) ?? string.Empty;
		}

		/// <summary>Sets the tooltip text of a tool strip item; an empty text removes the tooltip.</summary>
		public void SetToolTip(ToolStripItem item, string text)
		{
			SetToolTipInt(item, text);
		}
	}
}
