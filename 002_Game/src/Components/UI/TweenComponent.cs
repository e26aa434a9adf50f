/*
 * Declares an empty component registered under the UI/Tween name, with no members.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.UI
{
    [KeepInHeadlessMode(false), Component("UI/Tween", false)]
    public class TweenComponent : Component, IFastAccess
    { 
    }
}
