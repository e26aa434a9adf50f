// Stand-in for the engine's model and shader factory: the device's shader defines (its quality profile, set by the
// host: LOW_END ... VERY_HIGH_END) and the vertex streams asked for.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public static class ColladaFactory
	{
		public static List<string> ShaderDefines { get; } = new List<string>();

		public static bool NeedVertexColor1Stream { get; private set; }

		public static string CustomHardwareTransformFeedbackEffect { get; private set; }

		public static bool FindShaderDefine(string define) => ShaderDefines.Contains(define);

		public static int GetShaderDefinesCount() => ShaderDefines.Count;

		public static string GetShaderDefine(int index) => ShaderDefines[index];

		public static void SetNeedVertexColor1Stream(bool need) => NeedVertexColor1Stream = need;

		public static void SetCustomHardwareTransformFeedbackeffect(string effect) => CustomHardwareTransformFeedbackEffect = effect;
	}
}
