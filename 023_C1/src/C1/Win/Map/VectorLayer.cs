using System.ComponentModel;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// A layer of vector items: placemarks, polylines and polygons.
	/// </summary>
	public class VectorLayer : VectorLayerBase
	{
		/// <summary>
		/// Gets the items of the layer.
		/// </summary>
		[C1Category("Data"), C1Description("VectorLayer.Items", "Gets the items of the layer.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MapCollectionBase<VectorItem> Items
		{
			get { return InternalItems; }
		}
	}
}
