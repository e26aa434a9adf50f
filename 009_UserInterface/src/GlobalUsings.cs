// The engine's easing functions and their delegate, under the short names the screens give them
// (Easing.Back.EaseOut, new EaseDelegate(...)).
global using Easing = Ixtarex.Engine.UI.Animation.Easing;
global using EaseDelegate = Ixtarex.Engine.UI.Animation.Tween.EaseDelegate;
