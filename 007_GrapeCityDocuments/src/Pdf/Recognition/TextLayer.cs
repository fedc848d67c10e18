/*
 * Represents one rotation layer of recognized text, with the angle in radians, its cached sine and
 * cosine, and its raw tokens, lines and clusters. Clone deep-copies each list that is not null and
 * points each copied element at the new layer.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Recognition
{
	// Логический слой текста объединяет текст, нанесенный с одним углом поворота
	internal class TextLayer : ITextLayer, ITextTokenOwner, ITextLineOwner
	{
		public readonly float RotationAngle;
		public readonly float Sin;
		public readonly float Cos;  

		public List<TextToken> Tokens; // сырые куски текста
		public List<TextLine> Lines;   // линии текста
		public List<TextCluster> Clusters; // группы близких строк

		public TextLayer(float rotationAngle)
		{
			this.RotationAngle = rotationAngle;
			// Computed once here; tokens and lines read these values through their owner chain
			// when they rotate offsets into page points.
			Sin = (float)Math.Sin(this.RotationAngle);
			Cos = (float)Math.Cos(this.RotationAngle);
		}

		public TextLayer Clone()
		{
			TextLayer dest = new TextLayer(this.RotationAngle);
			if (Tokens != null)
			{
				dest.Tokens = new List<TextToken>();
				foreach (TextToken tok in Tokens)
				{
					TextToken tok1 = tok.Clone();
					tok1.Owner = dest;
					dest.Tokens.Add(tok1);
				}
			}
			if (Lines != null)
			{
				dest.Lines = new List<TextLine>();
				foreach (TextLine ln in Lines)
				{
					TextLine ln1 = ln.Clone();
					ln1.Owner = dest;
					dest.Lines.Add(ln1);
				}
			}
			// Clusters clone their own lines, so the lines inside a cloned cluster are separate
			// objects from those in the cloned Lines list.
			if (Clusters != null)
			{
				dest.Clusters = new List<TextCluster>();
				foreach (TextCluster clust in Clusters)
				{
					TextCluster clust1 = clust.Clone();
					clust1.Owner = dest;
					dest.Clusters.Add(clust1);
				}
			}
			return dest;
		}

		public float RotationAngleDeg => (float)(this.RotationAngle * 180f / Math.PI);

		float ITextLayer.RotationAngle => RotationAngle;

		float ITextLayer.Cos => Cos;

		float ITextLayer.Sin => Sin;

		ITextLayer ITextTokenOwner.TextLayer => this;

		ITextLayer ITextLineOwner.TextLayer => this;
	}
}
