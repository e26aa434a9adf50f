// Stand-in for the Android host (Mono.Android): tells its listeners of each layout pass; the
// first pass happens as a listener is added.
using System.Collections.Generic;

namespace Android.Views
{
	public class ViewTreeObserver : Java.Lang.Object
	{
		public interface IOnGlobalLayoutListener
		{
			void OnGlobalLayout();
		}

		readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
		{
			listeners.Add(listener);
			listener.OnGlobalLayout();
		}

		public void DispatchOnGlobalLayout()
		{
			foreach (IOnGlobalLayoutListener listener in listeners.ToArray())
				listener.OnGlobalLayout();
		}
	}
}
