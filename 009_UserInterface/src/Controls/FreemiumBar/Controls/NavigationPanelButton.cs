/*
 * A fixed 324 by 120 row button with an icon at the left, a label, an optional count badge and a
 * lock icon. NotificationLabel parses its string to set the badge, and IsLocked dims the content
 * and shows the lock. The bounds and hit area are the fixed rectangle, not the children's extent.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.FreemiumBar.Controls
{
	/// <summary>
	/// A row of the navigation panel: its icon and label, a count badge while NotificationLabel
	/// holds a number, and dimmed with a lock while IsLocked (it still takes touches).
	/// </summary>
	public class NavigationPanelButton : ButtonBase
	{
		private const float WIDTH = 324f;
		private const float HEIGHT = 120f;

		private BitmapBase mc_icon;
		private NewsIcon mc_notification;
		private AssetBase mc_lock;
		private string _notificationLabel;
		private bool _isLocked;

		public string NotificationLabel
		{
			get { return _notificationLabel; }
			set
			{
				_notificationLabel = value;
				int count;
				// The badge shows only for a positive integer. "3" shows 3, while "0", "-2", "new"
				// or null hide it. The string itself is kept as given.
				mc_notification.Visible = int.TryParse(value, out count) && count > 0;
				if (mc_notification.Visible)
				{
					mc_notification.SetNumber(count);
				}
			}
		}

		public bool IsLocked
		{
			get { return _isLocked; }
			set
			{
				_isLocked = value;
				mc_lock.Visible = value;
				// Locking only changes alpha, so touch handlers must check IsLocked themselves.
				mc_content.Alpha = value ? 0.5f : 1f;
			}
		}

		public NavigationPanelButton(string icon)
		{
			mc_icon = new BitmapBase(icon);
			mc_icon.Name = "mc_icon";
			mc_icon.X = 20f;
			// The icon is centred vertically; for example, an 80-high icon sits at Y 20.
			mc_icon.Y = (HEIGHT - mc_icon.Height) * 0.5f;
			mc_content.AddChild(mc_icon);

			Textfield.X = 140f;
			Textfield.Y = HEIGHT * 0.5f;
			// The label spans from X 140 to 304, leaving 20 at the right edge.
			Textfield.Width = WIDTH - 160f;

			mc_notification = new NewsIcon(NewsIconType.Number);
			mc_notification.Name = "mc_notification";
			mc_notification.X = 110f;
			mc_notification.Y = 20f;
			mc_notification.Visible = false;
			mc_content.AddChild(mc_notification);

			mc_lock = new AssetBase(UserInterface.Assets.commonIcons.icon_lock_small);
			mc_lock.Name = "mc_lock";
			mc_lock.X = WIDTH - 60f;
			// This centring assumes a lock icon 40 pixels high.
			mc_lock.Y = (HEIGHT - 40f) * 0.5f;
			mc_lock.Visible = false;
			mc_content.AddChild(mc_lock);

			HitRect = new Rectangle(0f, 0f, WIDTH, HEIGHT);
		}

		public override Rectangle UpdateLocalBounds()
		{
			// The fixed rectangle is returned so that layouts size the row the same whether or not
			// the badge or lock is shown.
			return new Rectangle(0f, 0f, WIDTH, HEIGHT);
		}
	}
}
