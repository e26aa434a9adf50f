namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>A list control: it shows ItemCount items, one display object each.</summary>
	public interface IList
	{
		int ItemCount { get; set; }
		void DisplayList();
	}
}
