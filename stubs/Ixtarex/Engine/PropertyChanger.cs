// Stand-in for the engine's property-change base: raises PropertyChanged with the name a subclass
// reports.
using System.ComponentModel;

namespace Ixtarex.Engine
{
	public class PropertyChanger : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
