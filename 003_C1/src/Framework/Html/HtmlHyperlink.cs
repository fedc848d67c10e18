using System.ComponentModel.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Design;
using System.Runtime.Versioning;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design.Behavior;
using System.Xml;

using XmlConvert = System.Xml.XmlConvert;

namespace C1.Framework.Html
{
	internal class HtmlHyperlink : HtmlSpan
	{
		public HtmlHyperlink(HtmlDiv parent, Style style) : base(parent, style)
		{
		}

		public override void Parse(HtmlParser parser)
		{
			HyperlinkElement start = new HyperlinkElement();
			start.Start = true;
			start.Name = (string)parser.Attributes["name"];
			start.HRef = (string)parser.Attributes["href"];
			start.Target = (string)parser.Attributes["target"];
			_div.Children.Add(start);
			// i indexes the first child added by the link's body, just after the start marker.
			int i = _div.Children.Count;

			base.Parse(parser);

			int j = _div.Children.Count;

            HyperlinkElement end = (HyperlinkElement)start.Clone();
			end.Start = false;

			_div.Children.Add(end);
			// Covers the body and the end marker, so clicks on any of them hit the link.
			for (int k = i; k <= j; k++)
			{
				_div.Children[k].HitTestable = true;
			}
		}

		protected override void ParseOpenTag(HtmlParser parser)
		{
			// Parse adds the start marker before this runs, so the last child is that marker; the
			// a style applies only when it has an href.
			HyperlinkElement link = _div.Children[_div.Children.Count - 1] as HyperlinkElement;
			string tag = link != null && link.HRef.Length > 0 ? "a" : "span";

			_style = parser.ParseTagStyle(_style, _div, tag);
		}
	}

	/// <summary>
	/// Defines an instance of Element to know href details.
	/// </summary>
	public class HyperlinkElement : Element
	{
		private string _href;
		private string _target;
		private string _name;
		private bool _start;

		/// <summary>
		/// Creates an instance of HyperlinkElement.
		/// </summary>
		public HyperlinkElement() : base()
		{
			// Hidden markers bracket the link's content; they take no visible part in rendering.
			this.Visible = false;
		}

		/// <summary>
		/// Gets or sets the hypertext reference (url) of this instance.
		/// </summary>
		public string HRef 
		{
			get 
			{
				if (_href == null)
				{
					return string.Empty;
				}
				else
				{
					return _href;
				}
			}
			set 
			{
				_href = value;
			}
		}

		/// <summary>
		/// Gets or sets the target of this instance (self/new).
		/// </summary>
		public string Target
		{
			get
			{
				if (_target == null)
				{
					return string.Empty;
				}
				else
				{
					return _target;
				}
			}
			set
			{
				_target = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of this instance above the node.
		/// </summary>
		public string Name
		{	
			get 
			{ 
				if (_name == null)
				{
					return string.Empty;
				}
				else
				{
					return _name;
				}			
			} 
			set 
			{ 
				_name = value; 
			} 
		}

		/// <summary>
		/// Gets or sets whether this instance is start or end of the Href.
		/// </summary>
		public bool Start
		{	
			get { return _start; } 
			set { _start = value; } 
		}
	}
}
