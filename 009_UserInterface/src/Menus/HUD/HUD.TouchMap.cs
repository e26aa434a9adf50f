/*
 * Keeps a touch map for the HUD: an overlay sprite, mc_touchMap, holds HUDTouchZone rectangles
 * that copy the bounds of registered interactive objects and forward touches to them. _touchMap
 * maps each zone to its target. RegisterTouchMapTarget creates or reuses a zone for each target
 * and places it in mc_touchMap's coordinate space, and RefreshInteractiveMap runs it again for
 * every target. MappedTouchHandler passes an event on only when the target can currently accept
 * it. SetTouchMapVisibility hides the map while any key is held and sets Root's own mouse input to
 * the opposite of the map's visibility.
 */
namespace UserInterface.Menus.HUD
{
    using Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Game;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UserInterface.Components;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Utilities;
    using Utilities;
    using Ixtarex.Aspects;
    /// <summary>
    /// Contains methods to handle, draw and delete an ingame HUD
    /// </summary>
    public partial class HUD : MenuBase
    {
		[Ixtarex.Engine.UI.Diagnostics.DebugRange(0,6000,4000,250),Ixtarex.Engine.UI.Diagnostics.Debug("Sounds")]public static float VictoryAnimationDelay { get; set; } = 3000;
		[Ixtarex.Engine.UI.Diagnostics.Debug("Menu")]public static bool UseTouchMap { get; set; } = true;
        public static int GuildWarDeathCountTreshold = 4;

        public HUDTouchZone RegisterTouchMapTarget(InteractiveObject target, bool ignoreBlocker = false, int layerPriority = 0)
        {
            if (target == null)
            {
                return null;
            }

            // Bounds are measured in mc_touchMap's space, so the zone's X and Y can be copied
            // straight from them.
            var targetRect = target.GetBounds(mc_touchMap);

            // A reverse lookup by value scans the whole map; for an unknown target the default
            // pair yields a null Key, and a known target reuses its zone instead of getting a
            // duplicate.
            var hitzone = _touchMap.FirstOrDefault(x => x.Value == target).Key;

            if (hitzone == null)
            {
                hitzone = new HUDTouchZone();
                hitzone.Name = target.Name + "_hitzone";
                hitzone.Multitouch = target.Multitouch;
                hitzone.IgnoreBlocker = ignoreBlocker;
                hitzone.Target = target;

                // Detaching before attaching keeps MappedTouchHandler from being attached to one
                // zone twice.
                this.UnregisterTouchEvents(hitzone);
                this.RegisterTouchEvents(hitzone);

                _touchMap.Add(hitzone, target);
            }

            // Position carries the offset and HitRect starts at the origin; a target at (100,40)
            // sized 60x30 gives X=100, Y=40, HitRect (0,0,60,30).
            hitzone.X = targetRect.X;
            hitzone.Y = targetRect.Y;
            hitzone.HitRect = new Rectangle(0, 0, targetRect.Width, targetRect.Height);
            // Called after X, Y and HitRect change so the world rectangle reflects the new values.
            hitzone.UpdateWorldHitRect();

            this.mc_touchMap.AddChild(hitzone);
            return hitzone;
        }

        public void UnregisterTouchMapTarget(InteractiveObject target)
        {
            if (target != null)
            {
                var hitzone = _touchMap.FirstOrDefault(x => x.Value == target).Key;
                if (hitzone != null)
                {
                    // Clearing Target and detaching handlers before removal leaves no link from
                    // the removed zone back to the target.
                    hitzone.Target = null;
                    this.UnregisterTouchEvents(hitzone);
                    _touchMap.Remove(hitzone);
                    this.mc_touchMap.RemoveChild(hitzone);
                }
            }
        }

        protected void RegisterTouchEvents(HUDTouchZone hitzone)
        {
            hitzone.TouchBegin += MappedTouchHandler;
            hitzone.TouchEnd += MappedTouchHandler;
            hitzone.TouchHold += MappedTouchHandler;
            hitzone.TouchMove += MappedTouchHandler;
            hitzone.TouchOut += MappedTouchHandler;
            hitzone.TouchOver += MappedTouchHandler;
            hitzone.TouchTap += MappedTouchHandler;
        }

        protected void UnregisterTouchEvents(HUDTouchZone hitzone)
        {
            hitzone.TouchBegin -= MappedTouchHandler;
            hitzone.TouchEnd -= MappedTouchHandler;
            hitzone.TouchHold -= MappedTouchHandler;
            hitzone.TouchMove -= MappedTouchHandler;
            hitzone.TouchOut -= MappedTouchHandler;
            hitzone.TouchOver -= MappedTouchHandler;
            hitzone.TouchTap -= MappedTouchHandler;
        }

