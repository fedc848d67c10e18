using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace C1.Framework
{
    /// <summary>
    /// Represents set of icons of different size for one image.
    /// </summary>
    [Editor("C1.Win.Design.IconCollectionEditor, C1.Win.5.Design", typeof(System.Drawing.Design.UITypeEditor))]
    public class IconSet : KeyedCollection<Size, C1Icon>, INotifyCollectionChanged
    {
        #region Public members

        /// <summary>
        /// Get icon of specified size. If set does not contain such icon then next available larger size is returned.
        /// If set does not contain larger size than smaller icon is returned.
        /// </summary>
        /// <param name="size">Size of icon.</param>
        /// <returns>Icon with specified size or next available same aspect ratio icon.</returns>
        public C1Icon GetNextAvailableIcon(Size size)
        {
            // Returns null for an empty set.
            if (Count == 0)
            {
                return null;
            }

            if (Contains(size))
            {
                return this[size];
            }

            // find next larger size in collection
            var keys = new List<Size>(Dictionary.Keys);
            keys.Sort(new SizeComparer());

            var currentKey = keys[Count - 1];

            // Scanning downward keeps replacing the candidate with any taller key, so the last
            // kept is the smallest key taller than the request. With keys 16, 24 and 32 and a
            // request of 20, the result is 24; a request of 40 returns 32. Only height is compared
            // here.
            for (int i = Count - 2; i >= 0; i--)
            {
                var key = keys[i];
                if (key.Height > size.Height)
                {
                    currentKey = key;
                }
            }

            return this[currentKey];
        }

        #endregion

        #region ** KeyedCollection implementation

        /// <inheritdoc/>
        protected override Size GetKeyForItem(C1Icon item)
        {
            // An icon is keyed by its Size, so its Size must not change while it is in the set or
            // lookups by size go stale.
            return item.Size;
        }

        /// <inheritdoc/>
        protected override void InsertItem(int index, C1Icon item)
        {
            // An empty size would make every size-less icon share one key.
            if (item.Size.IsEmpty)
            {
                throw new System.ArgumentException("Icon size should be set before adding to collection.", "C1Icon.Size");
            }

            // Duplicate sizes are rejected here, while ReadXml first removes the old icon so that
            // a later entry of the same size replaces it.
            if (Contains(GetKeyForItem(item)))
            {
                throw new System.ArgumentException("Icon of this size already exists in collection.", "C1Icon.Size");
            }

            base.InsertItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, index, item);
        }

        /// <inheritdoc/>
        protected override void RemoveItem(int index)
        {
            // The item is read before removal so the Remove notification can carry it.
            var item = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, index, item);
        }

        /// <inheritdoc/>
        protected override void ClearItems()
        {
            base.ClearItems();
            // Clear is reported as Reset with no item, as the event args require for that action.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, -1, null);
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        /// <param name="action">Notify collection change action.</param>
        /// <param name="index">Item index.</param>
        /// <param name="item">Item.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedAction action, int index, C1Icon item)
        {
            if (CollectionChanged != null)
            {
                NotifyCollectionChangedEventArgs args = null;
                switch (action)
                {
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Remove:
                        args = new NotifyCollectionChangedEventArgs(action, item, index);
                        break;
                    default:
                        args = new NotifyCollectionChangedEventArgs(action);
                        break;
                }

                CollectionChanged(this, args);
            }
        }

        #endregion

        #region ** INotifyCollectionChanged

        /// <summary>
        /// Occurs when the collection changes, either by adding or removing an item.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region ** XML serialization

        /// <summary>
        /// Writes the attributes and child elements of this instance to XML string.
        /// </summary>
        /// <param name="writer">XmlWriter from which the attributes are written.</param>
        public void WriteXml(XmlWriter writer, string postfix = "")
        {
            // An empty set writes nothing, not even an empty element.
            if (Count == 0)
            {
                return;
            }

            writer.WriteStartElement("iconSet" + postfix);

            foreach (var item in this)
            {
                item.WriteXml(writer);
            }

            writer.WriteEndElement();

        }

        /// <summary>
        /// Sets object properties according to XmlNode instance read from XML string.
        /// </summary>
        /// <param name="node">XmlNode from which the attributes are read.</param>
        public void ReadXml(XmlNode node)
        {
            foreach (XmlNode item in node.ChildNodes)
            {
                // Non-element nodes and unknown element names are skipped.
                if (item.NodeType == XmlNodeType.Element)
                {
                    C1Icon child = null;
                    switch (item.Name)
                    {
                        case "bitmapIcon": child = new C1BitmapIcon(); break;
                        case "fontIcon": child = new C1FontIcon(); break;
                        case "pathIcon": child = new C1PathIcon(); break;
                        case "polygonIcon": child = new C1PolygonIcon(); break;
                        case "compositeIcon": child = new C1CompositeIcon(); break;
                    }

                    if (child != null)
                    {
                        child.ReadXml(item);
                        if (Contains(child.Size))
                        {
                            Remove(child.Size);
                        }
                        Add(child);
                    }
                }
            }
        }

        #endregion

        #region ** implementation

        internal class SizeComparer : IComparer<Size>
        {
            public int Compare(Size x, Size y)
            {
                int compare = x.Height.CompareTo(y.Height);
                if (compare == 0)
                {
                    compare = x.Width.CompareTo(y.Width);
                }
                return compare;
            }
        }

        #endregion
    }
}
