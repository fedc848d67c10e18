using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Parser
{
	/// <summary>
	/// Offers a list of values as an operand stack: the last value is popped first, as if the
	/// values had been pushed in order by a content stream.
	/// </summary>
	internal class OperandStackWrapper<T> : IOperandStack
	{
		private readonly IList<T> _values;
		private int _count;

		public OperandStackWrapper(PdfDocument doc, IList<T> values)
		{
			Doc = doc;
			_values = values;
			_count = values?.Count ?? 0;
		}

		public int Count => _count;

		public PdfDocument Doc { get; }

		public bool TryPop(out object v)
		{
			if (_count == 0)
			{
				v = null;
				return false;
			}
			v = _values[--_count];
			return true;
		}
	}
}
