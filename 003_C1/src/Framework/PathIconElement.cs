using System.Drawing.Drawing2D;
using System.ComponentModel;
using C1.Svg;

namespace C1.Framework
{
	/// <summary>
	/// Represents the path icon element.
	/// </summary>
	public class PathIconElement : VectorIconElement
	{
		/// <summary>
		/// Create a new instance of the <see cref="PathIconElement"/> class.
		/// </summary>
		public PathIconElement()
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="PathIconElement"/> class with the specified <paramref name="key"/>.
		/// </summary>
		/// <param name="key"></param>
		public PathIconElement(string key) :
			base(key)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathIconElement"/> class with the specified <paramref name="icon"/>.
		/// </summary>
		/// <param name="icon">The icon used to initialize the instance.</param>
		public PathIconElement(C1PathIcon icon) :
			base(icon)
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="PathIconElement"/> class with the specified <paramref name="icon"/> and <paramref name="style"/>.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public PathIconElement(C1PathIcon icon, Style style) :
			base(icon, style)
		{
		}

		/// <summary>
		/// Gets or set a string value that specify the path data.
		/// </summary>
		public string Data
		{
			get
			{
				return _data;
			}
			set
			{
				// Compared by string value, so setting the same data again keeps the current path.
				if (_data != value)
				{
					_data = value;
					SetPathDirty();
				}
			}
		}

		private string _data;

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
		{
			base.OnIconChanged(icon, e);
			var icn = icon as C1PathIcon;
			this.Data = icn.Data;
		}

		/// <summary>
		/// Creates the graphics path for the <see cref="PathIconElement"/>.
		/// </summary>
		protected override GraphicsPath CreatePath()
		{
			var p = new GraphicsPath();
			if (Data != null)
			{
				// Segments are added in order into one GraphicsPath, so later segments continue
				// from earlier ones.
				var pathSegments = SvgParser.Parse(Data);

				foreach (var seg in pathSegments)
				{
					seg.AddToPath(p);
				}
				// With null Data the path stays dirty and empty, so GetImage draws a blank bitmap.
				SetPathDirty(false);
				SetIconDirty();
			}
			return p;
		}
	}
}
