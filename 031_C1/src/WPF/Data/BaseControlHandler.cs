using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

using C1.Data;
using C1.Data.DataSource;
using C1.LiveLinq.Utils;

namespace C1.WPF.Data
{
    /// <summary>
    /// Joins a control to the view source its items come from. Set on a control through the attached
    /// <see cref="ControlHandlerProperty"/>; the handler registered for the control's type (the typed
    /// handler) tells which rows are in view, and in virtual mode those rows are loaded.
    /// </summary>
    public abstract class BaseControlHandler : DependencyObject
    {
        static readonly Dictionary<string, Type> _handlerTypes = new Dictionary<string, Type>();

        internal readonly Synchronizer _synced = new Synchronizer();

        IDisposable _attachment, _virtualMode;

        /// <summary>
        /// Identifies the ControlHandler attached property: the handler of a control.
        /// </summary>
        public static readonly DependencyProperty ControlHandlerProperty =
            DependencyProperty.RegisterAttached("ControlHandler", typeof(BaseControlHandler), typeof(BaseControlHandler),
            new PropertyMetadata(OnControlHandlerChanged));

        /// <summary>
        /// Gets the handler of <paramref name="element"/>.
        /// </summary>
        public static BaseControlHandler GetControlHandler(DependencyObject element)
        {
            return (BaseControlHandler)element.GetValue(ControlHandlerProperty);
        }

        /// <summary>
        /// Sets the handler of <paramref name="element"/>.
        /// </summary>
        public static void SetControlHandler(DependencyObject element, BaseControlHandler value)
        {
            element.SetValue(ControlHandlerProperty, value);
        }

        static void OnControlHandlerChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var old = e.OldValue as BaseControlHandler;
            if (old != null)
            {
                old.Control = null;
                old.ReattachToControl();
            }
            var h = e.NewValue as BaseControlHandler;
            if (h != null)
            {
                h.Control = o;
                if (!IsDesignTime)
                    h.ReattachToControl();
            }
        }

        /// <summary>
        /// Registers the typed handler of the controls whose type (or a base type) has the full name <paramref name="controlTypeName"/>.
        /// </summary>
        internal static void RegisterControlHandlerType(string controlTypeName, Type handlerType)
        {
            _handlerTypes[controlTypeName] = handlerType;
        }

        internal static bool IsDesignTime
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        internal static IDisposable AsDisposable(Action dispose)
        {
            return Disposable.Create(dispose);
        }

        internal DependencyObject Control { get; set; }

        internal BaseControlHandler TypedHandler { get; set; }

        /// <summary>
        /// The view source of the control's items, or null.
        /// </summary>
        internal object Source { get; private set; }

        /// <summary>
        /// True while virtual mode is enabled for the current source.
        /// </summary>
        internal bool VirtualModeInternal { get; private set; }

        /// <summary>
        /// Drops the attachment to the control and attaches again.
        /// </summary>
        internal void ReattachToControl()
        {
            if (_attachment != null)
                _attachment.Dispose();
            _attachment = Control == null ? null : AttachToControl();
        }

        internal virtual IC1DataSource GetDataSource()
        {
            return null;
        }

        /// <summary>
        /// Creates the typed handler of the control; the result undoes the attachment.
        /// </summary>
        internal virtual IDisposable AttachToControl()
        {
            for (Type t = Control.GetType(); t != null && TypedHandler == null; t = t.BaseType)
            {
                Type handlerType;
                if (_handlerTypes.TryGetValue(t.FullName, out handlerType))
                {
                    TypedHandler = (BaseControlHandler)Activator.CreateInstance(handlerType);
                    TypedHandler.Control = Control;
                }
            }
            return AsDisposable(() =>
            {
                TakeSourceFrom(null);
                TypedHandler = null;
            });
        }

        /// <summary>
        /// Takes the view source of a control's item source: a view of this handler's data source. In virtual
        /// mode the rows in view are loaded from then on.
        /// </summary>
        internal void TakeSourceFrom(object itemsSource)
        {
            if (_virtualMode != null)
            {
                _virtualMode.Dispose();
                _virtualMode = null;
            }
            var view = itemsSource as ClientCollectionView;
            Source = view != null && view.Owner.DataSourceOwner == GetDataSource() ? view.Owner : null;
            if (TypedHandler != null)
                TypedHandler.Source = Source;

            var source = Source as ClientViewSource;
            if (source != null && source.VirtualMode == VirtualModeKind.Rows)
            {
                VirtualModeInternal = true;
                var enabled = EnableVirtualMode();
                _virtualMode = AsDisposable(() =>
                {
                    VirtualModeInternal = false;
                    enabled.Dispose();
                });
            }
        }

        internal virtual bool GetVisibleRows(out int first, out int count)
        {
            first = count = -1;
            return false;
        }

        internal virtual IDisposable EnableVirtualMode()
        {
            return Disposable.Empty;
        }

        /// <summary>
        /// Loads the rows in view; while scrolling (<paramref name="direction"/> 1 down, -1 up) one more
        /// screen of rows ahead is loaded too.
        /// </summary>
        internal void LoadVisibleRows(int direction)
        {
            var source = Source as ClientViewSource;
            int first, count;
            if (source == null || !GetVisibleRows(out first, out count))
                return;
            if (direction < 0)
                first -= count;
            source.View.LoadRows(first, direction == 0 ? count : 2 * count);
        }

        /// <summary>
        /// When the view drops its rows (a reset), the rows in view are loaded again.
        /// </summary>
        internal IDisposable WireItemsReleasing()
        {
            var source = Source as ClientViewSource;
            if (source == null)
                return Disposable.Empty;
            NotifyCollectionChangedEventHandler handler = (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    LoadVisibleRows(0);
            };
            source.View.CollectionChanged += handler;
            return Disposable.Create(() => source.View.CollectionChanged -= handler);
        }
    }
}
