using C1.Win.Document.Serialization;
using C1.Win.FlexReport.ScriptEngine;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A text that may be a script expression; a change is reported to the owner when it is an
	/// <see cref="IScriptContextProvider"/>.
	/// </summary>
	public class ScriptStringValue : IC1Serializable
	{
		private string _value;

		public object Owner { get; set; }

		public string Value
		{
			get { return _value; }
			set
			{
				if (_value == value)
					return;
				_value = value;
				var provider = Owner as IScriptContextProvider;
				if (provider != null)
					provider.OnChanged(this);
			}
		}

		internal bool ShouldSerialize()
		{
			return !string.IsNullOrEmpty(_value);
		}

		/// <summary>Clears a value evaluated during rendering; the script engine keeps none here.</summary>
		internal void ResetValue()
		{
		}

		/// <summary>Releases the script context after rendering; the script engine holds none here.</summary>
		internal void Deinit()
		{
		}

		internal void AssignFrom(ScriptStringValue source)
		{
			_value = source._value;
		}

		/// <summary>Takes the text of <paramref name="source"/>; returns true when it changed.</summary>
		internal bool SetProp(ScriptStringValue source)
		{
			string value = source == null ? null : source._value;
			if (_value == value)
				return false;
			_value = value;
			return true;
		}

		void IC1Serializable.Serialize(C1WriterBase writer)
		{
			writer.WriteIfNotNullOrEmpty("Value", _value);
		}

		void IC1Serializable.Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				((IC1Serializable)this).ReadProp(reader);
		}

		void IC1Serializable.ReadProp(C1ReaderBase reader)
		{
			if (reader.PropName == "Value")
				_value = reader.ReadString();
		}
	}
}
