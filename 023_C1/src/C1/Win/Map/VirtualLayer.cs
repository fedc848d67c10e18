using C1.Win.Map.Design;
using C1.Win.Map.Localization;
using C1.Win.Map.Rendering;
using System.ComponentModel;
using System.Drawing.Design;

namespace C1.Win.Map
{
    /// <summary>
    /// Represents a layer that can be populated by vector items in a virtual fashion - supporting large amounts of items that only 
    /// materialize in a cache when we actually need to draw them.
    /// </summary>
    /// <remarks>
    /// This class extends <see cref="VectorLayerBase"/>.
    /// </remarks>
    public class VirtualLayer : VectorLayerBase
    {
        private IMapVirtualSource _itemsSource = null;
        private VirtualLayerUpdater _updater = null;

        /// <summary>
        /// The slice collection lives as long as the layer and is never replaced, which is why
        /// Slices has no setter.
        /// </summary>
        private readonly MapSlicesCollection _slices = new MapSlicesCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualLayer"/> class.
        /// </summary>
        public VirtualLayer()
            : base()
        {
            // Edits to the slices notify this layer, so it refreshes when partitioning changes.
            _slices.SetNotify(this);
        }

        internal VirtualLayerUpdater Updater
        {
            get
            {
                // The updater is created lazily and is rebuilt after ResetUpdater clears it.
                if (_updater == null)
                {
                    _updater = new VirtualLayerUpdater(this);
                }

                return _updater;
            }
        }

        /// <summary>
        /// Gets the <see cref="MapSlicesCollection"/> specifying how the layer is partitioned for virtualizaiton.
        /// </summary>
        [C1Category("Behavior"), C1Description("VirtualLayer.Slices", "Gets the MapSlicesCollection specifying how the layer is partitioned for virtualizaiton.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(MapSlicesCollectionEditor), typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        public MapSlicesCollection Slices
        {
            get
            {
                return _slices;
            }
        }

        private bool ShouldSerializeSlices()
        {
            return _slices != null && _slices.Count > 0;
        }

        private void ResetSlices()
        {
            if (_slices != null)
            {
                _slices.Clear();
            }
        }

        /// <summary>
        /// Gets or sets the current <see cref="IMapVirtualSource"/> for this virtual layer.
        /// </summary>
        [C1Category("Data"), C1Description("VirtualLayer.ItemsSource", "Gets or sets the current IMapVirtualSource for this virtual layer.")]
        [DefaultValue(null)]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public IMapVirtualSource ItemsSource
        {
            get
            {
                return _itemsSource;
            }

            set
            {
                if (_itemsSource == value)
                {
                    return;
                }

                // Items cached from the previous source are dropped and the updater is discarded
                // before the new source is stored, so no stale items or updater state carry over.
                InternalItems.Clear();
                ResetUpdater();
                _itemsSource = value;
                NotifyChanges();
            }
        }

        /// <summary>
        /// Discards the updater; the next read of Updater builds a new one.
        /// </summary>
        internal void ResetUpdater()
        {
            _updater = null;
        }

        internal override bool ShouldSerialize()
        {
            return base.ShouldSerialize() || ShouldSerializeSlices() || _itemsSource != null;
        }

        /// <summary>
        /// Reset clears _itemsSource directly, so it does not run the item clearing or notification
        /// done by the ItemsSource setter.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            ResetSlices();
            _itemsSource = null;
        }
    }
}
