using System;

namespace GrapeCity.Documents.Pdf.Recognition.TextMap
{
	// Логический слой текста объединяет текст, нанесенный с одним углом поворота
	internal class Layer
	{
		public readonly float RotationAngle;
		public readonly float Sin;
		public readonly float Cos;

		public Layer(float rotationAngle)
		{
			this.RotationAngle = rotationAngle;
			Sin = (float)Math.Sin(this.RotationAngle);
			Cos = (float)Math.Cos(this.RotationAngle);
		}

		/// <summary>
		/// Radians to degrees, e.g. Math.PI gives 180.
		/// </summary>
		public float RotationAngleDeg => (float)(this.RotationAngle * 180f / Math.PI);
	}
}
