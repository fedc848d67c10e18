using System;
using System.Collections.Generic;
using System.Linq;
using C1.FlexMap;

namespace C1.Win.Map.Rendering
{
	/// <summary>
	/// Loads the items of a <see cref="VirtualLayer"/> on demand: the slice with the greatest zoom not above
	/// the map's zoom divides the world (longitude -180..180, latitude -90..90) into LatSlices x LongSlices
	/// cells, and each cell in view is requested from the items source once. Moving to another slice drops
	/// the loaded items.
	/// </summary>
	internal class VirtualLayerUpdater
	{
		private readonly VirtualLayer _layer;
		private readonly HashSet<int> _loaded = new HashSet<int>();
		private MapSlice _slice;

		internal VirtualLayerUpdater(VirtualLayer layer)
		{
			_layer = layer;
		}

		/// <summary>
		/// Loads the cells that the map shows.
		/// </summary>
		internal void Update(C1Map map)
		{
			var source = _layer.ItemsSource;
			if (source == null)
				return;
			var slices = _layer.Slices.OrderBy(s => s.Zoom).ToList();
			int index = slices.FindLastIndex(s => s.Zoom <= map.Zoom);
			var slice = index < 0 ? null : slices[index];
			if (slice != _slice)
			{
				_layer.InternalItems.Clear();
				_loaded.Clear();
				_slice = slice;
			}
			if (slice == null || slice.LatSlices <= 0 || slice.LongSlices <= 0)
				return;

			double maxZoom = index + 1 < slices.Count ? slices[index + 1].Zoom : double.PositiveInfinity;
			var northWest = map.ScreenToGeographic(new System.Drawing.PointF(0, 0));
			var southEast = map.ScreenToGeographic(new System.Drawing.PointF(map.ClientSize.Width, map.ClientSize.Height));
			double cellWidth = 360.0 / slice.LongSlices, cellHeight = 180.0 / slice.LatSlices;
			int firstLat = Cell(southEast.Y + 90, cellHeight, slice.LatSlices), lastLat = Cell(northWest.Y + 90, cellHeight, slice.LatSlices);
			int firstLong = Cell(northWest.X + 180, cellWidth, slice.LongSlices), lastLong = Cell(southEast.X + 180, cellWidth, slice.LongSlices);
			for (int lat = firstLat; lat <= lastLat; lat++)
			{
				for (int lon = firstLong; lon <= lastLong; lon++)
				{
					if (!_loaded.Add(lat * slice.LongSlices + lon))
						continue;
					var items = source.Request(slice.Zoom, maxZoom,
						new GeoPoint(-180 + lon * cellWidth, -90 + lat * cellHeight),
						new GeoPoint(-180 + (lon + 1) * cellWidth, -90 + (lat + 1) * cellHeight));
					if (items != null)
					{
						foreach (var item in items)
							_layer.InternalItems.Add(item);
					}
				}
			}
		}

		private static int Cell(double offset, double size, int count)
		{
			return Math.Max(0, Math.Min(count - 1, (int)Math.Floor(offset / size)));
		}
	}
}
