/*
 * Graphics quality levels, numbered implicitly 0 to 3: low, medium, high, custom.
 */
namespace UserInterface.Bridges.Setting
{
    public enum GraphicsQuality
    {
        Low,
        Medium,
        High,
        Custom,
    }
}
