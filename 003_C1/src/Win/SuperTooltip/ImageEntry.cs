namespace C1.Win.SuperTooltip
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// Represents collection entry used by <see cref="IImageService"/> implementation.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof (ImageEntryTypeConverter))]
    public class ImageEntry : ICloneable, ISerializable
    {
        private Image _image;
        private string _key;

        /// <summary>
        /// Initializes new instance of <see cref="ImageEntry"/> class.
        /// </summary>
        /// <param name="key">Image key</param>
        /// <param name="image">Image</param>
        public ImageEntry(string key, Image image)
        {
            _key = key;
            _image = image;
        }

        /// <summary>
        /// Initializes new empty instance of <see cref="ImageEntry"/> class.
        /// </summary>
        public ImageEntry() : this(String.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEntry"/> class from serialized data.
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming content</param>
        protected ImageEntry(SerializationInfo info, StreamingContext context)
        {
            // Only "Key" and "Image" are read and any other entry is ignored, so a missing name
            // leaves that field null rather than throwing.
            SerializationInfoEnumerator entries = info.GetEnumerator();
            while (entries.MoveNext())
            {
                SerializationEntry entry = entries.Current;

                switch (entry.Name)
                {
                    case "Key":
                        _key = (string) entry.Value;
                        break;

                    case "Image":
                        _image = (Image) entry.Value;
                        break;
                }
            }
        }

        #region ISerializable Members
        /// <summary>
        /// Writes the same two names that the serialization constructor reads back, so renaming
        /// either one here breaks deserializing.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", _key);
            info.AddValue("Image", _image);
        }
        #endregion

        #region ICloneable Members
        object ICloneable.Clone()
        {
            // A shallow clone: the copy shares the same Image instance, so disposing it through
            // one entry affects the other.
            return new ImageEntry(_key, _image);
        }
        #endregion

        /// <summary>
        /// Gets or sets the key used to retrieve image from the <see cref="IImageService"/> by name.
        /// </summary>
        /// <value>Image key value</value>
        public string Key
        {
            get {return _key;}
            set {_key = value;}
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>Image</value>
        public Image Image
        {
            get {return _image;}
            set {_image = value;}
        }

        /// <summary>
        /// Creates a new collection of <see cref="ImageEntry"/> objects using <see cref="OpenFileDialog"/>.
        /// </summary>
        /// <param name="multiSelect">Determines whether multiple entries should be created or not.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static ArrayList NewEntries(bool multiSelect)
        {
            ArrayList list = new ArrayList();
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = Strings.ImageFilter;
                // Preloads the name box with a wildcard pattern, so the dialog first lists image
                // files even before a filter is picked.
                dlg.FileName = "*.bmp;*.dib;*.ico;*.cur;*.gif;*.jpg;*.wmf;*.emf;*.png";
                dlg.Multiselect = multiSelect;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    foreach (string name in dlg.FileNames)
                    {
                        // A file that fails to load as an image is silently skipped, so the list
                        // can be shorter than the selection, or empty.
                        try
                        {
                            Image image = Image.FromFile(name);
                            ImageEntry entry = new ImageEntry();
                            // The key is the file name without its folder, so two files with the
                            // same name from different folders get duplicate keys.
                            entry.Key = System.IO.Path.GetFileName(name);
                            entry.Image = image;
                            list.Add(entry);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Returns an empty list, never null, when the dialog is cancelled or no file loaded.
            return list;
        }

        /// <summary>
        /// Creates a new <see cref="ImageEntry"/> objects using <see cref="OpenFileDialog"/>.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static ImageEntry NewEntry()
        {
            // Null means the dialog was cancelled or the chosen file could not be loaded.
            ArrayList list = NewEntries(false);
            if (list.Count > 0)
            {
                return (ImageEntry)list[0];
            }
            return null;
        }
    }

    /// <summary>
    /// TypeConverter for the <see cref="ImageEntry"/> class.
    /// </summary>
    public class ImageEntryTypeConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                return (true);
            else
                return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// Code serialization emits a call to the (string, Image) constructor with the entry's
        /// current Key and Image, so that constructor must stay public.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                System.Reflection.ConstructorInfo ci = typeof(ImageEntry).GetConstructor(new Type[] { typeof(string), typeof(Image) });
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, 
                    new object[] {((ImageEntry)value).Key, ((ImageEntry)value).Image } );
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
