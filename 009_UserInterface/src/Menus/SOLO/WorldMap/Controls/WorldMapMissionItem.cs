/*
 * Renders one mission node on the solo world map: a circular-masked hero portrait, a background
 * badge, an icon, a lock overlay, a rotating selection glow and a mission number, all centred on
 * the sprite's origin. The constructor builds and stacks these children once. Callers then assign
 * MissionVO and ScenarioVO and call RefreshDisplay, which picks images and visibility from whether
 * the mission is unlocked at the scenario's difficulty. IsSelected turns the glow and its looping
 * rotation tween on and off; the setter, the removed-from-stage handler and the finalizer each
 * kill that tween. Touch handlers shrink and restore unlocked nodes, and the fast-access region
 * reads and writes members by integer token.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Assets;
using Ixtarex.Aspects;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    /// <summary>
    /// Display object for a single map node; the IFastAccess members below resolve member names to
    /// tokens and get or set members by token, passing anything this class does not declare on to
    /// Sprite.
    /// </summary>
    public class WorldMapMissionItem : Sprite, IFastAccess
    {
        // -------------------
        #region fast acccess
        #pragma warning disable

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
        protected static int ResolveFastAccessToken( Ixtarex.Aspects.FastTokenKey fastTokenKey, int level )
        {
            // Synchronized on a static method locks on the type, so the map is built under that
            // lock on first use; its twelve entries cover the private fields and the three public
            // properties.
            if( __FastAccessMap == null )
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>( 12 )
                {
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "_isSelected" ),
                        1
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "mc_background" ),
                        2
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "mc_selected" ),
                        3
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "mc_locked" ),
                        4
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "mc_icon" ),
                        5
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "mc_portrait" ),
                        6
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "mc_mask" ),
                        7
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "tf_missionNum" ),
                        8
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "tween_selected" ),
                        9
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "ScenarioVO" ),
                        10
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "MissionVO" ),
                        11
                    },
                    {
                        new Ixtarex.Aspects.FastTokenKey( "[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem", "IsSelected" ),
                        12
                    }
                };
            }

            int token;
            // A name found here keeps its index in the low bits and gets the caller's level
            // shifted into bits 24 and up: mc_icon asked with level 2 yields 5 | (2 << 24) =
            // 33554437, while level 0 leaves the bare index 5.
            if( !__FastAccessMap.TryGetValue( fastTokenKey, out token ) )
            {
                // Names not declared in this class go to Sprite's resolver with level + 1, so the
                // returned token records how far up the chain the member lives.
                token = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e( fastTokenKey, level + 1 );
            }
            else
            {
                token |= level << 24;
            }

            return token;
        }

        void Ixtarex.Aspects.IFastAccess.SetFastValue( int token, int level, object value )
        {
            // A nonzero level means the token belongs to a base class; it is forwarded with one
            // less level until it reaches the class that declared the member.
            if( level != 0 )
            {
                base.__n93c51a8a61f0a7dde6eca4fe( token, level - 1, value );
                return;
            }

            // Tokens 1 to 12 match the map above; any other value at level 0 throws
            // FastAccessException.
            switch( token )
            {
                case 1:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:_isSelected
                    _isSelected = (System.Boolean) value;
                    break;
                }
                case 2:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_background
                    mc_background = (UserInterface.Components.BitmapBase) value;
                    break;
                }
                case 3:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_selected
                    mc_selected = (UserInterface.Components.BitmapBase) value;
                    break;
                }
                case 4:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_locked
                    mc_locked = (UserInterface.Components.BitmapBase) value;
                    break;
                }
                case 5:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_icon
                    mc_icon = (UserInterface.Components.BitmapBase) value;
                    break;
                }
                case 6:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_portrait
                    mc_portrait = (UserInterface.Components.ImageLoaderBase) value;
                    break;
                }
                case 7:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_mask
                    mc_mask = (Ixtarex.Engine.UI.Flash.Display.Sprite) value;
                    break;
                }
                case 8:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:tf_missionNum
                    tf_missionNum = (UserInterface.Components.TextBase) value;
                    break;
                }
                case 9:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:tween_selected
                    tween_selected = (UserInterface.Utilities.TweenMax) value;
                    break;
                }
                case 10:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:ScenarioVO
                    ScenarioVO = (UserInterface.Bridges.Mission.VO.ScenarioVO) value;
                    break;
                }
                case 11:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:MissionVO
                    MissionVO = (UserInterface.Bridges.Mission.VO.MissionVO) value;
                    break;
                }
                // Token 12 writes through the IsSelected property, so it shows or hides the glow
                // and starts or stops its tween, whereas token 1 sets the backing field and
                // touches neither.
                case 12:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:IsSelected
                    IsSelected = (System.Boolean) value;
                    break;
                }
                default:
                {
                    throw new Ixtarex.Aspects.FastAccessException( token );
                }
            }
        }

        object Ixtarex.Aspects.IFastAccess.GetFastValue( int token, int level )
        {
            if( level != 0 )
            {
                return (object) base.__n7e112281d370f3d69a0cd4d1( token, level - 1 );
            }

            // Mirrors SetFastValue with the same tokens and forwarding rule; the two bool members
            // come back boxed.
            switch( token )
            {
                case 1:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:_isSelected
                    return (object) _isSelected;
                }
                case 2:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_background
                    return mc_background;
                }
                case 3:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_selected
                    return mc_selected;
                }
                case 4:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_locked
                    return mc_locked;
                }
                case 5:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_icon
                    return mc_icon;
                }
                case 6:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_portrait
                    return mc_portrait;
                }
                case 7:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:mc_mask
                    return mc_mask;
                }
                case 8:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:tf_missionNum
                    return tf_missionNum;
                }
                case 9:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:tween_selected
                    return tween_selected;
                }
                case 10:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:ScenarioVO
                    return ScenarioVO;
                }
                case 11:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:MissionVO
                    return MissionVO;
                }
                case 12:
                {
                    // [UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapMissionItem:IsSelected
                    return (object) IsSelected;
                }
                default:
                {
                    throw new Ixtarex.Aspects.FastAccessException( token );
                }
            }
        }

        #pragma warning restore
        #endregion
        // -------------------

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Both must be set before RefreshDisplay: it returns early only when MissionVO is null,
        /// then reads ScenarioVO.Difficulty as an index into the mission's Unlocked and
        /// Difficulties indexers. The touch handlers do nothing while either is null.
        /// </summary>
        public ScenarioVO ScenarioVO { get; set; }
        public MissionVO MissionVO { get; set; }

        /// <summary>
        /// Shows the glow when true and starts its swinging rotation; hides it, straightens it and
        /// stops the tween when false.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Assigning the current value returns here, so a tween is only created on a
                // false-to-true change and never stacked on a running one.
                if( _isSelected == value )
                {
                    return;
                }

                _isSelected = value;
                mc_selected.Visible = _isSelected;

                if( !value )
                {
                    if( tween_selected != null )
                    {
                        // The glow's rotation is set back to 0 before the tween is killed, so a
                        // hidden glow does not keep the last angle the tween gave it.
                        mc_selected.RotationZ = 0;
                        tween_selected.Kill();
                        tween_selected = null;
                    }
                    return;
                }

                // Tweens mc_selected's rotationZ toward 45 over a duration of 16000; in TweenMax
                // convention repeat -1 loops without end and yoyo plays each repeat in reverse, so
                // the glow swings back and forth.
                tween_selected = TweenMax.To( mc_selected, 16000, new { rotationZ = 45, repeat = -1, yoyo = true }, int.MinValue, null );
            }
        }

        /// <summary>
        /// Backing field for IsSelected, read by its getter and changed by its setter or by
        /// fast-access token 1.
        /// </summary>
        private bool _isSelected;
        private BitmapBase mc_background;
        private BitmapBase mc_selected;
        private BitmapBase mc_locked;
        private BitmapBase mc_icon;
        private ImageLoaderBase mc_portrait;
        private Sprite mc_mask;
        private TextBase tf_missionNum;

        /// <summary>
        /// Non-null only while the glow is animating; set by the IsSelected setter and nulled on
        /// every path that kills the tween.
        /// </summary>
        private TweenMax tween_selected;

        public WorldMapMissionItem()
        {
            // The 220x220 portrait is shifted by half its size so its centre sits on the sprite's
            // origin, where every other child is centred too.
            mc_portrait = new ImageLoaderBase(220, 220);
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = -110;
            mc_portrait.Y = -110;
            AddChild(mc_portrait);

            // A circle built from 110, half the portrait's width, becomes the portrait's mask so
            // the hero image shows as a disc.
            mc_mask = Draw.DrawCircle(110, 0, null);
            mc_mask.Name = "mc_mask";
            AddChild(mc_mask);
            mc_portrait.Mask = mc_mask;


            // Children are added back to front, so the badge draws over the portrait, the icon
            // over the badge, and the glow and mission number on top of the rest.
            mc_background = new BitmapBase(menuWorldMap.worldMap_path_blue);
            mc_background.Center();
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_icon = new BitmapBase(menuWorldMap.worldMap_path_icon_lock);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            AddChild(mc_icon);

            // The lock overlay starts hidden and, after centring, is moved 110 down, half the
            // portrait's height, so it sits at the lower edge of the boss portrait.
            mc_locked = new BitmapBase(menuWorldMap.worldMap_path_blue_boss_locked);
            mc_locked.Name = "mc_locked";
            mc_locked.Visible = false;
            mc_locked.Center();
            mc_locked.Y += 110;
            AddChild(mc_locked);

            mc_selected = new BitmapBase(menuWorldMap.worldMap_path_glow);
            mc_selected.Name = "mc_selected";
            mc_selected.Center();
            AddChild(mc_selected);

            // Mission number field, 50 wide and placed at X -25 so it is horizontally centred, 79
            // below the origin.
            tf_missionNum = new TextBase();
            tf_missionNum.Name = "tf_missionNum";
            tf_missionNum.Width = 50;
            tf_missionNum.X = -25;
            tf_missionNum.Y = 79;
            tf_missionNum.FontName = "Roboto";
            tf_missionNum.FontSize = 30;
            tf_missionNum.TextColor = 15396086;
            tf_missionNum.IsUpperCase = false;
            AddChild(tf_missionNum);

            // RemovedFromStage stops the glow tween; touch begin and over shrink the node, touch
            // out and end restore it.
            RemovedFromStage += RemovedFromStageHandler;
            TouchBegin += AnimateIn;
            TouchOver += AnimateIn;
            TouchOut += AnimateOut;
            TouchEnd += AnimateOut;
        }

        /// <summary>
        /// The finalizer unsubscribes the stage handler and kills any tween still held.
        /// </summary>
        ~WorldMapMissionItem()
        {
            RemovedFromStage -= RemovedFromStageHandler;

            if( tween_selected != null )
            {
                tween_selected.Kill();
                tween_selected = null;
            }
        }

        /// <summary>
        /// Stops the glow rotation once the node leaves the stage; _isSelected and the glow's
        /// visibility are left as they are.
        /// </summary>
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            if( tween_selected != null )
            {
                tween_selected.Kill();
                tween_selected = null;
            }
        }

        private void AnimateIn(object sender, TouchEventArgs touchEvent)
        {
            // Nodes without data, or whose mission is locked at the scenario's difficulty, do not
            // react to touch.
            if( MissionVO == null || ScenarioVO == null )
            {
                return;
            }
            if( MissionVO.Unlocked[(int) ScenarioVO.Difficulty] == false )
            {
                return;
            }

            // Scales the whole node to 90% over a duration of 300; AnimateOut returns it to full
            // size with the same duration.
            Tween.To( this, 300, new { scaleX = 0.9f, scaleY = 0.9f } );
        }

        private void AnimateOut(object sender, TouchEventArgs touchEvent)
        {
            if( MissionVO == null || ScenarioVO == null )
            {
                return;
            }
            if( MissionVO.Unlocked[(int) ScenarioVO.Difficulty] == false )
            {
                return;
            }

            Tween.To( this, 300, new { scaleX = 1, scaleY = 1 } );
        }

        /// <summary>
        /// async void, so callers cannot await it; on boss nodes the steps after the portrait load
        /// (glow scale, centring and offset) run only once the load finishes.
        /// </summary>
        public async void RefreshDisplay()
        {
            if( MissionVO != null )
            {
                // The badge is moved down after centring by an amount chosen per case: 3 for an
                // unlocked regular mission, 5 for a locked boss, 8 for a locked regular mission
                // and 0 for an unlocked boss.
                float yOffset = 0;

                // Starts from a common baseline, with the number, portrait, lock overlay and glow
                // hidden and the icon shown, so each branch turns on only what it needs; the glow
                // is hidden even when IsSelected is true.
                tf_missionNum.Visible = false;
                mc_portrait.Visible = false;
                mc_icon.Visible = true;
                mc_locked.Visible = false;
                mc_selected.Visible = false;

                // Difficulty cast to int indexes the per-difficulty unlocked flags; this line
                // throws if ScenarioVO has not been set.
                bool isUnlocked = MissionVO.Unlocked[(int) ScenarioVO.Difficulty];

                // Locked nodes stop receiving mouse input for themselves and their children.
                MouseEnabled = isUnlocked;
                MouseChildren = isUnlocked;

                if( isUnlocked )
                {
                    // Unlocked boss: shows the first loadout hero's portrait on the orange boss
                    // badge; with an empty loadout nothing here changes, so the icon stays visible
                    // on whatever badge was set before and yOffset stays 0.
                    if( MissionVO.IsLastMission )
                    {
                        // Boss unlocked
                        if( MissionVO.Difficulties[(int) ScenarioVO.Difficulty].LoadoutVO.Count > 0 )
                        {
                            // For example a first-loadout HeroID of 12 gives
                            // "heroPortraits/12.png".
                            string path = "heroPortraits/" + MissionVO.Difficulties[(int) ScenarioVO.Difficulty].LoadoutVO[0].HeroID + ".png";

                            mc_background.Img = menuWorldMap.worldMap_path_orange_boss;

                            mc_portrait.Visible = true;
                            mc_icon.Visible = false;

                            // The image is reloaded only when the path changed, so refreshing the
                            // same boss does not load it again.
                            if( mc_portrait.ImagePath != path )
                            {
                                await mc_portrait.Load( path );
                            }
                        }
                    }
                    else
                    {
                        // Missions "1" to "6" get their own slot icon; "7", "8" and any other
                        // value, including null, use the slot 01 icon.
                        switch( MissionVO.Mission )
                        {
                            case "1":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_01;
                                break;
                            case "2":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_02;
                                break;
                            case "3":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_03;
                                break;
                            case "4":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_04;
                                break;
                            case "5":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_05;
                                break;
                            case "6":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_06;
                                break;
                            case "7":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_01;
                                break;
                            case "8":
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_01;
                                break;
                            default:
                                mc_icon.Img = menuWorldMap.worldMap_path_icon_slot_01;
                                break;
                        }

                        // Unlocked regular missions are the only case that shows the mission
                        // number.
                        tf_missionNum.Text = MissionVO.Mission;
                        tf_missionNum.Visible = true;

                        yOffset = 3;
                        mc_background.Img = menuWorldMap.worldMap_path_orange;
                    }
                }
                else
                {
                    // Locked boss: portrait on the blue boss badge with the lock overlay shown; an
                    // empty loadout again leaves only the baseline visible.
                    if( MissionVO.IsLastMission )
                    {
                        if( MissionVO.Difficulties[(int) ScenarioVO.Difficulty].LoadoutVO.Count > 0 )
                        {
                            string path = "heroPortraits/" + MissionVO.Difficulties[(int) ScenarioVO.Difficulty].LoadoutVO[0].HeroID + ".png";
                            mc_portrait.Visible = true;
                            mc_background.Img = menuWorldMap.worldMap_path_blue_boss;
                            yOffset = 5;
                            mc_icon.Visible = false;
                            mc_locked.Visible = true;
                            if( mc_portrait.ImagePath != path )
                            {
                                await mc_portrait.Load( path );
                            }
                        }
                    }
                    else
                    {
                        // Locked regular mission: the lock icon on the blue badge, the same images
                        // the constructor starts with.
                        mc_icon.Img = menuWorldMap.worldMap_path_icon_lock;
                        mc_background.Img = menuWorldMap.worldMap_path_blue;
                        yOffset = 8;
                    }
                }

                // The glow stays at full size around boss nodes and is shrunk to 75% around
                // regular ones.
                if( MissionVO.IsLastMission )
                {
                    mc_selected.ScaleX = 1;
                    mc_selected.ScaleY = 1;
                }
                else
                {
                    mc_selected.ScaleX = 0.75f;
                    mc_selected.ScaleY = 0.75f;
                }

                // Re-centred because the images may have been swapped, then the badge's bitmap is
                // moved down by yOffset; a locked regular mission, for example, ends 8 below its
                // centred position.
                mc_icon.Center();
                mc_background.Center();

                mc_background.Bitmap.Y += yOffset;
            }
        }
    }
}
