/*
 * Binds a WPF items control to a client view source and drives virtual row loading from the
 * control's vertical scroll bar. The static constructor maps grid type names to specialized
 * handlers, and visible-row queries go to the handler reached through TypedHandler.
 * AttachToControl watches the control's ItemsSource and its Loaded event, and passes each new
 * source to TakeSourceFrom. EnableVirtualMode waits until a vertical ScrollBar appears in the
 * control tree, stores it in _scrollBar, and reloads visible rows on scrolling, drag completion
 * and resizing. Both methods return disposables that undo their subscriptions, and detaching
 * clears _scrollBar.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using C1.Data;
using C1.Data.DataSource;
using C1.LiveLinq.Listeners;
using C1.LiveLinq.Utils;
using C1.Data.Util;

namespace C1.WPF.Data
{
    /// <summary>
    /// Controls all interactions between a hosting control and a source
    /// </summary>
    public class ControlHandler : BaseControlHandler
    {
        /// <summary>
        /// Set when EnableVirtualMode finds the vertical scroll bar and read by the parameterless
        /// GetVisibleRows. It is null before that and after detaching.
        /// </summary>
        ScrollBar _scrollBar;

        #region Services

        internal Control Control
        {
            get { return base.Control as Control; }
            set { base.Control = value; }
        }

        internal new ControlHandler TypedHandler
        {
            get { return base.TypedHandler as ControlHandler; }
            set { base.TypedHandler = value; }
        }

        /// <summary>
        /// Identifies the <see cref="DataSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register(
                "DataSource", typeof(Entities.C1DataSource), typeof(ControlHandler),
            new PropertyMetadata(OnDataSourceChanged));

        static ControlHandler()
        {
            // Handlers are registered by full type name string, not by Type.
            BaseControlHandler.RegisterControlHandlerType("C1.WPF.DataGrid.C1DataGrid", typeof(C1DataGridHandler));
            BaseControlHandler.RegisterControlHandlerType("C1.WPF.FlexGrid.C1FlexGrid", typeof(C1FlexGridHandler));
            BaseControlHandler.RegisterControlHandlerType("System.Windows.Controls.DataGrid", typeof(DataGridHandler));
        }

        /// <summary>
        /// Gets or sets the data source used by the handler.
        /// </summary>
        public Entities.C1DataSource DataSource
        {
            get { return (Entities.C1DataSource)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
 
        private static void OnDataSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var h = o as ControlHandler;
            // Changes made at design time do not reattach the handler.
            if (h != null && !BaseControlHandler.IsDesignTime)
                h.ReattachToControl();
        }

        internal override IC1DataSource GetDataSource()
        {
            // Lookup order is the explicit DataSource, then the owner of a ClientCollectionView in
            // ItemsSource, then the DataItem of an ItemsSource binding.
            if (DataSource != null)
                return DataSource;

            if (Control != null)
            {
                // Read through dynamic because Control is typed only as the general Control class.
                dynamic itemsSource = ((dynamic)Control).ItemsSource;

                var itemsCV = itemsSource as ClientCollectionView;
                if (itemsCV != null)
                {
                    var ds = itemsCV.Owner.DataSourceOwner;
                    if (ds != null)
                        return ds;
                }

                // Obtain from the binding even if it's not assigned to the control
                try
                {
                    // NOTE: fields are not inherited, so we do the following trick
                    FieldInfo fi = null;
                    // For example, on a DataGrid the field is found on ItemsControl after walking
                    // up the base types.
                    for (Type t = Control.GetType(); t != null; t = t.BaseType)
                    {
                        fi = t.GetField("ItemsSourceProperty", BindingFlags.Static | BindingFlags.Public);
                        if (fi != null)
                            break;
                    }
                    if (fi != null)
                    {
                        var prop = (DependencyProperty)fi.GetValue(null);
                        var binding = BindingOperations.GetBindingExpression(Control, prop);
                        // If the binding's DataItem is not an IC1DataSource, the result is null.
                        if (binding != null)
                            return binding.DataItem as IC1DataSource;
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        internal override IDisposable AttachToControl()
        {
            var attachment = base.AttachToControl();

            var ctl = Control;
            // A control without an ItemsSource property gets an empty disposable and no source
            // tracking.
            if (ctl == null || ctl.GetType().GetProperty("ItemsSource") == null)
                return Disposable.Empty;

            object curItemsSource = null;

            Action onSourceChanged = _synced.MakeSynced(() =>
            {
                object itemsSource = ((dynamic)Control).ItemsSource;

                // Comparing by reference means that repeated notifications for the same source
                // (Loaded and the binding observer) call TakeSourceFrom only once.
                if (itemsSource == curItemsSource) return;
                curItemsSource = itemsSource;

                TakeSourceFrom(itemsSource);
            });

            RoutedEventHandler onControlLoaded = (e, o) => onSourceChanged();

            ctl.Loaded += onControlLoaded;
            var itemsSourceObserver = BindingObserver.Subscribe(ctl, "ItemsSource", onSourceChanged);

            // This initial call picks up an ItemsSource that is already set before any event
            // fires.
            onSourceChanged();

            return BaseControlHandler.AsDisposable(() =>
            {
                attachment.Dispose();

                _scrollBar = null;

                ctl.Loaded -= onControlLoaded;
                itemsSourceObserver.Dispose();
            });
        }

#endregion Services

        #region VisibleRows

        /// <summary>
        /// Delegates to the typed handler. With no typed handler, it returns false with both
        /// outputs at -1.
        /// </summary>
        internal virtual bool GetVisibleRows(ScrollBar verticalScrollBar, out int first, out int count)
        {
            first = count = -1;

            return TypedHandler != null &&
            TypedHandler.GetVisibleRows(verticalScrollBar, out first, out count);
        }

        /// <summary>
        /// Uses the scroll bar captured by EnableVirtualMode, which may still be null.
        /// </summary>
        internal override bool GetVisibleRows(out int first, out int count)
        {
            return GetVisibleRows(_scrollBar, out first, out count);
        }

        #endregion VisibleRows


        #region VirtualMode support

        internal override IDisposable EnableVirtualMode()
        {
            var source = Source as ClientViewSource;

            // Checked at each event rather than once, so a later change to the virtual mode
            // settings takes effect without rewiring.
            Func<bool> isVirtualMode = () => VirtualModeInternal && source.VirtualMode == VirtualModeKind.Rows;

            // If the scroll bar already exists, it is wired now. Otherwise the search repeats on
            // each Loaded event until it is found.
            return OnFound<ScrollBar>(Control,
            sb => sb.Orientation == Orientation.Vertical,
            scrollBar =>
            {

                _scrollBar = scrollBar;
                // The first load uses direction 0, meaning no scroll direction.
                LoadVisibleRows(0);

                Func<Thumb, bool> thumbPredicate = null;

                // -1 marks that there is no previous value, so the first load reports direction 0.
                double prevScrollValue = -1;

                Action loadVisible = () =>
                {
                    if (!isVirtualMode()) return;
                    int dir = 0;
                    if (prevScrollValue >= 0)
                        dir = _scrollBar.Value.CompareTo(prevScrollValue);
                    prevScrollValue = _scrollBar.Value;
                    LoadVisibleRows(dir);
                };

                // subscribe to scroll bar value changed and client view load notifications
                Thumb thumb = null;

                DragCompletedEventHandler onDragCompleted = (s, e) =>
                {
                    if (!isVirtualMode()) return;
                    loadVisible();
                };


                RoutedPropertyChangedEventHandler<double> onScroll = (e, o) =>
                {
                    if (!isVirtualMode()) return;

                    // The thumb is looked up on the first scroll event and cleared when it
                    // unloads, so a later scroll searches for it again.
                    if (thumb == null)
                    {
                        thumb = ControlUtil.FindDescedant<Thumb>(scrollBar, thumbPredicate);
                        if (thumb != null)
                        {
                            thumb.DragCompleted += onDragCompleted;
                            thumb.Unloaded += (p, s) => { thumb = null; };
                        }
                    }

                    // Value changes during a thumb drag are ignored. DragCompleted then loads
                    // once, at the final position.
                    if (thumb == null || !thumb.IsDragging)
                        loadVisible();
                };

                scrollBar.ValueChanged += onScroll;

                var itemsReleasing = WireItemsReleasing();
                var controlHeightChanging = WireControlHeightChanging();

                return BaseControlHandler.AsDisposable(() =>
                 {
                     // The thumb is unsubscribed only if it is still held; an unloaded thumb has
                     // already been dropped.
                     if (thumb != null)
                         thumb.DragCompleted -= onDragCompleted;

                     scrollBar.ValueChanged -= onScroll;

                     controlHeightChanging.Dispose();
                     itemsReleasing.Dispose();
                 });

            });


        }

        IDisposable WireControlHeightChanging()
        {
            var ctl = Control;
            if (ctl == null) return Disposable.Empty;

            SizeChangedEventHandler handler = (sender, args) =>
            {
                // A resize can change how many rows fit, so rows reload with direction 0.
                LoadVisibleRows(0);
            };

            ctl.SizeChanged += handler;
            return Disposable.Create(() => { ctl.SizeChanged -= handler; });
        }


        /// <summary>
        /// Runs func on every Loaded event of the element and disposes the previous result first,
        /// so only the latest result stays live. A null result becomes an empty disposable.
        /// </summary>
        static IDisposable OnLoaded(FrameworkElement element, Func<IDisposable> func)
        {
            var result = Disposable.Empty;

            RoutedEventHandler onLoaded = (e, o) => { result.Dispose(); result = func() ?? Disposable.Empty; };

            element.Loaded += onLoaded;

            // Disposing removes the Loaded hook and releases the last result.
            return BaseControlHandler.AsDisposable(() => { element.Loaded -= onLoaded; result.Dispose(); });
        }

        /// <summary>
        /// Searches the descendants of ancestor for a T that matches predicate and passes the first
        /// one found to selector. A null predicate accepts any T.
        /// </summary>
        static IDisposable OnFound<T>(FrameworkElement ancestor,
            Func<T, bool> predicate, Func<T, IDisposable> selector)
            where T : DependencyObject
        {
            if (predicate == null) predicate = _ => true;

            Func<IDisposable> func = () =>
            {
                var element = ControlUtil.FindDescedant(ancestor, predicate);
                if (element == null) return null;

                return selector(element);
            };

            // A non-null result means the element was found immediately, and no Loaded hook is
            // added.
            return func() ?? OnLoaded(ancestor, func);
        }
        #endregion

        
    }
}
