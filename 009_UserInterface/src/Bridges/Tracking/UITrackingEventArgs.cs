/*
 * Carries the current menu, tab index and button id for one UI tracking event.
 */
using Game;

namespace UserInterface.Bridges.Tracking
{
  public class UITrackingEventArgs
  {
    public string CurrentMenu { get; set; }

    public int CurrentTab { get; set; }

    public string ButtonId { get; set; }
  }
}
