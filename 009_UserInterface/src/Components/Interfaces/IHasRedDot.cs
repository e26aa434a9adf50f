/*
 * Contract for controls that can show a red-dot NewsIcon badge.
 */
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Components.Interfaces
{
    public interface IHasRedDot
    {
        bool ShowRedDot { get; set; }
        NewsIcon AssetRedDot { get; set; }
    }
}
