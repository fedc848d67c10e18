using System.Collections.Generic;
using C1.Util.DX;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// A subsection as the designer shows it: a caption above a body holding the field bricks.
	/// Sizes are in pixels at zoom 1.
	/// </summary>
	public class Band
	{
		/// <summary>Twips in a pixel at 96 dpi.</summary>
		internal const float TwipsPerPixel = 15f;

		internal Band(BandSubSection subSection, float captionHeight)
		{
			SubSection = subSection;
			Id = new BBId(subSection.SubSection, null);
			Caption = new BandCaption();
			CaptionHeight = captionHeight;
			BodyHeight = (float)subSection.SubSection.Height / TwipsPerPixel;
			Bricks = new List<Brick>();
			foreach (FieldBase f in subSection.SubSection.Fields)
				Bricks.Add(new Brick(f));
		}

		public BBId Id { get; private set; }

		public BandSubSection SubSection { get; private set; }

		public BandCaption Caption { get; private set; }

		public float CaptionHeight { get; private set; }

		public float BodyHeight { get; private set; }

		public List<Brick> Bricks { get; private set; }

		/// <summary>Gets the height of caption and body at the zoom.</summary>
		public float GetTotalHeight(float zoomFactor)
		{
			return CaptionHeight + BodyHeight * zoomFactor;
		}
	}

	/// <summary>
	/// A subsection of the report with the section it is in.
	/// </summary>
	public class BandSubSection
	{
		internal BandSubSection(SubSection subSection, BandSection owner)
		{
			SubSection = subSection;
			Owner = owner;
		}

		public SubSection SubSection { get; private set; }

		public BandSection Owner { get; private set; }
	}

	/// <summary>
	/// A section of the report with the page width, in pixels at zoom 1.
	/// </summary>
	public class BandSection
	{
		internal BandSection(Section section, float width)
		{
			Section = section;
			Width = width;
		}

		public Section Section { get; private set; }

		public float Width { get; private set; }
	}

	/// <summary>
	/// A field as the designer shows it.
	/// </summary>
	public class Brick
	{
		internal Brick(FieldBase field)
		{
			Field = field;
			Bounds = new RectF((float)field.Left / Band.TwipsPerPixel, (float)field.Top / Band.TwipsPerPixel,
				(float)field.Width / Band.TwipsPerPixel, (float)field.Height / Band.TwipsPerPixel);
		}

		public FieldBase Field { get; private set; }

		/// <summary>Gets the bounds in the band's body, in pixels at zoom 1.</summary>
		public RectF Bounds { get; private set; }
	}
}
