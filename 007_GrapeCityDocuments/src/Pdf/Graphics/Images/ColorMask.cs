/*
 * Holds color-key mask ranges as inclusive min/max pairs, one pair per color component, and tests
 * whether every component of a pixel falls inside its range.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    internal class ColorMask
    {
        [DebuggerDisplay("{_min},{_max}")]
        public struct Item
        {
            private int _min, _max;

            public Item(int min, int max)
            {
                _min = min;
                _max = max;
            }

            public int Min { get { return _min; } set { _min = value; } }
            public int Max { get { return _max; } set { _max = value; } }
        }

        private List<Item> _items = new List<Item>();
        public List<Item> Items => _items;

        /// <summary>
        /// Needs an even-length array, which PdfImage.ReadMask checks before calling. For example,
        /// [0 10 200 255] yields the ranges (0,10) and (200,255).
        /// </summary>
        internal void Read(int[] pa)
        {
            _items.Clear();
            for (int i = 0; i < pa.Length; i += 2)
            {
                _items.Add(new Item(pa[i], pa[i + 1]));
            }
        }

        /// <summary>
        /// Returns false at the first component outside its range. There must be at least as many
        /// items as components, or the List indexer throws. An empty component array returns true.
        /// </summary>
        internal bool IsMasked(int[] colorComponents)
        {
            for (int i = 0; i < colorComponents.Length; i++)
            {
                var c = colorComponents[i];
                var item = _items[i];
                if (c < item.Min || c > item.Max)
                    return false;
            }

            return true;
        }
    }
}
