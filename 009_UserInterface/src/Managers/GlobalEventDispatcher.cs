/*
 * Holds the UI's shared named events, each with a Dispatch method that raises it with this
 * dispatcher as sender. Most events carry a freshly built Event, while the two alert events pass
 * on the caller's PopUpArgs.
 */
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Managers
{
    /// <summary>
    /// Put all events in this class
    /// </summary>
    public class GlobalEventDispatcher : EventDispatcher
    {
        /// <summary>
        /// Handler shape for events that carry only a plain Event and no payload of their own.
        /// </summary>
        public delegate void GenericEventHandler(EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e);
        /// <summary>
        /// Handler shape for the alert events, which hand the caller's PopUpArgs to each
        /// subscriber.
        /// </summary>
        public delegate void GenericAlertEventHandler(EventDispatcher sender, PopUpArgs args);

        public event GenericEventHandler DebugChanged;
        public event GenericEventHandler OnCrmRefreshed;
        public event GenericEventHandler OnInboxRefreshed;
        public event GenericEventHandler OnSocialRefreshed;

        public event GenericEventHandler OnThrobberShow;
        public event GenericEventHandler OnThrobberHide;

        public event GenericAlertEventHandler OnGenericAlertShow;
        public event GenericAlertEventHandler OnGenericAlertHide;

        public void DispatchDebugChanged()
        {
            // Invoking an event with no subscribers would throw, so each Dispatch method does
            // nothing while its event is null.
            if (DebugChanged != null)
                DebugChanged(this, new Ixtarex.Engine.UI.Flash.Events.Event(false,false));
        }

        public void DispatchOnCrmRefreshed()
        {
            if (OnCrmRefreshed != null)
                OnCrmRefreshed(this, new Ixtarex.Engine.UI.Flash.Events.Event(false, false));
        }

        public void DispatchOnInboxRefreshed()
        {
            if (OnInboxRefreshed != null)
                OnInboxRefreshed(this, new Ixtarex.Engine.UI.Flash.Events.Event(false, false));
        }

        public void DispatchOnSocialRefreshed()
        {
            if (OnSocialRefreshed != null)
                OnSocialRefreshed(this, new Ixtarex.Engine.UI.Flash.Events.Event(false, false));
        }

        public void DispatchOnGenericAlertShow(PopUpArgs args)
        {
            // Every subscriber receives the same args instance, so a change one handler makes is
            // visible to later handlers.
            if (OnGenericAlertShow != null)
                OnGenericAlertShow(this, args);
        }

        public void DispatchOnGenericAlertHide(PopUpArgs args)
        {
            if (OnGenericAlertHide != null)
                OnGenericAlertHide(this, args);
        }

        public void DispatchOnThrobberShow()
        {
            // This class keeps no flag or count, so callers must pair show and hide themselves.
            if (OnThrobberShow != null)
                OnThrobberShow(this, new Ixtarex.Engine.UI.Flash.Events.Event(false, false));
        }

        public void DispatchOnThrobberHide()
        {
            if (OnThrobberHide != null)
                OnThrobberHide(this, new Ixtarex.Engine.UI.Flash.Events.Event(false, false));
        }
    }
}
