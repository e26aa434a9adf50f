/*
 * User-selectable graphics presets: low, high or custom settings.
 */
namespace UserInterface.Bridges.Setting
{
    public enum GraphicsPreset
    {
        Low,
        High,
        Custom,
    }
}
