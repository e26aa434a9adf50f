/*
 * Declares ready-made skill method blocks for the sequence palette. Each of the six
 * target-selector blocks fixes ClassName to a selector component type and MethodName to that
 * component's query method, matching its shape: circle, cone, rectangle, line, ring or ring arc.
 * All other behaviour comes from SkillMethodBlock. The VFX block sets only ClassName, so its
 * MethodName keeps whatever value SkillMethodBlock gives it.
 */
using Ixtarex.Sequences;

namespace Game.SequenceBlocks
{
	[SequenceBlock("Circle", "Skills/Target Selector")]
	class CircleTargetSelectorMethodBlock : SkillMethodBlock
	{
		public CircleTargetSelectorMethodBlock()
		{
			// ClassName receives the namespace-qualified type name, and MethodName must match a
			// method on that type by its exact string.
			ClassName = typeof(CircleTargetSelectorComponent).FullName;
			MethodName = "GetAffectedObjectsInCircle";
		}
	}

	[SequenceBlock("Cone", "Skills/Target Selector")]
	class ConeTargetSelectorMethodBlock : SkillMethodBlock
	{
		public ConeTargetSelectorMethodBlock()
		{
			ClassName = typeof(ConeTargetSelectorComponent).FullName;
			MethodName = "GetAffectedObjectsInCone";
		}
	}

	[SequenceBlock("Rectangle", "Skills/Target Selector")]
	class RectangleTargetSelectorMethodBlock : SkillMethodBlock
	{
		public RectangleTargetSelectorMethodBlock()
		{
			ClassName = typeof(RectangleTargetSelectorComponent).FullName;
			MethodName = "GetAffectedObjectsInRectangle";
		}
	}

	[SequenceBlock("Line", "Skills/Target Selector")]
	class LineTargetSelectorMethodBlock : SkillMethodBlock
	{
		public LineTargetSelectorMethodBlock()
		{
			ClassName = typeof(LineTargetSelectorComponent).FullName;
			MethodName = "GetAffectedObjectsInLine";
		}
	}

	[SequenceBlock("Ring", "Skills/Target Selector")]
	class RingTargetSelectorMethodBlock : SkillMethodBlock
	{
		public RingTargetSelectorMethodBlock()
		{
			ClassName = typeof(RingTargetSelectorComponent).FullName;
			MethodName = "GetAffectedObjectsInRing";
		}
	}

	[SequenceBlock("Ring Arc", "Skills/Target Selector")]
	class RingArcTargetSelectorMethodBlock : SkillMethodBlock
	{
		public RingArcTargetSelectorMethodBlock()
		{
			ClassName = typeof(RingArcTargetSelectorComponent).FullName;
			MethodName = "GetAffectedObjectsInRingArc";
		}
	}

	[SequenceBlock("VFX", "Skills")]
	class SkillVFXMethodBlock : SkillMethodBlock
	{
		public SkillVFXMethodBlock()
		{
			// Only the class is fixed here, so the method stays open rather than preset.
			ClassName = typeof(SkillVFXComponent).FullName;
		}
	}
}