        protected void MappedTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            var hitzone = touchEvent.CurrentTarget as HUDTouchZone;
            InteractiveObject target;
            // Forwarding needs a registered zone, a mouse-enabled and fully visible target, and
            // either a hidden blocker or a zone flagged IgnoreBlocker; otherwise the touch is
            // dropped.
            if (_touchMap.TryGetValue(hitzone, out target) &&
                target.MouseEnabled &&
                target.IsTargetAbsoluteVisible() &&
                (!this.mc_blocker.Visible || hitzone.IgnoreBlocker))
            {
                // Each touch type goes to the matching dispatch on the target, and unlisted types
                // are ignored.
                switch (touchEvent.Type)
                {
                    case TouchEventArgs.TouchType.Begin:
                        target.DispatchBeginTouch(touchEvent);
                        break;

                    case TouchEventArgs.TouchType.End:
                        target.DispatchTouchEnd(touchEvent);
                        break;

                    case TouchEventArgs.TouchType.Hold:
                        target.DispatchTouchHold(touchEvent);
                        break;

                    case TouchEventArgs.TouchType.Move:
                        target.DispatchTouchMove(touchEvent);
                        break;

                    case TouchEventArgs.TouchType.Out:
                        target.DispatchTouchOut(touchEvent);
                        break;

                    case TouchEventArgs.TouchType.Over:
                        target.DispatchTouchOver(touchEvent);
                        break;

                    case TouchEventArgs.TouchType.Tap:
                        target.DispatchTouchTap(touchEvent);
                        break;

                    default:
                        break;
                }
            }
        }

        protected void RefreshInteractiveMap()
        {
            // Every value already has a zone, so each call only updates bounds and adds no entry
            // while the loop runs.
            foreach (var target in _touchMap.Values)
            {
                RegisterTouchMapTarget(target);
            }
        }

        protected void ClearInteractiveMap()
        {
            // Handlers are detached before the map is cleared so the removed zones stop forwarding
            // touches.
            foreach (var hitzone in _touchMap.Keys)
            {
                UnregisterTouchEvents(hitzone);
            }
            _touchMap.Clear();
            this.Stage.RemoveChild(this.mc_touchMap);
        }

        public void SetTouchMapVisibility(bool visible, string key)
        {
            // The list works as a set of keys asking for the map to be hidden: a repeated hide
            // with one key adds it once, and showing an unknown key changes nothing.
            if (!visible && !this.TouchMapVisibilityStack.Contains(key))
            {
                this.TouchMapVisibilityStack.Add(key);
            }
            else if (visible && this.TouchMapVisibilityStack.Contains(key))
            {
                this.TouchMapVisibilityStack.Remove(key);
            }

            // Hide "A", hide "B", then show "A" leaves a count of 1, so the map stays hidden until
            // "B" is released too.
            visible = this.TouchMapVisibilityStack.Count == 0;
            visible = visible && HUD.UseTouchMap;

            this.mc_touchMap.Visible = visible;
            // While the map is visible, Root takes no direct mouse input, so touches reach the
            // targets only through the zones.
            this.Root.MouseEnabled = !this.mc_touchMap.Visible;
            this.Root.MouseChildren = !this.mc_touchMap.Visible;
        }

        private void TutorialTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            var bitmap = sender as BitmapBase;
            // The handler removes itself, so the bitmap reacts to a single touch end and is then
            // taken off the display list.
            bitmap.TouchEnd -= TutorialTouchEnd;
            this.RemoveChild(bitmap);
        }

        public string DebugDrawTouchMap
        {
            get
            {
                return "Set any value to draw";
            }
            // The assigned value is ignored; any assignment triggers a debug draw.
            set
            {
                DebugDrawTouchMapMethod();
            }
        }

        private void DebugDrawTouchMapMethod()
        {
            // A holder named "debugHolder" is reused if present, and each call adds one more
            // rectangle per zone to it.
            Sprite tempHolder = this.TouchMap.GetChildByName("debugHolder") as Sprite;
            if (tempHolder == null)
            {
                tempHolder = new Sprite();
                tempHolder.Name = "debugHolder";
                this.TouchMap.AddChild(tempHolder);
            }

            foreach(KeyValuePair<HUDTouchZone, InteractiveObject> entry in _touchMap)
            {
                // Each rectangle takes its zone's HitRect size and position and its target's name,
                // so it can be matched to its target.
                Sprite newRect = Draw.DrawRectangle(entry.Key.HitRect.Width, entry.Key.HitRect.Height, 0xFF00, null);
                newRect.Name = entry.Value.Name;
                newRect.X = entry.Key.X;
                newRect.Y = entry.Key.Y;
                tempHolder.AddChild(newRect);
            }

            // The low alpha applies to the whole touch map, so the drawn rectangles stay faint
            // over the HUD.
            this.TouchMap.Alpha = 0.1f;
        }
    }
}
