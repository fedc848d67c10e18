/*
 * Carries the mouse button, link address and target of a clicked hyperlink, fixed at construction
 * and read-only afterwards; the label's mouse-down handler builds one from the hit hyperlink
 * element and hands it to OnLinkClicked.
 */
namespace C1.Win.SuperTooltip
{
	#region Using directives

	using System;
	using System.Windows.Forms;
	#endregion

	/// <include file="../docs/C1SuperLabel.uex" path="docs/LinkClickedEventArgs/class/*" />
	public class C1SuperLabelLinkClickedEventArgs : EventArgs
	{
		/// <summary>
		/// Assigned only in the constructor, so handlers all see the same values.
		/// </summary>
		private MouseButtons _button;
		private string _href, _target;

		/// <include file="../docs/C1SuperLabel.uex" path="docs/LinkClickedEventArgs/ctor/*" />
		public C1SuperLabelLinkClickedEventArgs(MouseButtons button, string hRef, string target)
		{
			// Arguments are stored as passed, without checks, so HRef and Target may be null.
			_button = button;
			_href = hRef;
			_target = target;
		}

		/// <include file="../docs/C1SuperLabel.uex" path="docs/LinkClickedEventArgs/Properties/Button/*"/>
		public MouseButtons Button
		{
			get { return _button; }
		}

		/// <include file="../docs/C1SuperLabel.uex" path="docs/LinkClickedEventArgs/Properties/HRef/*"/>
		public string HRef
		{
			get { return _href; }
		}

		/// <include file="../docs/C1SuperLabel.uex" path="docs/LinkClickedEventArgs/Properties/Target/*"/>
		public string Target
		{
			get { return _target; }
		}
	}
}
