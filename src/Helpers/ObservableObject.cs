using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenriZa.Helpers
{
	/// <summary>
	/// Base for models and view models: SetProperty stores a value and notifies bindings when it
	/// changed.
	/// </summary>
	public class ObservableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
				return false;

			backingStore = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			return true;
		}
	}
}
