/*
 * Holds the settings for one floating combat-text animation as public fields with defaults: font
 * and size, duration and an optional delay, start, Bezier and end coordinates, scale and alpha
 * ranges, and the easing choice.
 */
namespace UserInterface.Menus.HUD.Controls;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Aspects;
using Game;

public class CombatTextAnimationProperties
{
    public string FontName = "BebasNeue";
    public int FontSize = 60;
    public float Duration = 1100;
    public float StartX;
    public float StartY = 275;
    public float BezierX;
    public float BezierY = 120;
    public float EndX;
    public float EndY = 200;
    public float StartScale = 0.9f;
    public float EndScale = 1f;
    public float StartAlpha = 4;
    public float EndAlpha = 0.05f;
    public bool IsBackward;
    public CombatTextEasingBehaviorTypes EaseBehavior = CombatTextEasingBehaviorTypes.None;
    public CombatTextEasingTypes EaseType;
    public Tween.EaseDelegate Ease = Linear.EaseNone;
    public float Delay = 550;
    public bool HasDelay;
}
