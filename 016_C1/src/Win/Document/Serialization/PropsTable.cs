using System;
using System.Collections.Generic;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// The serializable properties of a type: for each name, how it is written and read. A property
	/// the table does not hold goes to the object's own <see cref="IC1Serializable.ReadProp"/>.
	/// </summary>
	public class PropsTable<T> : IC1PropsTable where T : IC1Serializable
	{
		private readonly List<KeyValuePair<string, Action<C1WriterBase, T>>> _writers = new List<KeyValuePair<string, Action<C1WriterBase, T>>>();
		private readonly Dictionary<string, Action<C1ReaderBase, T>> _readers = new Dictionary<string, Action<C1ReaderBase, T>>();

		protected void RegisterProp(string name, Action<C1WriterBase, T> write, Action<C1ReaderBase, T> read)
		{
			_writers.Add(new KeyValuePair<string, Action<C1WriterBase, T>>(name, write));
			_readers[name] = read;
		}

		public void Serialize(C1WriterBase writer, IC1Serializable obj)
		{
			foreach (var w in _writers)
				w.Value(writer, (T)obj);
		}

		public void Deserialize(C1ReaderBase reader, IC1Serializable obj)
		{
			while (reader.ReadProp())
			{
				Action<C1ReaderBase, T> read;
				if (_readers.TryGetValue(reader.PropName, out read))
					read(reader, (T)obj);
				else
					obj.ReadProp(reader);
			}
		}
	}
}
