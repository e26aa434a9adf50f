/*
 * Carries a Time value and a LevelType for a mission-end tracking event.
 */
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Tracking
{
  public class UITrackingMissiondEndEventArgs
  {
    public Time Time { get; set; }

    public LevelType LevelType { get; set; }
  }
}
