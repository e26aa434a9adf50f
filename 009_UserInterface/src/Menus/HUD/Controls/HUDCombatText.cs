/*
 * Shows one floating combat number in the HUD and plays it through a chain of animation stages.
 * The constructor builds a holder sprite containing a background, a vector text field, a bitmap
 * text and two arrow icons. Animate looks up a list of stages in CombatTextAnimationComponent by
 * text type and character roles, then hands the list to PlayTween. Each PlayTween call takes the
 * next stage, tweens the holder along a bezier path, waits the stage's Delay, and then calls
 * itself again with the rest of the list. Once no stages remain, CombatTextAnimationComplete is
 * raised, unless the sprite has left the stage.
 */
using Game;
using System;
using System.Collections.Generic;

using Ixtarex;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;

using Ixtarex.Engine.UI.Animation.Easing;


namespace UserInterface.Menus.HUD.Controls
{
    public class HUDCombatText : Sprite
    {
        public static float AnimationDuration { get; set; } = 800;
        public static float AnimationDistanceX { get; set; } = 200;
        public static float AnimationDistanceY { get; set; } = 100;

        public static float AnimationFallOffDistanceY { get; set; } = 50;
        public static float AnimationInitialScale { get; set; } = .9f;
        public static float AnimationFinalScale   { get; set; } = .8f;
        
        public static CombatTextEasingTypes AnimationEasing { get; set; } = CombatTextEasingTypes.Sine;

        public static Ixtarex.Engine.UI.Animation.Tween.EaseDelegate AnimationEaseDelegate { get; set; } = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone);        
        

