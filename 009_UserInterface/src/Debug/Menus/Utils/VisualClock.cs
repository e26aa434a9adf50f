/*
 * Shows a running HH:MM:SS clock that starts from the local time at construction. It advances one
 * second each time a tween on a hidden sprite completes. Each completion updates the counters,
 * rebuilds the text and starts a new tween, so the clock keeps ticking as long as its tweens
 * complete.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Debug.Menus.Utils
{
    internal class VisualClock : Sprite, IFastAccess
    {
        /// <summary>
        /// Never added as a child; it only serves as the tween target whose movement times each
        /// tick.
        /// </summary>
        private Sprite _emptyMovie;
        private Tween _secondTween;
        private TextBase _timeText;

        private int _currentSeconds;
        private int _currentMinutes;
        private int _currentHours;

        public VisualClock()
        {
            _emptyMovie = new Sprite();

            _secondTween = Tween.To(_emptyMovie, 1000, new TweenProperties(new { x = 100}));
            _secondTween.Complete += OnSecondComplete;

            _timeText = new TextBase();
			
			_timeText.Name = "timeText";
			_timeText.Width = 500;
			// This placeholder text stays on screen until the first tick replaces it with the
			// time.
			_timeText.Text = "seconds 0";
			_timeText.Align = TextFormatAlign.LEFT;
			_timeText.VAlign = TextFormatVAlign.MIDDLE;
			_timeText.TextColor = 0xFFFFFF;
		
			AddChild(_timeText);
			
			var time = DateTime.Now;
			_currentSeconds = time.Second;
			_currentMinutes = time.Minute;
			_currentHours = time.Hour;
        }

        private void OnSecondComplete(object sender)
        {
            //Clock
            //Seconds
            _currentSeconds++;
            // Carries ripple in order: at 23:59:59 a tick makes the seconds 60, which resets them
            // and makes the minutes 60, which resets them and makes the hours 24, which resets
            // them to give 00:00:00.
            if (_currentSeconds >= 60)
            {
                _currentSeconds = 0;

                _currentMinutes++;
            }
            if (_currentMinutes >= 60)
            {
                _currentMinutes = 0;

                _currentHours++;
            }
            if (_currentHours >= 24)
            {
                _currentHours = 0;
            }

            // Each field is padded to two digits, so 9 hours, 5 minutes and 30 seconds shows as
            // 09:05:30.
            if (_currentHours < 10)
                _timeText.Text = "0" + _currentHours;
            else
            {
                _timeText.Text = _currentHours.ToString();
            }

            if (_currentMinutes < 10)
                _timeText.Text += ":0" + _currentMinutes;
            else
            {
                _timeText.Text += ":" + _currentMinutes;
            }

            if (_currentSeconds < 10)
                _timeText.Text += ":0" + _currentSeconds;
            else
            {
                _timeText.Text += ":" + _currentSeconds;
            }
            // Resets the target's X and replaces the finished tween, removing the old handler
            // first so that only the new tween drives the next tick.
            _emptyMovie.X = 0;
            _secondTween.Complete -= OnSecondComplete;
            _secondTween = Tween.To(_emptyMovie, 1000, new TweenProperties(new { x = 100}));
            _secondTween.Complete += OnSecondComplete;
        }
    }
}
