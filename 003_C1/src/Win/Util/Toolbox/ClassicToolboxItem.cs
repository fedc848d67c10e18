/*
 * Two toolbox item types draw a small badge image, taken from an embedded PNG resource, onto the
 * lower-right corner of their own toolbox bitmap when constructed. One uses ClassicIcon.png and
 * the other LegacyIcon.png; apart from that the two classes do the same thing. The resource is
 * found by matching the end of each manifest resource name against the file name.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.IO;

namespace C1.Win.Util.Toolbox
{
	[Serializable]
	public class ClassicItem : ToolboxItem
	{
		public ClassicItem()
		{
			MakeClassic();
		}

		public ClassicItem(Type toolType)
			: base(toolType)
		{
			MakeClassic();
		}

		/// <summary>
		/// The serialization constructor restores state through Deserialize and does not run the
		/// badge-drawing step.
		/// </summary>
		private ClassicItem(SerializationInfo info, StreamingContext context)
		{
			Deserialize(info, context);
		}

		private void MakeClassic()
		{
			// Items that have no bitmap get no badge.
			if (Bitmap == null)
				return;
			Graphics graphics = Graphics.FromImage(Bitmap);
			Image classicIcon = GetImageFromResource("ClassicIcon.png");
			// The offset puts the badge flush with the bottom-right corner, e.g. a 16x16 bitmap
			// and an 8x8 badge give (8, 8); the drawing changes the item's bitmap in place.
			graphics.DrawImage(classicIcon, Bitmap.Width - classicIcon.Width, Bitmap.Height - classicIcon.Height);
		}

		private Image GetImageFromResource(string resourceName)
		{
			string fullResourceName = GetFullResourceName(resourceName);
			// The stream stays open for the lifetime of the image, as GDI+ requires.
			Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fullResourceName);
			return Image.FromStream(resourceStream);
		}

		private string GetFullResourceName(string resourceName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			// The leading dot makes the match start at a name segment, so "Ns.XClassicIcon.png"
			// does not match "ClassicIcon.png".
			resourceName = "." + resourceName;
			var names = asm.GetManifestResourceNames();
			string name = string.Empty;

			for (int i = 0; i < names.Length; i++)
			{
				name = names[i];
				// The first match in manifest order is returned, and case is ignored; if nothing
				// matches, an empty name is returned.
				if (name.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
			}
			return string.Empty;
		}
	}

	[Serializable]
	public class LegacyItem : ToolboxItem
	{
		public LegacyItem()
		{
			MakeLegacy();
		}

		public LegacyItem(Type toolType)
			: base(toolType)
		{
			MakeLegacy();
		}

		private LegacyItem(SerializationInfo info, StreamingContext context)
		{
			Deserialize(info, context);
        }

		private void MakeLegacy()
		{
			if (Bitmap == null)
				return;
			Graphics graphics = Graphics.FromImage(Bitmap);
			Image classicIcon = GetImageFromResource("LegacyIcon.png");
			// Same corner placement as the classic badge.
			graphics.DrawImage(classicIcon, Bitmap.Width - classicIcon.Width, Bitmap.Height - classicIcon.Height);
		}

		private Image GetImageFromResource(string resourceName)
		{
			string fullResourceName = GetFullResourceName(resourceName);
			// The stream stays open for the lifetime of the image, as GDI+ requires.
			Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fullResourceName);
			return Image.FromStream(resourceStream);
		}

		private string GetFullResourceName(string resourceName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			resourceName = "." + resourceName;
			var names = asm.GetManifestResourceNames();
			string name = string.Empty;

			for (int i = 0; i < names.Length; i++)
			{
				name = names[i];
				if (name.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
			}
			return string.Empty;
		}
	}
}