        /// <summary>
        /// Maps an easing family and behavior to a tween ease function. Any behavior other than
        /// EaseIn or EaseInOut gives the EaseOut variant, so (Cubic, some other behavior) yields
        /// Cubic.EaseOut while (Sine, EaseInOut) yields Sine.EaseInOut. Linear ignores the
        /// behavior, and an easing type the switch does not list falls back to Linear.EaseNone.
        /// </summary>
        public static Ixtarex.Engine.UI.Animation.Tween.EaseDelegate DebugGetEasing(CombatTextEasingTypes easingType, CombatTextEasingBehaviorTypes easingBehavior)
        {
            switch(easingType)
            {
                case CombatTextEasingTypes.Back        : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Back.EaseIn       );  else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Back.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Back.EaseOut);
                case CombatTextEasingTypes.Bounce      : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Bounce.EaseIn     ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Bounce.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Bounce.EaseOut);
                case CombatTextEasingTypes.Circular    : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Circular.EaseIn     ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Circular.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Circular.EaseOut);
                case CombatTextEasingTypes.Cubic       : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Cubic.EaseIn      ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Cubic.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Cubic.EaseOut);
                case CombatTextEasingTypes.Elastic     : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Elastic.EaseIn    ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Elastic.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Elastic.EaseOut);
                case CombatTextEasingTypes.Exponential : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Exponential.EaseIn); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Exponential.EaseInOut); return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Exponential.EaseOut);
                case CombatTextEasingTypes.Linear      : return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Linear.EaseNone     );

                case CombatTextEasingTypes.Quadratic   : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quadratic.EaseIn  ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quadratic.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quadratic.EaseOut);
                case CombatTextEasingTypes.Quartic     : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quartic.EaseIn  ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quartic.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quartic.EaseOut);
                case CombatTextEasingTypes.Quintic     : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quintic.EaseIn  ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quintic.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Quintic.EaseOut);
                case CombatTextEasingTypes.Sine        : if (easingBehavior == CombatTextEasingBehaviorTypes.EaseIn) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Sine.EaseIn    ); else if (easingBehavior == CombatTextEasingBehaviorTypes.EaseInOut) return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Sine.EaseInOut);     return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Sine.EaseOut);
            }

            return new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Linear.EaseNone     );
        }

        /// <summary>
        /// Raised once, after the last stage and its trailing delay finish, and only while the
        /// sprite is still on the stage.
        /// </summary>
        [GFAccess(GFAccessLevel.PUBLIC, GFAccessLevel.PUBLIC, GFAccessLevel.ASPECT, false)]
        public event CombatTextAnimationEventHandler CombatTextAnimationComplete;

        /// <summary>
        /// Used only as default values for the constructor's optional duration and distance
        /// arguments.
        /// </summary>
        public const float  DEFAULT_ANIMATION_DURATION = 600;
        public const float  DEFAULT_ANIMATION_DISTANCE = 150;

        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected uint _textColor;
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected Sprite mc_holder;
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected UserInterface.Components.AssetBase mc_strongDamage;
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected UserInterface.Components.AssetBase mc_weakDamage;
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected Sprite mc_combatTextBg;
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected UserInterface.Components.TextBase tf_combatText;
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECTPUBLIC)]
        protected UserInterface.Components.BitmapText mc_combatText;
        
        /// <summary>
        /// Read at the start of every stage to choose between the bitmap text and the vector text
        /// field.
        /// </summary>
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECT)]
        public bool    IsBitmapFont                { get; set; }
        /// <summary>
        /// Must be set before Animate is called, since Animate reads the stage lists from it
        /// without a null check.
        /// </summary>
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECT)]
        public CombatTextAnimationComponent CombatTextAnimationComponent { get; set; }
        [GFAccess(GFAccessLevel.ASPECTPUBLIC, GFAccessLevel.PROTECTED, GFAccessLevel.ASPECT)]
        public Ixtarex.Engine.Vector2 AnimationDirection  { get; set; }
        /// <summary>
        /// Writes through to the vector field. In bitmap mode the visible text only picks up a
        /// change when the next stage begins.
        /// </summary>
        public string  CombatText 
        {
            get { return tf_combatText.Text;  }
            set { tf_combatText.Text = value;  }
        }
        public uint TextColor 
        {
            get { return _textColor; }
            // Only stores the value; the field is recolored when the next stage starts in
            // PlayTween.
            set 
            {
                if (_textColor == value) return;
                _textColor = value;
            }
        }
        public bool TextSupportsEmbeddedImage
        {
            get { return tf_combatText.SupportsEmbeddedImage; }
            set { tf_combatText.SupportsEmbeddedImage = value; }
        }


        public HUDCombatText() : this("")
        {
        }

        /// <summary>
        /// Builds the display tree inside mc_holder in this order: background, text field, bitmap
        /// text, strong arrow, weak arrow. Children added later draw above earlier ones. The parts
        /// are centered on the holder's origin so that scaling happens around that point.
        /// </summary>
        public HUDCombatText(string combatText, float animationDuration = DEFAULT_ANIMATION_DURATION, float animationDistance = DEFAULT_ANIMATION_DISTANCE)
        {
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);
            mc_combatTextBg = new Sprite();
            mc_combatTextBg.Graphics.BeginFill(Ixtarex.Engine.Color32.FromARGB(0x00000000));
            // The background is an 800 by 80 rectangle, matching the text field width set below.
            mc_combatTextBg.Graphics.DrawRect(0f, 0f, 800f, 80f);
            mc_combatTextBg.Graphics.EndFill();
            mc_combatTextBg.Name = "mc_combatTextBg";
            mc_holder.AddChild(mc_combatTextBg);
            tf_combatText = new UserInterface.Components.TextBase();
            tf_combatText.Name = "tf_combatText";
            var textFormat = tf_combatText.TextFormat;
            textFormat.FontSize = 80;
            textFormat.FontName = "Roboto-Bold";
            textFormat.Color = 0x00EAECF6;
            textFormat.Valign = TextFormatVAlign.MIDDLE;
            tf_combatText.TextFormat = textFormat;
            tf_combatText.Width = 800f;
            // Half of the 800 width, so X is -400 and the field is centered horizontally on the
            // holder origin.
            tf_combatText.X = tf_combatText.Width * -0.5f;
            tf_combatText.Y = 0f;
            tf_combatText.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.Color32.FromARGB(0x7F000000), 6f, 6f, 5f)};
            tf_combatText.AntiSpillType = AntiSpillType.NONE;
            tf_combatText.SupportsEmbeddedImage = false;
            mc_holder.AddChild(tf_combatText);
            mc_combatText = new UserInterface.Components.BitmapText();
            mc_combatText.Name = "mc_combatText";
            mc_holder.AddChild(mc_combatText);
            mc_strongDamage = new UserInterface.Components.AssetBase(UserInterface.Assets.menuHUD.hud_scrollingCombatText_element_up);
            mc_strongDamage.Name = "mc_strongDamage";
            // Offsets by half of the asset's size so the icon is centered on the origin; PlayTween
            // later replaces Y in bitmap mode.
            mc_strongDamage.X = mc_strongDamage.Width * -0.5f;
            mc_strongDamage.Y = mc_strongDamage.Height * -0.5f;
            mc_holder.AddChild(mc_strongDamage);
            mc_weakDamage = new UserInterface.Components.AssetBase(UserInterface.Assets.menuHUD.hud_scrollingCombatText_element_down);
            mc_weakDamage.Name = "mc_weakDamage";
            mc_weakDamage.X = mc_weakDamage.Width * -0.5f;
            mc_weakDamage.Y = mc_weakDamage.Height * -0.5f;
            mc_holder.AddChild(mc_weakDamage);
            // Must come after tf_combatText is created, because the CombatText setter writes
            // straight into it.
            CombatText = combatText;
            // Stops the sprite and its children from receiving mouse input.
            MouseChildren = false;
            MouseEnabled = false;
        }

        /// <summary>
        /// Starts the whole sequence. It does nothing if the sprite is not on a stage. Direction
        /// only matters through the sign of its X, which mirrors the path horizontally.
        /// forcedDelay, when given, replaces the pre-delay of every stage.
        /// </summary>
        public void Animate(CombatTextType        type, 
                            CharacterRole         targetCharacter, 
                            CharacterRole         sourceCharacter, 
                            ElementalRelation     elementalRelation, 
                            Ixtarex.Engine.Vector2 direction, 
                            bool                  showArrowIcon  = true,
                            float?forcedDelay                    = null)
        {
            if (Stage == null) return;
            // Combines type, target role and source role into the lookup key for the component.
            int index = CombatTextAnimationData.GetKey(type, targetCharacter, sourceCharacter);
            // Any unknown type and role combination falls back to the generic damage entry (no roles), so
            // that entry is expected to exist.
            if (!CombatTextAnimationComponent.ContainsKey(index)) index = CombatTextAnimationData.GetKey(CombatTextType.Damage, CharacterRole.None, CharacterRole.None);
            // A fresh list is built because PlayTween consumes stages from it one at a time.
            List<CombatTextAnimationData> list_props = new List<CombatTextAnimationData>();
            list_props.AddRange(CombatTextAnimationComponent.GetCombatTextAnimationData(index));
            list_props.ForEach(x => x.Direction = direction);
            // PreDelay is the wait passed to each stage's main tween before it starts moving, so
            // this overrides that wait for all stages alike.
            if(forcedDelay.HasValue)
                list_props.ForEach(x => { x.PreDelay = forcedDelay.Value; });
            
            // Both arrows are hidden first so that a reused instance does not keep the icons from
            // an earlier hit.
            mc_strongDamage.Visible = false;
            mc_weakDamage.Visible = false;
            // Arrows appear only for Damage or CriticalDamage when a Boss hits the Player.
            // Advantage shows the strong arrow, Weakness shows the weak one, and any other
            // relation shows neither.
            if (showArrowIcon && (type == CombatTextType.Damage || type == CombatTextType.CriticalDamage))
            {
                if (targetCharacter == CharacterRole.Player && sourceCharacter == CharacterRole.Boss)
                {
                    mc_strongDamage.Visible = elementalRelation == ElementalRelation.Advantage;
                    mc_weakDamage.Visible = elementalRelation == ElementalRelation.Weakness;
                }
            }
            // The tween argument is unused, so null is passed; the stage list travels as the
            // object parameter, just as it does on the later chained calls.
            PlayTween(null, list_props);
        }
        
        /// <summary>
        /// Plays one stage. Its signature matches TweenDelegate so it can serve as the completion
        /// callback for the previous stage. The param must be a
        /// List&lt;CombatTextAnimationData&gt;. The Count check in onShifted relies on Shift
        /// removing the stage it returns.
        /// </summary>
        public void PlayTween(UserInterface.Utilities.ITween tween, object param)
        {
            List<CombatTextAnimationData> list_props = param as List<CombatTextAnimationData>;
            CombatTextAnimationData props = UserInterface.Utilities.ListUtilities.Shift<CombatTextAnimationData>(list_props);

            if (IsBitmapFont)
            {
                mc_combatText.Visible = true;
                tf_combatText.Visible = false;
                // Font names other than the three listed fall back to CombatNormal.
                if (props.FontName == "CombatCrit") {
                    mc_combatText.FontName = UserInterface.Components.BitmapFont.CombatCrit;
                } else if (props.FontName == "CombatHeal") {
                    mc_combatText.FontName = UserInterface.Components.BitmapFont.CombatHeal;
                } else if (props.FontName == "ComboNormal") {
                    mc_combatText.FontName = UserInterface.Components.BitmapFont.ComboNormal;
                } else {
                    mc_combatText.FontName = UserInterface.Components.BitmapFont.CombatNormal;
                }
                mc_combatText.FontSize = props.FontSize;
                mc_combatText.Text = tf_combatText.Text;
                // Centers the bitmap text on the holder origin using its size after the font, size
                // and text are applied.
                mc_combatText.X = mc_combatText.Width * -0.5f;
                mc_combatText.Y = mc_combatText.Height * -0.5f;
                // Sets the strong arrow so its bottom touches the top of the text, and the weak
                // arrow so its top sits 10 above the text's bottom. With a text height of 60 and
                // an arrow height of 20, the text Y is -30, the strong arrow Y is -50 and the weak
                // arrow Y is 20.
                mc_strongDamage.Y = mc_combatText.Y - mc_strongDamage.Height;
                mc_weakDamage.Y = mc_combatText.Y + mc_combatText.Height - 10f;
            }
            else
            {
                // The text is saved before the format is replaced and then written back, so the
                // string is set again under the new format.
                string text = tf_combatText.Text;
                mc_combatText.Visible = false;
                tf_combatText.Visible = true;
                tf_combatText.TextColor = _textColor;
                var textFormat = tf_combatText.TextFormat;
                textFormat.FontSize = props.FontSize;
                textFormat.FontName = props.FontName;
                tf_combatText.TextFormat = textFormat;
                tf_combatText.Text = text;
            }
            // The start X is kept when Direction.X is positive and negated otherwise, including
            // zero. For example, StartX 50 with a direction X of -1 places the holder at -50.
            mc_holder.X = props.StartX * (props.Direction.X > 0 ? 1 : -1);
            mc_holder.Y = props.StartY;
            mc_holder.Alpha = props.StartAlpha;
            mc_holder.ScaleX = mc_holder.ScaleY = props.StartScale;

            Ixtarex.Engine.UI.Animation.Tween.EaseDelegate easeMethod;
            easeMethod = DebugGetEasing(props.EaseType, props.EaseBehavior);
            
            // Ends the chain. The Stage check keeps a sprite that was removed mid-animation from
            // raising the event.
            UserInterface.Utilities.TweenDelegate onAllAnimationComplete = (UserInterface.Utilities.ITween x, object p1) =>
            {
                if (Stage == null) return;
                
                if (CombatTextAnimationComplete != null)
                    CombatTextAnimationComplete(this, new EventArgs());
            };


            // Runs when a stage's main tween finishes. It starts a tween with no target values
            // lasting Delay, which serves only as a wait. When that wait ends, it either plays the
            // next stage through PlayTween with the same list or calls onAllAnimationComplete if
            // the list is empty.
            UserInterface.Utilities.TweenDelegate onShifted = (UserInterface.Utilities.ITween y, object p2) => 
            {
                if (Stage == null) return;
                UserInterface.Utilities.TweenLite.To(mc_holder, (int)props.Delay, new UserInterface.Utilities.TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, 
                                                                                      list_props.Count > 0 ? PlayTween : onAllAnimationComplete, 
                                                                                      list_props, null, null, null, null, null, null, null), int.MinValue, null);
            };

            // Holds the bezier control point followed by the end point, with both X values
            // mirrored like StartX. BezierX 100 and EndX 200 with a leftward direction become -100
            // and -200.
            float[] bezier = new float[]{props.BezierX * (props.Direction.X > 0 ? 1 : -1), props.BezierY, props.EndX * (props.Direction.X > 0 ? 1 : -1), props.EndY};
            // Passes EndScale twice, EndAlpha, the bezier path, PreDelay truncated to int, the
            // chosen ease, and onShifted with the stage list as its completion callback and
            // parameter.
            UserInterface.Utilities.TweenLiteArgs args = new UserInterface.Utilities.TweenLiteArgs(null, null, props.EndScale, props.EndScale, null, null, null, null, null, props.EndAlpha, null, null, null, null, bezier, (int)props.PreDelay, 0, false, false, easeMethod, 
                                                                              onShifted, list_props, null, null, null, null, null, null, null);
            // A backward stage uses From, so the holder animates from the end values in args back
            // to the start values set above.
            if(props.IsBackward) 
            {
                UserInterface.Utilities.TweenLite.From(mc_holder, (int)props.Duration, args, int.MinValue, null);
                return;
            }
            // Duration is truncated to int before the tween starts.
            UserInterface.Utilities.TweenLite.To(mc_holder, (int)props.Duration, args, int.MinValue, null);
        }

        /// <summary>
        /// The sender is the HUDCombatText whose animation finished, and the arguments are always a
        /// new, empty EventArgs.
        /// </summary>
        public delegate void CombatTextAnimationEventHandler(object sender, EventArgs e);
    }
}
