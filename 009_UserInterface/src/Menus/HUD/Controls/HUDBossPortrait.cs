/*
 * Shows a boss portrait as a 114×114 bitmap fill, clipped to a square with its lower-left corner
 * cut off. Assigning CharComp runs RefreshDisplay. RefreshDisplay calls LoadPortrait only when the
 * control has a parent and no bitmap has been loaded yet. LoadPortrait resolves an image path from
 * the hero ID or the hero's IconPath, falls back to a placeholder, and draws the clipped fill. The
 * IFastAccess members read and write the same fields through integer tokens built from a per-class
 * name map.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Utilities;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine;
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
	public class HUDBossPortrait: Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
	{
		private Game.CharacterComponent _charComp;

		private UserInterface.Components.AssetBase mc_portraitLoader;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_holder;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_portrait;

				private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public Game.CharacterComponent CharComp{
			get { return _charComp; }
			// Going through this setter, rather than writing _charComp, is what triggers a load,
			// provided the control is already parented.
			set { _charComp = value; RefreshDisplay(); }
		}

		public HUDBossPortrait ()
		{
			mc_holder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_holder.Name = "mc_holder";
			mc_portrait = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_portrait.Name = "mc_portrait";
			mc_holder.AddChild( mc_portrait );
			AddChild( mc_holder );

			// The loader is never added to the display list; it serves only as the source of
			// BitmapData for the fill.
			mc_portraitLoader = new UserInterface.Components.AssetBase();
			mc_portraitLoader.Name = "mc_portraitLoader";
			MouseEnabled = false;
			MouseChildren = false;
		}
		private void RefreshDisplay( ) {
			// Loads at most once per control: after BitmapData is set, assigning a different
			// CharComp does not replace the portrait.
			if( _charComp != null && Parent != null && mc_portraitLoader.BitmapData == null)
				 {
				LoadPortrait();
			}
		}
				private void LoadPortrait()
		{
			var heroData = Stage.World.GetGameDatabase().GetHeroData(_charComp.HeroID);
			string portraitPath = null;

			// Example: a HeroID of "ogreadventure" has "adventure" removed, giving
			// "_loaded/heroPortraits/ogre.png"; an ID containing both "tower" and "moba" always
			// gets the fixed mobatower_red image.
			if (_charComp.HeroID.Contains("tower") && _charComp.HeroID.Contains("moba"))
			    portraitPath = string.Format("_loaded/{0}mobatower_red.png", "heroPortraits/");
			else if (_charComp.HeroID.Contains("adventure"))
				portraitPath = string.Format("_loaded/{0}.png", "heroPortraits/" + _charComp.HeroID.Replace("adventure",""));
			else
				portraitPath = string.Format("_loaded/{0}.png", "heroPortraits/" + heroData.HeroID);

			// A non-empty IconPath overrides the choice above and keeps only the part from
			// "heroPortraits/" onward, without the "_loaded/" prefix. For example,
			// "a/b/heroPortraits/ogre.png" becomes "heroPortraits/ogre.png". IconPath must contain
			// that text, because IndexOf returns -1 otherwise and Substring(-1) throws.
			if (!string.IsNullOrEmpty( heroData.IconPath))
			{
				portraitPath =  heroData.IconPath.Substring(heroData.IconPath.IndexOf("heroPortraits/"));
			}
			
			if ( mc_portraitLoader.Exists( portraitPath ) )
			{
				mc_portraitLoader.LoadBitmap( portraitPath );
			}
			else
			{
				// Any path that Exists rejects gets the placeholder image instead.
				mc_portraitLoader.LoadBitmap( string.Format("_loaded/{0}placeholder/default_water.png", "heroPortraits/") );
			}
			mc_portraitLoader.Width = 114;
			mc_portraitLoader.Height = 114;
			mc_portrait.Graphics.Clear();
			// The shape is drawn only if the load produced BitmapData; otherwise the portrait
			// stays cleared.
			if( mc_portraitLoader.BitmapData != null )
			{
				// The five vertices make a pentagon. The diagonal from (31,114) to (0,83) trims 31
				// pixels off each edge at the bottom-left corner.
				mc_portrait.Graphics.BeginBitmapFill( mc_portraitLoader.BitmapData, new Rectangle( 0,0,114,114 ), false );
				mc_portrait.Graphics.MoveTo (0, 0);
                mc_portrait.Graphics.LineTo (114, 0); 
                mc_portrait.Graphics.LineTo (114, 114); 
                mc_portrait.Graphics.LineTo (31, 114); 
                mc_portrait.Graphics.LineTo (0, 83); 
                mc_portrait.Graphics.LineTo (0, 0); 
				mc_portrait.Graphics.EndFill();
			}

		// The position is set whether or not anything was drawn.
		mc_portrait.X = 62;
		 mc_portrait.Y = 62;
		}

		/// <summary>
		/// At level 0, tokens 1–4 write fields directly, and token 5 goes through CharComp so that
		/// a refresh follows. Higher levels are passed to an inherited member with level reduced by
		/// one, and unknown tokens throw FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue (int token, int level, Object value)
		{
			if (level == 0) {
								switch (token) {
				case 1:
					_charComp = (Game.CharacterComponent) value;
                    break;
				case 2:
					mc_portraitLoader = (UserInterface.Components.AssetBase) value;
                    break;
				case 3:
					mc_holder = (Ixtarex.Engine.UI.Flash.Display.Sprite) value;
                    break;
				case 4:
					mc_portrait = (Ixtarex.Engine.UI.Flash.Display.Sprite) value;
                    break;
				case 5:
					CharComp = (Game.CharacterComponent) value;
                    break;
				default:
                throw new FastAccessException (token);
				}
			} else {
				this.__n93c51a8a61f0a7dde6eca4fe (token, level - 1, value);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue: tokens 1–5 return the matching field or property, and other levels
		/// are forwarded with level − 1.
		/// </summary>
		Object IFastAccess.GetFastValue (int token, int level)
		{
			if (level == 0) {
								switch (token) {
				case 1:
					return _charComp;
				case 2:
					return mc_portraitLoader;
				case 3:
					return mc_holder;
				case 4:
					return mc_portrait;
				case 5:
					return CharComp;
				default:
                throw new FastAccessException (token);
				}
			} else {
				return this.__n7e112281d370f3d69a0cd4d1 (token, level - 1);
			}
		}

		/// <summary>
		/// Synchronized on a static method locks the type, so the lazy map build and lookup happen
		/// one thread at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken (Ixtarex.Aspects.FastTokenKey fastTokenKey, Int32 level)
		{
			if (__FastAccessMap == null) {
				__FastAccessMap = new Dictionary<FastTokenKey, Int32> (5) {
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "_charComp"), 1},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "mc_portraitLoader"), 2},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "mc_holder"), 3},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "mc_portrait"), 4},
					{new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "CharComp"), 5}
				};
			}
			int token;
			// Names absent from this map are looked up in the Sprite map with level + 1. Names
			// found here get the level packed above bit 24. For example, mc_holder (3) at level 1
			// becomes 3 | 16777216 = 16777219.
			if (!__FastAccessMap.TryGetValue (fastTokenKey, out token)) {
				token = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e (fastTokenKey, level + 1);
			} else {
				token |= level << 24;
			}
			return token;
		}
	}
}
