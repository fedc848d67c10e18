using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Represents a collection of <see cref="T:ImageEntry"/> objects.
	/// </summary>
	public class ImageCollection : ObservableCollection<ImageEntry>
	{
		#region Members

		private Component _owner;

		/// <summary>
		/// The filter string used for the designer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const string IMAGE_FILTER = "All Image Files|*.bmp;*.png;*.gif;*.jpg;*.dib;*.ico;*.cur;*.wmf;*.emf|Bitmaps (*.bmp;*.dib)|*.bmp;*.dib|Icons & Cursors (*.ico;*.cur)|*.ico;*.cur|Web Images (*.gif;*.jpg;*.png)|*.gif;*.jpg;*.png|Metafiles (*.wmf;*.emf)|*.wmf;*.emf|All Files (*.*)|*.*";

		#endregion

		#region Object Model

		/// <summary>
		/// Initializes an instance of the ImageCollection class.
		/// </summary>
		/// <param name="owner">The owner of the collection.</param>
		public ImageCollection(Component owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Adds a new <see cref="T:ImageEntry"/> to the collection.
		/// </summary>
		/// <param name="key">The key to reference the image within the 
		/// collection. This key can be used within the html content of 
		/// the ToolTip.</param>
		/// <param name="image">The image itself.</param>
		public void Add(string key, Image image)
		{
			Add(new ImageEntry(key, image));
		}

		/// <summary>
		/// Adds an entire ImageList to the collection.
		/// </summary>
		/// <param name="list">The ImageList to add.</param>
		public void Add(ImageList list)
		{
			// Keys are read from the list's image keys, so images added without a key are not
			// copied.
			foreach (string key in list.Images.Keys)
			{
				Add(key, list.Images[key]);
			}
		}

		/// <summary>
		/// Retrieves an image by string key.
		/// </summary>
		public ImageEntry this[string key]
		{
			get
			{
				int pos = IndexOf(key);
				return pos < 0 ? null : List[pos];
			}
		}

		/// <summary>
		/// Determines if an image exists in the collection.
		/// </summary>
		/// <param name="key">A string image key.</param>
		/// <returns>True if the image is in the collection, false otherwise.</returns>
		public bool Contains(string key)
		{
			return IndexOf(key) > -1;
		}

		/// <summary>
		/// Gets the positional index of the image in this collection.
		/// </summary>
		/// <param name="key">A string image key.</param>
		/// <returns>-1 if no image was found in the collection with the given key.
		/// The index of the image, otherwise.</returns>
		public int IndexOf(string key)
		{
			for (int i = 0; i < List.Count; i++)
			{
				// Keys are matched without regard to case, and the first match wins when keys
				// repeat.
				if (string.Compare(this[i].Key, key, true) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		// convenience property - not exposed because it makes us implement all the sealed IList stuff
		private IList<ImageEntry> List
		{
			get { return Items; }
		}

		internal IDictionary BuildDictionary()
		{
			// Lookups ignore case, as IndexOf does; with duplicate keys the later entry replaces
			// the earlier one.
			Hashtable ht = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			foreach (ImageEntry image in this)
			{
				// Entries without an image are left out, so markup that names them finds nothing.
				if ((object)image.Image != null) // Image is a reference type
					ht[image.Key] = image.Image;
			}
			return ht;
		}

		#endregion
	}
}
