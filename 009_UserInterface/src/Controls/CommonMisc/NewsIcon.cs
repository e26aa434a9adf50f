/*
 * Shows a notification badge whose background, arrow or number text depend on a NewsIconType, with
 * a glow and a ring in a separate effect layer that can be animated. The constructor builds the
 * background and effect layer, applies the type through SetType, and leaves the badge hidden and
 * ignoring the mouse. Stage events drive the animation. Removal stops the tweens and subscribes to
 * AddedToStage. On the next add, the animation restarts only if the badge is visible and the
 * tutorial bridge reports a running tutorial.
 */
using System;

using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Controls.CommonMisc
{
	public class NewsIcon : Sprite
	{
		private NewsIconType _type;

		Sprite mc_vfxHolder;
		BitmapBase mc_background;
		BitmapBase mc_arrow;
		BitmapBase mc_glow;
		BitmapBase mc_ring;
		TextBase tf_number;

		public NewsIcon(NewsIconType type = NewsIconType.New) : base()
		{
			mc_background = new UserInterface.Components.BitmapBase();
			mc_background.Name = "mc_background";
			this.AddChild(mc_background);

			mc_vfxHolder = new Sprite();
			mc_vfxHolder.Name = "mc_vfxHolder";

			mc_glow = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuMain.fx_circle_falloff);
			mc_glow.Name = "fx_circle_falloff";
			// Glow, ring and background each get Center(0.5f), so all three share the same anchor.
			mc_glow.Center(0.5f);
			mc_vfxHolder.AddChild(mc_glow);

			mc_ring = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuMain.fx_menu_new_item_ring);
			mc_ring.Name = "fx_menu_new_item_ring";
			mc_ring.Center(0.5f);
			mc_vfxHolder.AddChild(mc_ring);
			UserInterface.Utilities.Colorize.Tint(mc_ring, 0xff3838, 100);

			this.AddChild(mc_vfxHolder);

			SetType(type);

			this.MouseChildren = false;
			this.MouseEnabled = false;
			// Hidden by default. Visibility also decides whether AddedToStageHandler starts the
			// animation.
			this.Visible = false;

			this.RemovedFromStage += RemovedFromStageHandler;
		}

		~NewsIcon()
		{
			this.AddedToStage -= AddedToStageHandler;
			this.RemovedFromStage -= RemovedFromStageHandler;
		}

		public void SetType(NewsIconType type)
		{

			// Arrow and number are detached first so only the element for the new type stays
			// attached. Both objects are kept and reused if that type is set again.
			mc_arrow?.Parent?.RemoveChild(mc_arrow);
			tf_number?.Parent?.RemoveChild(tf_number);

			switch (_type = type)
			{
			    case NewsIconType.Upgrade:
			        {
			            if (mc_arrow == null)
			            {
			                mc_arrow = new BitmapBase(Assets.commonBackgrounds.icon_notification_arrow);
			                mc_arrow.Name = "mc_arrow";
			                mc_arrow.ScaleX = 0.925f;
			                mc_arrow.ScaleY = 0.925f;
			                mc_arrow.Center(0.5f);
			            }

			            this.AddChild(mc_arrow);

			            mc_background.Img = Assets.commonBackgrounds.background_notification_big;
			            mc_background.Center(0.5f);
			            mc_background.ScaleX = 0.85f;
			            mc_background.ScaleY = 0.85f;
			            break;
			        }
				case NewsIconType.Number:
					{
						mc_background.Img = Assets.commonBackgrounds.background_notification_big;
						mc_background.Center(0.5f);
						mc_background.ScaleX = 0.85f;
						mc_background.ScaleY = 0.85f;
						if (tf_number == null)
						{
							tf_number = new TextBase();
							
							tf_number.Name = "tf_chanceNum";
							// The text spans the background width and is shifted left by half of
							// it, to line up with the centered background. For example, a width of
							// 60 gives X = -30.
							tf_number.Width = mc_background.Width;
							tf_number.X = mc_background.Width * -0.5f;
							tf_number.Y = -3.5f;
							tf_number.FontName = "LatinRegular";
							tf_number.FontSize = 45;
							tf_number.TextColor = 0xfebdb9;

							tf_number.Width = mc_background.Width;

						}

						this.AddChild(tf_number);
						break;
					}
				case NewsIconType.Guildwar:
					{
						mc_background.Img = Assets.commonBackgrounds.background_notification_attack;
						mc_background.Center(0.5f);
						mc_background.ScaleX = 1.0f;
						mc_background.ScaleY = 1.0f;
						break;
					}
			    default:
			        {
			            mc_background.Img = Assets.commonBackgrounds.background_notification;
			            mc_background.Center(0.5f);
			            mc_background.ScaleX = 1.1f;
			            mc_background.ScaleY = 1.1f;
			            break;
			        }
			}


		}

		/// <summary>
		/// Does nothing until SetType(Number) has created the text. A count of zero or less still
		/// sets the text but hides it.
		/// </summary>
		public void SetNumber(int num)
		{
			if (tf_number != null)
			{
				tf_number.Text = num.ToString();
				tf_number.Visible = num > 0;
			}
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			this.AddedToStage -= AddedToStageHandler;


			// The root manager is looked up by name on the stage. If it is missing or is not a
			// RootManager, no animation starts.
			if (this.Stage != null)
			{

				var rootManager = this.Stage.GetChildByName(UserInterface.Config.Global.RootName) as UserInterface.Managers.RootManager;

				if (rootManager != null && this.Visible && rootManager.GetBridge<UserInterface.Bridges.Tutorial.TutorialBridge>().IsTutorialRunning)
				{
					PlayAnimation();
				}
			}

		}
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// AddedToStage is subscribed only here, not in the constructor, so the tutorial check
			// runs only when the badge is added again after a removal.
			this.AddedToStage += AddedToStageHandler;

			ReleaseAnimation();
		}

		public void PlayAnimation()
		{
			// Clearing first stops repeated calls from piling up duplicate looping tweens.
			ReleaseAnimation();

			// Values are reset before each tween so every start begins from the same pose. The
			// glow turns to 359 and fades to 0.5 after a 500 delay. The ring grows from 0.1 to 0.6
			// while fading to 0. Both repeat until released.
			mc_glow.ScaleX = 0.225f;
			mc_glow.ScaleY = 0.225f;
			mc_glow.Alpha = 0.8f;
			mc_glow.RotationZ = 0.0f;
			TweenLite.To(mc_glow, 1000, new TweenLiteArgs(
				rotationZ: 359,
				alpha: 0.5f,
				delay: 500,
				repeat: -1,
				cancelationToken: this
			));

			mc_ring.ScaleX = 0.1f;
			mc_ring.ScaleY = 0.1f;
			mc_ring.Alpha = 0.8f;
			TweenLite.To(mc_ring, 1500, new TweenLiteArgs(
				scaleX: 0.6f,
				scaleY: 0.6f,
				alpha: 0,
				delay: 0,
				repeat: -1,
				cancelationToken: this
			));
		}

		/// <summary>
		/// Kills the tweens registered with this instance as cancelation token, the same token
		/// PlayAnimation passes to both of its tweens.
		/// </summary>
		public void ReleaseAnimation()
		{
			TweenMax.KillAllByCancelationToken(this);
		}
	}

}
