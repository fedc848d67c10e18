// Stand-in for C1.WPF.Core's C1IconTemplate: the outline an icon is made from.
using System.Windows.Media;

namespace C1.WPF.Core
{
	public class C1IconTemplate
	{
		readonly string _data;

		public C1IconTemplate(string data)
		{
			_data = data;
		}

		public static readonly C1IconTemplate ChevronLeft = new C1IconTemplate("M10,0 L12,2 6,8 12,14 10,16 2,8 Z");
		public static readonly C1IconTemplate ChevronRight = new C1IconTemplate("M6,0 L4,2 10,8 4,14 6,16 14,8 Z");
		public static readonly C1IconTemplate ThreeDotsHorizontal = new C1IconTemplate(
			"M2,6 A2,2 0 1 1 2,10 A2,2 0 1 1 2,6 Z M8,6 A2,2 0 1 1 8,10 A2,2 0 1 1 8,6 Z M14,6 A2,2 0 1 1 14,10 A2,2 0 1 1 14,6 Z");

		public C1Icon CreateIcon()
		{
			return new C1Icon(Geometry.Parse(_data));
		}
	}
}
