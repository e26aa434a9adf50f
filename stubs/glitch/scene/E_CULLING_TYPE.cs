// Stand-in for the native renderer (glitch): how a scene node is culled.
namespace glitch.scene
{
	public enum E_CULLING_TYPE
	{
		E_CT_NONE,
		ECT_NO_CULLING = E_CT_NONE,
		E_CT_BOX,
		E_CT_FRUSTUM_BOX,
	}
}
