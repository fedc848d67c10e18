using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.ComponentModel;

namespace C1.Framework
{
	/// <summary>
	/// Represents the composite icon element.
	/// </summary>
	public class CompositeIconElement : IconElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeIconElement"/> class.
		/// </summary>
		public CompositeIconElement()
		{
			// A parameterless composite has children but no icon and no collection subscription.
			_children = new ElementList(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeIconElement"/> class with the specified <see cref="C1CompositeIcon"/>.
		/// </summary>
		/// <param name="icon"></param>
		public CompositeIconElement(C1CompositeIcon icon) :
			this(icon, new Style())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeIconElement"/> class with the specified <see cref="C1CompositeIcon"/> and <see cref="Style"/>.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public CompositeIconElement(C1CompositeIcon icon, Style style) :
			base(icon, style)
		{
			// Created after the base constructor, whose OnIconChanged call therefore must not
			// touch Children.
			_children = new ElementList(this);

			icon.Icons.CollectionChanged += Icons_CollectionChanged;
			ResetIcons(icon.Icons);
		}

		/// <summary>
		/// Create the element's UI.
		/// </summary>
		protected override void InitializeUI()
		{
		}

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
		{
			base.OnIconChanged(icon, e);
			var icn = icon as C1CompositeIcon;
			// Only a Size change is passed on; the initial call from the constructor passes null
			// arguments and skips this.
			if (e != null && e.PropertyName == "Size")
			{
				foreach (var item in icn.Icons)
				{
					// Each child ends up with the composite's size: width times (parent/child)
					// equals parent width; a child with a zero side divides by zero.
					var scaleX = ((float)icn.Size.Width / (float)item.Size.Width);
					var scaleY = ((float)icn.Size.Height / (float)item.Size.Height);
					var vec = new SizeF(item.Size.Width * scaleX, item.Size.Height * scaleY);
					item.Size = vec.ToSize();
				}
			}
		}

		private ElementList _children;

		/// <summary>
		/// Gets the list of child elements that are contained within this element.
		/// </summary>
		public override ElementList Children
		{
			get
			{
				return _children;
			}
			set
			{
				if (value != this.Children)
				{
					if (value == null)
					{
						throw new System.ArgumentException("ElementList cannot be null.");
					}
					// The list must already belong to this element, so a list cannot be moved
					// between parents.
					if (value.Owner != this)
					{
						throw new System.ArgumentException("ElementList has invalid owner Element.");
					}
					_children = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Called when the element is going to update its layout.
		/// </summary>
		/// <param name="g">The System.Drawing.Graphics object to layout on.</param>
		public override void Layout(Graphics g)
		{
			// Children are laid out before the composite so their sizes are current when it lays
			// out.
			LayoutChildren(g);
			base.Layout(g);
		}

		private void Icons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var icons = sender as IEnumerable<C1Icon>;
			ResetIcons(icons);
		}

		private void ResetIcons(IEnumerable<C1Icon> icons)
		{
			// Any change to the collection rebuilds every child element, so child state is not
			// kept.
			this.Children.Clear();
			foreach (var icn in icons)
			{
				// Children use the icon-only overload and get a fresh Style, not the parent's; an
				// unknown icon type adds null.
				var elem = IconElement.CreateElement(icn);
				this.Children.Add(elem);
			}
		}

		private void LayoutChildren(Graphics g)
		{
			foreach (Element e in this.Children)
			{
				if (e.Visible)
				{
					e.Layout(g);
				}
			}
		}
	}
}
