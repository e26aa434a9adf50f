/*
 * Lightmap tag component, marked EditorOnly, whose constructor only sets the Ignore member to
 * true.
 */
namespace Ixtarex.Engine
{
    [Component("Graphics/Lightmap/Tag Lightmap Ignore", false)]
    [KeepInHeadlessMode(false), EditorOnly]
    public class TagLightmapIgnoreComponent : BaseTagLightmapComponent
    {
        public TagLightmapIgnoreComponent()
        {
            Ignore = true;
        }
    }
}
