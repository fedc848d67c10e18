/*
 * Turns an img tag into an ImageElement, sized and styled from the tag, and adds it to the
 * enclosing div. The image comes from the root HtmlElement's ImageDictionary first, then from
 * HtmlLoader. When the root is Connected and QuickLoad returns false, a placeholder is shown while
 * a new thread fetches the image and calls SetImage.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Design;
using System.Runtime.Versioning;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design.Behavior;
using System.Xml;
using System.Threading;

using XmlConvert = System.Xml.XmlConvert;

#pragma warning disable CA1416

namespace C1.Framework.Html
{
	internal class HtmlImage : HtmlSpan
	{
		private ImageElement _img;

		private static string[] _inlineAtts;
		private static Image _errImage;

		static HtmlImage()
		{
			// Attribute names that ParseTagInlineStyle reads as inline style for every image.
			_inlineAtts = new string[] { "border", "width", "height", "hspace", "vspace", "dir" };

#region ** LoadResource

			_errImage = ResourceLoader.DecodeImage("iVBORw0KGgoAAAANSUhEUgAAABwAAAAeCAMAAAAIG46tAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAAwBQTFRFAAAAMwAAZgAAmQAAzAAA/wAAADMAMzMAZjMAmTMAzDMA/zMAAGYAM2YAZmYAmWYAzGYA/2YAAJkAM5kAZpkAmZkAzJkA/5kAAMwAM8wAZswAmcwAzMwA/8wAAP8AM/8AZv8Amf8AzP8A//8AAAAzMwAzZgAzmQAzzAAz/wAzADMzMzMzZjMzmTMzzDMz/zMzAGYzM2YzZmYzmWYzzGYz/2YzAJkzM5kzZpkzmZkzzJkz/5kzAMwzM8wzZswzmcwzzMwz/8wzAP8zM/8zZv8zmf8zzP8z//8zAABmMwBmZgBmmQBmzABm/wBmADNmMzNmZjNmmTNmzDNm/zNmAGZmM2ZmZmZmmWZmzGZm/2ZmAJlmM5lmZplmmZlmzJlm/5lmAMxmM8xmZsxmmcxmzMxm/8xmAP9mM/9mZv9mmf9mzP9m//9mAACZMwCZZgCZmQCZzACZ/wCZADOZMzOZZjOZmTOZzDOZ/zOZAGaZM2aZZmaZmWaZzGaZ/2aZAJmZM5mZZpmZmZmZzJmZ/5mZAMyZM8yZZsyZmcyZzMyZ/8yZAP+ZM/+ZZv+Zmf+ZzP+Z//+ZAADMMwDMZgDMmQDMzADM/wDMADPMMzPMZjPMmTPMzDPM/zPMAGbMM2bMZmbMmWbMzGbM/2bMAJnMM5nMZpnMmZnMzJnM/5nMAMzMM8zMZszMmczMzMzM/8zMAP/MM//MZv/Mmf/MzP/M///MAAD/MwD/ZgD/mQD/zAD//wD/ADP/MzP/ZjP/mTP/zDP//zP/AGb/M2b/Zmb/mWb/zGb//2b/AJn/M5n/Zpn/mZn/zJn//5n/AMz/M8z/Zsz/mcz/zMz//8z/AP//M///Zv//mf//zP//////AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA3jnFswAAAFJJREFUOE9jaMQN1jA0XscJBq8kqocgHoC7FtlHaxjoJ8nKev06CGO3kxUIwK7E6iCwHBk68dsJjVm6BcIaJIDuTwYUgBYI2JLgYEx9yB5EYwMAMKpxfJ5EspMAAAAASUVORK5CYII=");

#endregion ** LoadResource
		}

		public HtmlImage(HtmlDiv parent, Style style) : base(parent, style)
		{
		}

		public override void Parse(HtmlParser parser)
		{
			// StartBlock and FinishBlock bracket the whole tag, and Read advances past it before
			// FinishBlock runs.
			parser.StartBlock("img");
            
			_img = new ImageElement();
			_div.Children.Add(_img);

			Style st = Css.CreateNewStyle();
			st = parser.ParseTagInlineStyle(st, _div, _inlineAtts);
			st = parser.ParseTagStyle(st, _div);
			_img.Style = st;
			
			// Only positive style sizes set the element's width or height.
			if (st.Width > 0)
			{
				_img.Width = st.Width;
			}

			if (st.Height > 0)
			{
				_img.Height = st.Height;
			}

			if (st.EnforceRtl)
			{
				_img.RightToLeft = st.RightToLeft;
			}

			string src = parser.Attributes["src"] as string;
			if (src != null && src.Length > 0)
			{
				LoadImage(parser, src);
			}
			parser.Read();
			parser.FinishBlock("img");
		}

		private void LoadImage(HtmlParser parser, string src)
		{
			// Without a root HtmlElement there is no dictionary lookup, the base url is empty, and
			// the image loads synchronously.
			HtmlElement root = _div.GetParentOfType(typeof(HtmlElement)) as HtmlElement;
			if (root != null && root.ImageDictionary != null)
			{
				string key = src.StartsWith("res://") ? src.Substring(6) : src;
				System.Drawing.Image image = root.ImageDictionary[key] as System.Drawing.Image;
				if (image != null)
				{
					SetImage(image);
					return;
				}
			}
			string url = root != null ? root.Url : string.Empty;
			if (!(root != null && root.Connected) || HtmlLoader.QuickLoad(url, src))
			{
				// Load errors are swallowed, and the element is left with no image.
				try
				{
					SetImage(HtmlLoader.GetImage(url, src, true));
				}
				catch (Exception)
				{
				}
			}
			else
			{
				// The placeholder stays in place if the background load fails.
				_img.Image = _errImage;
				ThreadedLoader loader = new ThreadedLoader(this, src, url);
				loader.LoadImage();
			}
		}

		internal void SetImage(Image img)
		{
			_img.Image = img;
			// Stretch scaling makes the image fill the element's bounds.
			_img.Style.ImageScaling = ImageScaling.Stretch;
		}
		
		private class ThreadedLoader
		{
			public ThreadedLoader(HtmlImage owner, string src, string url)
			{
				_owner = owner;
				_src = src;
				_url = url;
			}

			public void LoadImage()
			{
				// Each call starts a new thread, so SetImage runs on that thread rather than the
				// one that parsed the tag.
				Thread thread = new Thread(new ThreadStart(threadStart));
				thread.Start();
			}

			private void threadStart()
			{
				try
				{
					_owner.SetImage(HtmlLoader.GetImage(_url, _src, true));
				}
				catch (Exception)
				{
				}
			}

			private HtmlImage _owner;
			private string _src;
			private string _url;
		}
	}
}
