/*
 * Finds images and raw resource streams that are embedded in assemblies. GetImages scans an
 * assembly's manifest resources one time. It collects Image values from .resources tables, decodes
 * standalone image files, and caches the result in the shared _images table, keyed by the
 * assembly's full name. GetImage reads from that cache, trying an exact match first and then a
 * match on the end of the name. The overloads that take only a name search the entry assembly
 * first and then the calling assembly; GetImage(string) also tries the assembly of a focused
 * control on the active form. DecodeImage turns base64 text into an image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Resources.Extensions;
using System.Drawing;

namespace C1.Framework
{
	public class ResourceLoader
	{
		static public IDictionary GetImages()
		{
			return GetImages(Assembly.GetEntryAssembly());
		}

		static public IDictionary GetImages(Assembly a)
		{
			// A null assembly yields null rather than an empty table. Assembly.GetEntryAssembly
			// returns null when there is no managed entry point.
			if (a == null)
			{
				return null;
			}
			IDictionary images = (IDictionary)_images[a.FullName];
			// Each assembly is scanned only once. An assembly with no images still caches an empty
			// table, so later calls skip the rescan.
			if (images == null)
			{
                images = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
				foreach (string resName in a.GetManifestResourceNames())
				{
					if (resName.EndsWith("resources"))
					{
						// Any failure while reading one .resources table is swallowed, and only
						// that table's images are lost.
						try
						{
							DeserializingResourceReader reader = new DeserializingResourceReader(a.GetManifestResourceStream(resName));
							foreach (DictionaryEntry entry in reader)
							{
								if (entry.Value is Image)
								{
									images[entry.Key] = entry.Value;
								}
							}
						}
						catch { }
					}
					else
					{
						// Only the extension test uses the lowercased name. The key keeps its
						// original casing, but the table compares keys case-insensitively anyway.
						string resourceName = resName.ToLower();
						if (resourceName.EndsWith(".bmp") ||
							resourceName.EndsWith(".png") ||
							resourceName.EndsWith(".gif") ||
							resourceName.EndsWith(".jpg") ||
							resourceName.EndsWith(".jpeg") ||
							resourceName.EndsWith(".emf") ||
							resourceName.EndsWith(".wmf"))
						{
							images[resName] = Image.FromStream(a.GetManifestResourceStream(resName));
						}
					}
				}
				_images[a.FullName] = images;
			}
			return images;
		}

		public static Image GetImage(string name)
		{
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			Assembly callingAssembly = null;
			Image image = GetImage(entryAssembly, name);
			if (image == null)
			{
				callingAssembly = Assembly.GetCallingAssembly();
				image = GetImage(callingAssembly, name);
			}
			if (image == null)
			{
				IContainerControl container = Form.ActiveForm;
				Control activeControl = null;
				Assembly activeAssembly = null;
				// Walks down the chain of active controls and tries only the first control whose
				// assembly differs from the two already searched. It then stops, whether or not
				// that assembly held the image.
				while (container != null && container.ActiveControl != null)
				{
					activeControl = container.ActiveControl;
					activeAssembly = activeControl.GetType().Assembly;
					if ((activeAssembly != entryAssembly) && (activeAssembly != callingAssembly))
					{
						image = GetImage(activeAssembly, name);
						break;
					}
					container = activeControl as IContainerControl;
				}
			}
			return image;
		}

		public static Image GetImage(Assembly a, string name)
		{
			IDictionary images = GetImages(a);
			if (images == null)
			{
				return null;
			}
			Image image = images[name] as Image;
			if (image == null)
			{
				// Falls back to matching the end of the key. For example, the name "close.png"
				// finds the key "MyApp.Images.Close.png". When several keys end with the name, the
				// one the hashtable enumerates first is used.
				name = name.ToLower();
				foreach (string iname in images.Keys)
				{
					if (iname.ToLower().EndsWith(name))
					{
						image = images[iname] as Image;
						break;
					}
				}
			}
			return image;
		}
		public static Stream GetStream(string name)
		{
			Stream stream = GetStream(Assembly.GetEntryAssembly(), name);
			if (stream == null)
			{
				stream = GetStream(Assembly.GetCallingAssembly(), name);
			}
			return stream;
		}
		public static Stream GetStream(Assembly a, string name)
		{
			if (a != null)
			{
				name = name.ToLower();
				// Returns the first manifest resource whose lowercased name ends with the
				// lowercased name, opened as a stream, or null if no resource matches.
				foreach (string resourceName in a.GetManifestResourceNames())
				{
					if (resourceName.ToLower().EndsWith(name))
					{
						return a.GetManifestResourceStream(resourceName);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Converts base64-encoded data to Image object.
		/// </summary>
		/// <param name="data">The base64 string containing the image data to decode.</param>
		/// <returns>A decoded data in image format.</returns>
		public static Image DecodeImage(string data)
		{
			MemoryStream ms = new MemoryStream(Convert.FromBase64String(data));
			// Image.FromStream needs its stream open for the life of the image; this stream is
			// left open and is released with the image.
			return Image.FromStream(ms);
		}

		#region Members

		/// <summary>
		/// Holds the image tables, keyed by assembly full name. It is shared by all callers and is
		/// never cleared.
		/// </summary>
		private static IDictionary _images = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

		#endregion Members
	}
}
