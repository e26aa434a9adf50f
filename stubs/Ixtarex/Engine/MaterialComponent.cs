// Stand-in for the renderer: the component that holds an object's material.
namespace Ixtarex.Engine
{
	public class MaterialComponent : Component
	{
		public Material Material { get; set; } = new Material();
	}
}
