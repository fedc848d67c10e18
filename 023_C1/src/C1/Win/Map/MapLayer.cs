using System.ComponentModel;
using System.Drawing;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// The base class of the layers of a <see cref="C1Map"/>; the map draws them in order.
	/// </summary>
	public abstract class MapLayer : NotifyObject
	{
		private string _name;
		private bool _visible = true;

		/// <summary>
		/// Gets or sets the name of the layer.
		/// </summary>
		[C1Category("Misc"), C1Description("MapLayer.Name", "Gets or sets the name of the layer.")]
		[DefaultValue(null)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets whether the layer is drawn.
		/// </summary>
		[C1Category("Behavior"), C1Description("MapLayer.Visible", "Gets or sets whether the layer is drawn.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value)
					return;
				_visible = value;
				NotifyChanges();
			}
		}

		internal virtual bool ShouldSerialize()
		{
			return !string.IsNullOrEmpty(_name) || !_visible;
		}

		internal virtual void Reset()
		{
			_name = null;
			Visible = true;
		}

		internal abstract void Draw(Graphics g, C1Map map);

		internal abstract HitTestInfo HitTest(Graphics g, C1Map map, Point point);

		/// <summary>
		/// Returns the name of the layer, as the collection editor lists it.
		/// </summary>
		public override string ToString()
		{
			return string.IsNullOrEmpty(_name) ? GetType().Name : _name;
		}
	}
}
