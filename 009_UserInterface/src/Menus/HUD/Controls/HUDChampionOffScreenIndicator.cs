/*
 * Shows an off-screen champion marker: a circular portrait with a frame and an arrow, plus a
 * health bar shown only for some marker types. Each assignment of Data reruns RefreshDisplay.
 * RefreshDisplay swaps art and starts or stops tweens when the health description changes. It
 * clamps the control inside the Global.Master edges, turns the arrow toward the true screen
 * position, and loads the portrait once. At low health, a red frame and arrow appear while
 * mc_holder shakes and mc_pulse fades in and out. Tweens are killed whenever the art is rebuilt or
 * the marker is hidden. IFastAccess exposes 16 members through integer tokens.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Utilities;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Managers;
using Game;
using UserInterface.Components;
using UserInterface.Config;
using Ixtarex.Aspects;
		
		
namespace UserInterface.Menus.HUD.Controls{
	public class HUDChampionOffScreenIndicator: Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Truncated by an (int) cast before being passed as the shake tweens' Repeat, the same -1
		/// that the pulse tween uses.
		/// </summary>
		public static float InDangerAnimationRepeat = -1;

		/// <summary>
		/// The holder starts at plus or minus this value and tweens to the opposite sign, so the
		/// swing is twice the value: 6 pixels on X and 3 on Y.
		/// </summary>
		public static float InDangerAnimationDistanceX = 3;

		public static float InDangerAnimationDistanceY = 1.5f;

		/// <summary>
		/// Cast to int and passed as the shake tween durations, in the same units as the pulse's
		/// 250.
		/// </summary>
		public static float InDangerAnimationTimeIntervalX = 30;

		public static float InDangerAnimationTimeIntervalY = 10;

		private Game.OffScreenMarkersComponent.OffscreenMarker _data;

		private Game.OffscreenMarkerType _currentType;

		private Game.OffscreenMarkerHealthDescription _currentHealthDescription;

		/// <summary>
		/// The inset from the Master edges when clamping: half the frame's width plus 20. A
		/// 100-pixel frame gives 70.
		/// </summary>
		private float _offset;

		private UserInterface.Utilities.TweenLite tween_pulse;

		private UserInterface.Utilities.TweenLite tween_shakeX;

		private UserInterface.Utilities.TweenLite tween_shakeY;

		private UserInterface.Components.ImageLoaderBase mc_portraitLoader;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_holder;

		private UserInterface.Components.BitmapBase mc_frame;

		private UserInterface.Components.BitmapBase mc_arrow;

		private UserInterface.Components.BitmapBase mc_pulse;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_portrait;

		private UserInterface.Components.BitmapBase mc_healthBar;

		private UserInterface.Components.BitmapBase mc_healthFill;

				private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public Game.OffScreenMarkersComponent.OffscreenMarker Data{
			get { return _data; }
			// Every assignment, including position-only changes, reruns RefreshDisplay.
			set { _data = value; RefreshDisplay( ); }
		}

		public HUDChampionOffScreenIndicator ()
		{
			mc_holder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_holder.Name = "mc_holder";
			mc_healthBar = new UserInterface.Components.BitmapBase( Assets.menuHUD.hud_bar_life_empty01 );
			mc_healthBar.Name = "mc_healthBar";
			mc_healthBar.ScaleX = 0.8f;
			// Width is read after ScaleX is set; placing X at minus half of it centres the bar
			// under the control's origin.
			mc_healthBar.X = mc_healthBar.Width * -0.5f;
			mc_healthBar.Y = 80;
			AddChild( mc_healthBar );
			mc_healthFill = new UserInterface.Components.BitmapBase( Assets.menuHUD.hud_bar_life_red );
			mc_healthFill.Name = "mc_healthFill";
			mc_healthFill.X = 2;
			mc_healthFill.Y = 2;
			mc_healthBar.AddChild( mc_healthFill );
			mc_portrait = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_portrait.Name = "mc_portrait";
			mc_holder.AddChild( mc_portrait );
			mc_pulse = new UserInterface.Components.BitmapBase( Assets.menuHUD.hud_dmgIndicator_low_health );
			mc_pulse.Name = "mc_border";
			mc_pulse.Center(0.5f);
			mc_pulse.Visible = false;
			mc_holder.AddChild( mc_pulse );
			mc_frame = new UserInterface.Components.BitmapBase( Assets.menuHUD.hud_dmgIndicator_frame_blue );
			mc_frame.Name = "mc_frame";
			mc_frame.Center(0.5f);
			mc_holder.AddChild( mc_frame );
			mc_arrow = new UserInterface.Components.BitmapBase( Assets.menuHUD.hud_dmgIndicator_arrow_blue );
			mc_arrow.Name = "mc_arrow";
			mc_arrow.Center(0.5f);
			// The arrow bitmap sits 6 pixels off-centre inside its centred container, so turning
			// mc_arrow swings the arrow around the frame.
			mc_arrow.Bitmap.X = 6;
			mc_holder.AddChild( mc_arrow );
			AddChild( mc_holder );

			// These 205×230 bounds are the area LoadPortrait uses for the bitmap fill.
			mc_portraitLoader = new UserInterface.Components.ImageLoaderBase( new Rectangle( 0,0,205,230 ) );
			mc_portraitLoader.Name = "mc_portraitLoader";
			_offset = mc_frame.Width * 0.5f + 20;
			MouseEnabled = false;
			MouseChildren = false;
		}
		private void RefreshDisplay( ) {
			// Parent is needed for GlobalToLocal below, so assigning Data before the control is
			// added does nothing.
			if( _data != null && Parent != null ) {
				// The art and tweens are rebuilt when the health description changes, or when a shown
				// low-health marker lost its tweens while hidden, not on every position update.
				if( _currentHealthDescription != _data.HealthDescription || ( _data.Visible && _data.HealthDescription == OffscreenMarkerHealthDescription.LowHealth && tween_pulse == null ) ) {
					// Old tweens are stopped before either branch, so the high-health branch ends
					// with no shake or pulse running.
					KillTweens( );
					if(_data.HealthDescription == OffscreenMarkerHealthDescription.HighHealth) {
						mc_frame.LoadBitmap( Assets.menuHUD.hud_dmgIndicator_frame_blue );
						mc_frame.Center(0.5f);
						mc_arrow.LoadBitmap( Assets.menuHUD.hud_dmgIndicator_arrow_blue );
						mc_arrow.Center(0.5f);
						mc_arrow.Bitmap.X = 6;
					}
					else if( _data.HealthDescription == OffscreenMarkerHealthDescription.LowHealth ) {
						mc_frame.LoadBitmap( Assets.menuHUD.hud_dmgIndicator_frame );
						mc_frame.Center(0.5f);
						Random rnd = new Random();
						// Next(10) returns 0–9, so the start offset is negative for 6–9 (four
						// cases in ten) and positive otherwise.
						mc_holder.X = rnd.Next(10) > 5 ? -InDangerAnimationDistanceX : InDangerAnimationDistanceX;
						mc_holder.Y = rnd.Next(10) > 5 ? -InDangerAnimationDistanceY : InDangerAnimationDistanceY;
						// Both shake tweens share this callback: when either finishes, both are
						// killed and the holder is reset to (0,0).
						TweenDelegate onTweenFinished = delegate(ITween tween, object param){
							if (tween_shakeX != null){tween_shakeX.Kill();}
							if (tween_shakeY != null){tween_shakeY.Kill();}
							
							mc_holder.X = 0;
							mc_holder.Y = 0;
							
							tween_shakeX = null; 
							tween_shakeY = null;
						};
						
						// Each axis tweens from its random start to the mirror value, and Reverse
						// makes it bounce back. X and Y use different durations, so the paths do
						// not line up.
						tween_shakeX = UserInterface.Utilities.TweenLite.To( mc_holder, (int)InDangerAnimationTimeIntervalX, new TweenLiteArgs{ XTo = -mc_holder.X, Repeat = (int)InDangerAnimationRepeat, Reverse = true, rEaseFunction = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn, OnTweenFinished = onTweenFinished  } );
						tween_shakeY = UserInterface.Utilities.TweenLite.To( mc_holder, (int)InDangerAnimationTimeIntervalY, new TweenLiteArgs{ YTo = -mc_holder.Y,  Repeat = (int)InDangerAnimationRepeat, Reverse = true, rEaseFunction = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn, OnTweenFinished = onTweenFinished  } );
						mc_pulse.Alpha = 1;
						// Alpha starts at 1, fades to 0 over 250 and reverses, with Repeat set to
						// -1.
						tween_pulse = UserInterface.Utilities.TweenLite.To(	mc_pulse,
																			250,
																			new TweenLiteArgs{	AlphaTo = 0.0f,
																								Reverse = true,
																								Repeat = -1,
																								rEaseFunction = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn
																							} );
						mc_pulse.Visible = true;
						mc_arrow.LoadBitmap( Assets.menuHUD.hud_dmgIndicator_arrow );
						mc_arrow.Center(0.5f);
						mc_arrow.Bitmap.X = 6;
					}
				}
				// These are stored after the rebuild so that the next call compares against them;
				// only the health description decides a rebuild.
				_currentType = _data.Type;
				_currentHealthDescription = _data.HealthDescription;
				if( _currentType == OffscreenMarkerType.Ally || _currentType == OffscreenMarkerType.Ally ) {
					mc_healthFill.Img = _currentType == OffscreenMarkerType.Ally ? UserInterface.Assets.menuHUD.hud_enemy_lifeBar_full : UserInterface.Assets.menuHUD.hud_bar_life_red;
					mc_healthBar.Visible = true;
					// Data.Data becomes the fill's horizontal scale, so 0.4 shows the fill at 40%
					// of its width.
					mc_healthFill.ScaleX = (float)_data.Data;
				} else {
					mc_healthBar.Visible = false;
				}
				// ScreenPosition is scaled by the stage size: (0.5, 1.2) on a 1920×1080 stage
				// gives (960, 1296), which is then converted into the parent's space.
				Vector2 pos = Parent.GlobalToLocal( _data.ScreenPosition * new Vector2( Stage.StageWidth, Stage.StageHeight ) );
				// Clamps each axis into the Master rectangle shrunk by _offset. With Right = 1920
				// and _offset = 70, X cannot exceed 1850.
				X = Math.Min( Math.Max( Global.Master.Left + _offset, pos.X ), Global.Master.Right - _offset );
				Y = Math.Min( Math.Max( Global.Master.Top + _offset, pos.Y ), Global.Master.Bottom - _offset );
				// These deltas point from the clamped position to the true one; both are zero when
				// the target is inside the clamp area.
				double xDelta = pos.X - X;
				double yDelta = pos.Y - Y;
				// Atan2 returns −180 to 180 degrees, and adding 360 for negative yDelta maps the
				// result to 0–360. For example, xDelta 0 and yDelta −10 give −90 + 360 = 270.
				mc_arrow.RotationZ = (float)(Math.Atan2( yDelta, xDelta ) * 180 / Math.PI) + (yDelta < 0 ? 360 : 0);
				// The portrait loads only while the marker is visible and no bitmap exists yet.
				// The load is asynchronous, so this call returns before drawing.
				if( _data.Visible && mc_portraitLoader.Bitmap.BitmapData == null ) {
					LoadPortrait();
				}
				Visible = _data.Visible;
				if( !Visible ) {
					// After this, tween_pulse is null. The rebuild check above then restarts the
					// low-health animation the next time the marker is shown.
					KillTweens( );
				}
			}
		}
		/// <summary>
		/// Kills and clears each tween that exists and hides the pulse. The holder's position and
		/// the frame and arrow art are left as they are.
		/// </summary>
		private void KillTweens( ) {
			if( tween_pulse != null ) {
				tween_pulse.Kill( );
				tween_pulse = null;
			}
			if( tween_shakeX != null ) {
				tween_shakeX.Kill( );
				tween_shakeX = null;
			}
			if( tween_shakeY != null ) {
				tween_shakeY.Kill( );
				tween_shakeY = null;
			}
			mc_pulse.Visible = false;
		}
		private async void LoadPortrait() {
			var result = await mc_portraitLoader.Load( _data.ImagePath );
			// On failure the placeholder is tried; drawing happens only if one of the two loads
			// succeeds.
			if(!result.Success)
			{
				result = await mc_portraitLoader.Load( string.Format("{0}placeholder/default_water.png", "heroPortraits/") );
			}
			if( result.Success ) {
				mc_portrait.Graphics.Clear();
				mc_portrait.Graphics.BeginBitmapFill(mc_portraitLoader.Bitmap.BitmapData, mc_portraitLoader.Bounds,false);
				// The 180-pixel circle is then scaled to 136×136 and moved to (−70, −70), so it
				// spans roughly −70 to 66 around the origin.
				mc_portrait.Graphics.DrawEllipse(2, 2, 180, 180);
				mc_portrait.Graphics.EndFill();
			}
			// Size and position are applied even when both loads fail.
			mc_portrait.Width = 136;
			mc_portrait.Height = 136;
			mc_portrait.X = -70;
			mc_portrait.Y = -70;
		}

		/// <summary>
		/// At level 0, tokens 1–15 write fields directly, and token 16 goes through Data so that
		/// RefreshDisplay runs. Other levels are forwarded with level − 1, and unknown tokens throw
		/// FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue (int token, int level, Object value)
		{
			if (level == 0) {
								switch (token) {
				case 1:
					_data = (Game.OffScreenMarkersComponent.OffscreenMarker) value;
                    break;
				case 2:
					_currentType = (Game.OffscreenMarkerType) value;
                    break;
				case 3:
					_currentHealthDescription = (Game.OffscreenMarkerHealthDescription) value;
                    break;
				case 4:
					_offset = (float) value;
                    break;
				case 5:
					tween_pulse = (UserInterface.Utilities.TweenLite) value;
                    break;
				case 6:
					tween_shakeX = (UserInterface.Utilities.TweenLite) value;
                    break;
				case 7:
					tween_shakeY = (UserInterface.Utilities.TweenLite) value;
                    break;
				case 8:
					mc_portraitLoader = (UserInterface.Components.ImageLoaderBase) value;
                    break;
				case 9:
					mc_holder = (Ixtarex.Engine.UI.Flash.Display.Sprite) value;
                    break;
				case 10:
					mc_frame = (UserInterface.Components.BitmapBase) value;
                    break;
				case 11:
					mc_arrow = (UserInterface.Components.BitmapBase) value;
                    break;
				case 12:
					mc_pulse = (UserInterface.Components.BitmapBase) value;
                    break;
				case 13:
					mc_portrait = (Ixtarex.Engine.UI.Flash.Display.Sprite) value;
                    break;
				case 14:
					mc_healthBar = (UserInterface.Components.BitmapBase) value;
                    break;
				case 15:
					mc_healthFill = (UserInterface.Components.BitmapBase) value;
                    break;
				case 16:
					Data = (Game.OffScreenMarkersComponent.OffscreenMarker) value;
                    break;
				default:
                throw new FastAccessException (token);
				}
			} else {
				this.__n93c51a8a61f0a7dde6eca4fe (token, level - 1, value);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue for reads. Value-type members such as _offset and _currentType come
		/// back boxed.
		/// </summary>
		Object IFastAccess.GetFastValue (int token, int level)
		{
			if (level == 0) {
								switch (token) {
				case 1:
					return _data;
				case 2:
					return _currentType;
				case 3:
					return _currentHealthDescription;
				case 4:
					return _offset;
				case 5:
					return tween_pulse;
				case 6:
					return tween_shakeX;
				case 7:
					return tween_shakeY;
				case 8:
					return mc_portraitLoader;
				case 9:
					return mc_holder;
				case 10:
					return mc_frame;
				case 11:
					return mc_arrow;
				case 12:
					return mc_pulse;
				case 13:
					return mc_portrait;
				case 14:
					return mc_healthBar;
				case 15:
					return mc_healthFill;
				case 16:
					return Data;
				default:
                throw new FastAccessException (token);
				}
			} else {
				return this.__n7e112281d370f3d69a0cd4d1 (token, level - 1);
			}
		}

		/// <summary>
		/// Works like the boss portrait's version: a lazy map with 16 entries, names not found
		/// forwarded with level + 1, and names found returned with the level shifted into bits 24
		/// and up.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken (Ixtarex.Aspects.FastTokenKey fastTokenKey, Int32 level)
		{
			if (__FastAccessMap == null) {
				__FastAccessMap = new Dictionary<FastTokenKey, Int32> (16) {
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_data"), 1},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_currentType"), 2},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_currentHealthDescription"), 3},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_offset"), 4},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "tween_pulse"), 5},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "tween_shakeX"), 6},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "tween_shakeY"), 7},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_portraitLoader"), 8},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_holder"), 9},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_frame"), 10},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_arrow"), 11},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_pulse"), 12},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_portrait"), 13},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_healthBar"), 14},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_healthFill"), 15},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "Data"), 16}
				};
			}
			int token;
			if (!__FastAccessMap.TryGetValue (fastTokenKey, out token)) {
				token = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e (fastTokenKey, level + 1);
			} else {
				token |= level << 24;
			}
			return token;
		}
	}
}
