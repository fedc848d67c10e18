using System.ComponentModel;
using System.Runtime.CompilerServices;
using C1.Win.Document.Serialization;

namespace C1.Win.FlexReport.FlexChart
{
	/// <summary>
	/// A named part of a report chart (a series...): owned by a collection of its chart field,
	/// copied with <see cref="AssignFrom"/>, written to report XML through its props table.
	/// </summary>
	public abstract class ChartNamedObject : IC1Serializable, IStyleOwner, INotifyPropertyChanged
	{
		private object _owner;
		private string _name;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;
				_name = value;
				OnPropertyChanged();
			}
		}

		/// <summary>Gets the collection holding the object, or null.</summary>
		[Browsable(false)]
		public object Owner
		{
			get { return _owner; }
			internal set { SetOwner(value); }
		}

		protected virtual void SetOwner(object value)
		{
			_owner = value;
		}

		/// <summary>Gets the chart field the object belongs to, or null.</summary>
		[Browsable(false)]
		public abstract FlexChartFieldBase Field { get; }

		[Browsable(false)]
		public C1FlexReport ParentReport
		{
			get { return Field == null ? null : Field.ParentReport; }
		}

		public abstract object CreateSame();

		public abstract void AssignFrom(object source);

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		void IStyleOwner.OnStyleChanged()
		{
			OnPropertyChanged("Style");
		}

		#region serialization

		internal abstract IC1PropsTable GetPropsTable();

		void IC1Serializable.Serialize(C1WriterBase writer)
		{
			writer.WriteIfNotNullOrEmpty("Name", _name);
			GetPropsTable().Serialize(writer, this);
		}

		void IC1Serializable.Deserialize(C1ReaderBase reader)
		{
			GetPropsTable().Deserialize(reader, this);
		}

		void IC1Serializable.ReadProp(C1ReaderBase reader)
		{
			if (reader.PropName == "Name")
				_name = reader.ReadString();
		}

		#endregion
	}
}
