using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>Places a list's items in its holder and moves them when the list scrolls.</summary>
	public interface IListStrategy
	{
		void Init(ListSettings setting, Sprite holder);
		void Layout();
		void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex);
	}
}
