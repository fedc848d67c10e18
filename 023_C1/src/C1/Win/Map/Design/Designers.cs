/*
 * Collection editors for the map's legend, legend item, layer and slice collections, all built on
 * the shared base editor. Three of them fix the type of new items (MapLegend, MapLegendItem,
 * VectorLayer). The slices editor instead turns off the form's collection editing, so no items can
 * be added or removed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms.Design.Behavior;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using C1.Win.Map.Design;

namespace C1.Win.Map.Design
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class MapLegendsCollectionEditor: CollectionEditorBase
	{

		public MapLegendsCollectionEditor(Type type): base(type)
		{

		}
		protected override Type CreateCollectionItemType()
		{
			return typeof(MapLegend);
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class MapLegendItemsCollectionEditor: CollectionEditorBase
	{
		public MapLegendItemsCollectionEditor(Type type): base(type)
		{

		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(MapLegendItem);
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class MapLayersCollectionEditor: CollectionEditorBase
	{
		public MapLayersCollectionEditor(Type type): base(type)
		{

		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(VectorLayer);
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class MapSlicesCollectionEditor: CollectionEditorBase
	{
		public MapSlicesCollectionEditor(Type type)
			: base(type)
		{

		}

		protected override CollectionForm CreateCollectionForm()
		{
			CollectionForm form = base.CreateCollectionForm();
			// CollectionEditable is not public, so it is found by reflection; if the lookup
			// returns null, the form is left editable.
			PropertyInfo info = form.GetType().GetProperty("CollectionEditable", BindingFlags.NonPublic | BindingFlags.Instance);
			if (info != null)
				info.SetValue(form, false, null);
			return form;
		}
	}
}
