using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// GuildInfo's requests tab: the players asking to join (GuildRequestItem), or a line saying
	/// there are none. GuildInfo fills the list and answers the requests.
	/// </summary>
	public class GuildRequestsTab : Sprite
	{
		public ScrollableListBase List_requests { get; private set; }
		public TextBase RequestListEmptyText { get; private set; }

		public GuildRequestsTab()
		{
			List_requests = new ScrollableListBase(ListStrategies.DEFAULT, typeof(GuildRequestItem), new Rectangle(0f, 0f, 1800f, 850f), new Rectangle(0f, 0f, 1800f, 850f), 1f, 1, 0f, 10f)
			{
				Name = "list_requests",
				X = 60f,
				Y = 20f
			};
			AddChild(List_requests);
			RequestListEmptyText = GuildTabText.Create("tf_empty", 60f, 400f, 1800f, 45);
			RequestListEmptyText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
			RequestListEmptyText.Visible = false;
			AddChild(RequestListEmptyText);
		}

		public void Animate()
		{
			TweenMax.From(List_requests, 200, new { alpha = 0f });
		}
	}
}
