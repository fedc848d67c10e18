using System.ComponentModel;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// An object that tells its owner when one of its properties changes.
	/// </summary>
	internal abstract class NotifyObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
