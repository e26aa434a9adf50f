/*
 * Shows a semi-transparent background, a logo and a circle that spins without end once
 * StartAnimation is called. Each one-second rotation to 360 ends in SpinAgain, which resets the
 * angle and starts the next turn, and ClearTween breaks that chain.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI;
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Controls.Throbber
{
    public class LogoThrobber : Sprite
    {
        BitmapBase _background;
        BitmapBase _circle;
        Sprite _circleHolder;
        BitmapBase _logo;
        Tween _tween;

        // constructor code
        public LogoThrobber()
        {
            _background = new BitmapBase(Assets.commonMisc.loader_bg);
            _background.Name = "background";
            _background.Alpha = 0.75f;
            AddChild(_background);

            _logo = new BitmapBase(Assets.commonMisc.loader_logo);
            _logo.Name = "logo";
            _logo.X = 20;
            _logo.Y = 16;
            AddChild(_logo);

            _circleHolder = new Sprite();
            _circleHolder.Name = "circleHolder";
            _circleHolder.X = 64;
            _circleHolder.Y = 64;
            AddChild(_circleHolder);

            _circle = new BitmapBase(Assets.commonMisc.loader_timer);
            _circle.Name = "circle";
            // Offsets the image inside the holder so that rotating the holder, placed at (64, 64),
            // turns the circle around that point.
            _circle.X = -58;
            _circle.Y = -73;
            _circleHolder.AddChild(_circle);
        }

        public void StartAnimation()
        {
            // Clears any running spin first, so repeated calls don't leave two chains running.
            ClearTween();

            _circleHolder.RotationZ = 0;
            _tween = Tween.To(_circleHolder, 1000, new TweenProperties(new { rotationZ = 360 }, 0, Easing.Linear.EaseNone));
            _tween.Complete += SpinAgain;
        }

        private void SpinAgain(object param)
        {
            // Resets the angle to 0 before tweening to 360 again, so every turn covers the same 0
            // to 360 range.
            _circleHolder.RotationZ = 0;
            if (_tween != null)
            {
                _tween.Complete -= SpinAgain;
            }
            _tween = Tween.To(_circleHolder, 1000, new TweenProperties(new { rotationZ = 360 }, 0, Easing.Linear.EaseNone));
            _tween.Complete += SpinAgain;
        }

        public void ClearTween()
        {
            if (_tween != null)
            {
                // Detaches SpinAgain before the kill, so this tween can no longer start a new
                // turn.
                _tween.Complete -= SpinAgain;
                _tween.Kill(false);
                _tween = null;
            }
        }
    }
}
