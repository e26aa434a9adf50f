/*
 * An event object that carries a joystick interaction: which kind of event it is, a Ratio vector
 * and three state flags. All of these are readonly and set once in the constructor. The bubbles
 * and cancelable values are passed on to the Event base.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Menus.HUD.Controls {
    public class JoystickEventArgs : Event {
        /// <summary>
        /// Nine values in three groups of three, each group ending with a release value.
        /// </summary>
        public enum JoystickEventType {
            PRESS,
            UPDATE,
            RELEASE,
            
            CANCEL_OVER,
            CANCEL_OUT,
            CANCEL_RELEASE,
            
            LOCK_OVER,
            LOCK_OUT,
            LOCK_RELEASE,
        }

        public readonly JoystickEventType Type;
        public readonly Vector2 Ratio;
        public readonly bool IsDragging;
        public readonly bool IsDisabled;
        public readonly bool IsAILocked;


        /// <summary>
        /// Every argument except type has a default, so callers pass only what they need; bubbles
        /// and cancelable default to true.
        /// </summary>
        public JoystickEventArgs(
            JoystickEventType type,
            bool bubbles = true,
            bool cancelable = true,
            Vector2 ratio = default(Vector2),
            bool isDragging = false,
            bool isDisabled = false,
            bool isAILocked = false
        ) : base(bubbles, cancelable) {
            Type = type;
            Ratio = ratio;
            IsDragging = isDragging;
            IsDisabled = isDisabled;
            IsAILocked = isAILocked;
        }
    }
}
