using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// Reads report XML written by <see cref="C1WriterBase"/>: it walks the property elements of
	/// one object; <see cref="ReadProp"/> moves to the next, the Read methods read the current one.
	/// </summary>
	public class C1ReaderBase
	{
		private readonly IEnumerator<XElement> _props;

		public C1ReaderBase(XElement container)
		{
			_props = container.Elements().GetEnumerator();
		}

		private XElement Current
		{
			get { return _props.Current; }
		}

		/// <summary>Gets the name of the current property.</summary>
		public string PropName
		{
			get { return Current.Name.LocalName; }
		}

		/// <summary>Moves to the next property; false when there is none.</summary>
		public bool ReadProp()
		{
			return _props.MoveNext();
		}

		public string ReadString()
		{
			return ReadString(Current);
		}

		private static string ReadString(XElement e)
		{
			return e.Attribute(C1WriterBase.c_Null) != null ? null : e.Value;
		}

		public double ReadDouble()
		{
			return double.Parse(Current.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public T ReadEnum<T>() where T : struct
		{
			return (T)Enum.Parse(typeof(T), Current.Value);
		}

		public T? ReadNullableEnum<T>() where T : struct
		{
			string s = ReadString();
			return string.IsNullOrEmpty(s) ? (T?)null : (T)Enum.Parse(typeof(T), s);
		}

		/// <summary>Reads the current property's content into <paramref name="obj"/>.</summary>
		public void ReadObject(IC1Serializable obj)
		{
			obj.Deserialize(new C1ReaderBase(Current));
		}

		public void ReadCollection(IList list)
		{
			ReadCollection(list, null);
		}

		/// <summary>
		/// Reads the current property's items into <paramref name="list"/>: strings, or objects of the
		/// list's item type or of the type named by the item's element. An element whose type is not
		/// found goes to <paramref name="readUnknown"/>, and is skipped when that gives null.
		/// </summary>
		public void ReadCollection(IList list, ReadUnknownObjectDelegate readUnknown)
		{
			Type itemType = GetItemType(list);
			var serializable = list as IC1SerializableCollection;
			foreach (XElement e in Current.Elements())
			{
				object item;
				if (itemType == typeof(string))
					item = ReadString(e);
				else
				{
					string typeName = e.Name.LocalName;
					Type type = typeName == C1WriterBase.c_Item ? itemType : FindType(typeName, itemType);
					if (type != null)
					{
						var obj = (IC1Serializable)Activator.CreateInstance(type, true);
						obj.Deserialize(new C1ReaderBase(e));
						item = obj;
					}
					else
					{
						item = readUnknown == null ? null : readUnknown(new C1ReaderBase(e), typeName);
						if (item == null)
							continue;
					}
				}
				if (serializable != null)
					serializable.Add(item);
				else
					list.Add(item);
			}
		}

		private static Type GetItemType(IList list)
		{
			for (Type t = list.GetType(); t != null; t = t.BaseType)
			{
				Type e = t.GetInterfaces().Concat(new[] { t })
					.Where(i => i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(IList<>) || i.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
					.Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
				if (e != null)
					return e;
			}
			return typeof(object);
		}

		private static Type FindType(string fullName, Type baseType)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(fullName, false);
				if (t != null && baseType.IsAssignableFrom(t))
					return t;
			}
			return null;
		}
	}
}
