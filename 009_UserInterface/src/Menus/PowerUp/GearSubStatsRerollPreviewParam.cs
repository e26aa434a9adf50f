/*
 * Wraps a GearSubStatsRerollResponse, which is given at construction and can be replaced through
 * the public setter.
 */
using Game;

namespace UserInterface.Menus.PowerUp
{
    public class GearSubStatsRerollPreviewParam
    {
        public GearSubStatsRerollResponse Response { get; set; }

        public GearSubStatsRerollPreviewParam(GearSubStatsRerollResponse response)
        {
            Response = response;
        }
    }
}
