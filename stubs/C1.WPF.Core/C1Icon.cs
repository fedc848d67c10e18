// Stand-in for C1.WPF.Core's C1Icon: a vector icon filled with its control's foreground.
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.Core
{
	public class C1Icon : Shape
	{
		readonly Geometry _geometry;

		public C1Icon(Geometry geometry)
		{
			_geometry = geometry;
			Stretch = Stretch.Uniform;
			SetBinding(FillProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Control), 1) });
		}

		protected override Geometry DefiningGeometry
		{
			get { return _geometry; }
		}
	}
}
