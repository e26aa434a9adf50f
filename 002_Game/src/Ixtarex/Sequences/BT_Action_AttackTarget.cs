/*
 * Behaviour tree action that attacks using the skill slot and target stored on the character's
 * blackboard. Init caches the character, its blackboard and the global HUD. Run waits while the
 * character still stands in zones it was told to leave, then branches on the kind of target. For a
 * single target it checks range and starts the skill through the skill manager's callback; while
 * the skill is applying and has a circling radius, it steers the character around the target. For
 * area targets it fires once every target fits inside the area, or once the character stands on a
 * recently computed aim point.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	[SequenceBlock("AttackCurrentTarget", "Behaviour Tree/Actions/Combat")]
	class BT_Action_AttackTarget : BT_ActionBlock
	{
		[BlockProperty]
		public bool StopInRange { get; set; }

		private Game.BlackBoardComponent BB;
		private Game.CharacterComponent charComp;
		private Game.HudComponent hud;

		public BT_Action_AttackTarget()
		{
			DefaultName = "AttackCurrentTarget";
			shortDescription = "ATK";
		}

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			Ixtarex.Engine.SequenceComponent sequenceComponent = context.GetScriptOwner();
			Ixtarex.Engine.World world = sequenceComponent.World;
			Ixtarex.Engine.GameObject actor = sequenceComponent.GetGameObject();
			charComp = actor.GetComponent<Game.CharacterComponent>();
			BB = charComp.BlackBoard;
			hud = actor.World.GetGlobalComponent<Game.HudComponent>();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// The result starts as Running. Every early return below keeps it; only the
			// skill-start and circling paths overwrite it.
			result.Set(outConnection, BehaviorTreeFlowResult.Running);
			if (BB == null)
				return;	

			bool outOfAoE = false;
			if (charComp.CanMove)
			{
				Game.BlackBoardComponent.Knowledge dangerZoneKnowledge;
				// If the blackboard lists zones to leave, the block returns while the character
				// still overlaps any of them. Once the character is clear, outOfAoE keeps the full
				// skill range further down.
				if (BB.TryGetValue(Game.BlackBoardComponent.Keys.MoveOutOfAoE, out dangerZoneKnowledge) && dangerZoneKnowledge.obj != null && dangerZoneKnowledge.obj is List<Game.ZoneComponent>)
				{
					var myZones = dangerZoneKnowledge.obj as List<Game.ZoneComponent>;
					if (charComp.HarmfulZonesEntered.Overlaps(myZones))
					{
						return;
					}
					else
					{				
						outOfAoE = true;
					}
				}
			}
			Game.BlackBoardComponent.Knowledge targetInfo;
			Game.BlackBoardComponent.Knowledge attackSource;
			if (BB.TryGetValue(Game.BlackBoardComponent.Keys.AttackTarget, out targetInfo) && targetInfo.obj != null && targetInfo.obj is Game.Target && BB.TryGetValue(Game.BlackBoardComponent.Keys.AttackSource, out attackSource))
			{
				// The attack source entry holds a HUD slot id. Undefined means no skill is chosen,
				// and nothing happens.
				Game.SkillComponent.SkillHudPositionId skillSlot = (Game.SkillComponent.SkillHudPositionId)attackSource.obj;
				if (skillSlot != Game.SkillComponent.SkillHudPositionId.Undefined) 
				{
					Game.Target target = (Game.Target)targetInfo.obj;
					Game.SkillComponent skill = charComp.SkillManager.GetSkill(skillSlot);
					if (skill != null)
                    {
						bool singleTarget = target.IsSingleTarget();
						// Goes on only if no skill is being applied, the applying skill is this
						// one, or the character is not the controlled player.
						if (charComp.SkillManager.CurrentlyApplyingSkill == null || charComp.SkillManager.CurrentlyApplyingSkill == skill || !charComp.IsControlledPlayer())
						{
							if (singleTarget)
							{	
								var targetable = target.GetSingleTarget();
								if (targetable == null)
								{
									BB.RemoveKnowledge(Game.BlackBoardComponent.Keys.AttackTarget);
									return;
								}
								// A positive circling radius turns orbiting on. All distances
								// below are measured on the XZ plane.
								float stopRange = skill.CirclingRadius;
								var stopInRange = stopRange > 0;
								Vector3 myPos = charComp.Transform.Position;
								Vector3 targetPos = targetable.Transform.Position;
								Vector3 diffOnPlane = (targetPos - myPos).WithY(0);
								var distSq = diffOnPlane.LengthSq;
								var shouldCircleAroundTarget = stopInRange;
								// move is the distance covered this frame at the character's real
								// speed. It is the half-width of the circling band.
								var move = charComp.GetRealSpeed(1) * charComp.World.DeltaTime.Seconds;
								if (shouldCircleAroundTarget)
								{
									var distOffset = (stopRange + move);
									// Example: radius 3 and move 0.5 give circling when the
									// squared distance is below 12.25, that is, within 3.5 units.
									shouldCircleAroundTarget = distSq < distOffset * distOffset;
								}

								var range = skill.GetRange();							
								if(!outOfAoE)
								{
									// Unless the character has just left a danger zone, the
									// closing range is subtracted. With range 10 and closing 2,
									// the target must be within 8.
									range -= skill.GetClosingRange();
								}
								if (skill.IsInRange(range, targetable))
								{
									if (!(skill.IsAutoAttack()) && charComp.AutoAttackSkill.CanBeInterrupted)
                                    {
										charComp.AutoAttackSkill.StopAutoAttack(true);
									}
									var canStarted = charComp.SkillManager.TryToStartSkill(skill, (canStart) =>
									{
										if (canStart)
										{
											skill.TriggerSkill(targetable, charComp.AIController.IsInTouchControl());
											hud?.OnSkillUsedByAI(skill);
											if (shouldCircleAroundTarget)
											{
												skill.StartCircling();
											}
											else if (StopInRange)
											{
												charComp.Input.ResetInputs();
											}
										}
										// if skill cannot be started, then the behavior will retry next frame with the resulting blackboard state (queued or dashing)
										BB.RemoveKnowledge(Game.BlackBoardComponent.Keys.AttackQueued);
									},
									charComp.AIController.IsInTouchControl());
									// Success if the skill is already applying, or if it started
									// and needs no circling. A started skill that must circle
									// reports Failure.
									result.FlowResult = (charComp.SkillManager.CurrentlyApplyingSkill == skill) || (canStarted && !shouldCircleAroundTarget) ? BehaviorTreeFlowResult.Success : BehaviorTreeFlowResult.Failure;
								}	

								if (skill.SkillCurrentState == Game.SkillComponent.SkillState.SkillApplying && stopInRange)
								{
									if (shouldCircleAroundTarget) // stop in range. cast skill
									{
										if (skill.Circling == Game.SkillComponent.CirclingDirection.Idle)
										{
											skill.StartCircling();
										}

										if (distSq != 0f) // If we are exactly over the target then we cannot move
										{
											bool bClockWise = skill.Circling == Game.SkillComponent.CirclingDirection.Clockwise; // move clockwise or counterclockwise around target

											var stopRangeOffset = (stopRange - move);
											Vector3 circleDir = Vector3.Zero;
											// circleDir is the character-to-target offset turned a
											// quarter turn on XZ, which is a tangent to the orbit
											// in the chosen direction.
											if (bClockWise)
											{
												circleDir.X = diffOnPlane.Z;
												circleDir.Z = -diffOnPlane.X;
											}
											else
											{
												circleDir.X = -diffOnPlane.Z;
												circleDir.Z = diffOnPlane.X;
											}

											var dir = charComp.GameObject.Front; // we should already see the target
											if (distSq < stopRangeOffset * stopRangeOffset) // too close, go away in chosen direction
											{
												dir = circleDir;
											}
											else // go around the circle along circleDir
											{                                                                                       
												// Intersects the circle of radius stopRange around
												// the target with the circle of radius move around
												// the character. The two points are where one
												// frame's step lands on the orbit. Lying between
												// stopRange-move and stopRange+move means the
												// circles do meet, so the square root argument is
												// not negative.
												float x1 = targetPos.X,				z1 = targetPos.Z;
												float x0 = myPos.X,					z0 = myPos.Z;
												float r1 = stopRange,				dt = move;
												// sGlobal moves the chord midpoint m from the
												// midpoint of the two centres along S. h scales
												// hOrtho, whose length is the centre distance, out
												// to both intersections.
												float sGlobal = (r1 * r1 - dt * dt) / (2 * distSq);
												float h = GameMath.Sqrt(2 * (r1 * r1 + dt * dt) / distSq - 4 * sGlobal * sGlobal - 1) / 2;
												Vector2 M = new Vector2(x1 + x0, z1 + z0);
												Vector2 S = new Vector2(x0 - x1, z0 - z1);
												Vector2 hOrtho = new Vector2(z0 - z1, x1 - x0);
												Vector2 m = 0.5f * M + sGlobal * S;
												Vector2 h_hOrtho = h * hOrtho;
												Vector2 mi = m + h_hOrtho;
												Vector2 mii = m - h_hOrtho;
												Vector3 miI = new Vector3(mi.X, myPos.Y, mi.Y);
												Vector3 miII = new Vector3(mii.X, myPos.Y, mii.Y);
												var circleDest = myPos + circleDir;
												float distI = miI.Distance2DSq(circleDest);
												float distII = miII.Distance2DSq(circleDest);
												// The candidate nearer to a point ahead along the
												// tangent is chosen, so the character keeps going
												// the same way round.
												dir = ((distI < distII ? miI : miII) - myPos).WithY(0f);
											}
											dir.Normalize();
											// The normalized XZ direction goes into the input as
											// forward and turn, and Failure is reported while
											// circling.
											charComp.Input.Writer.Forward = dir.Z;
											charComp.Input.Writer.Turn = dir.X;
											result.FlowResult = BehaviorTreeFlowResult.Failure;
											return;
										}

									}
									else // line up i.e. no circling, just stay a bit away so skill doesn't get stuck
									{
										skill.StopCircling();
									}
								}
								else // if skill currently not running or not start for being close enough then do nothing about circling here
								{
									skill.StopCircling();
								}
							}
							else
							{
								//Reroute for AoE skills						
								Vector3 AoECenterOffset = (target.targetPos - charComp.Transform.Position).WithY(0.0f);
								var distSq = AoECenterOffset.LengthSq;								
								
								// An area skill fires once all its targets are inside its area.
								// Until then the character has to reach the aim point.
								bool inside = skill.AreAllTargetsInside(target, true, true);			
								if (!inside) {									
									float distLimit = GameMath.Max(target.offset, 0.1f);	
									if (distSq <= distLimit * distLimit)
									{								
										// Within max(offset, 0.1) of the aim point (squared 0.01
										// when offset is 0): if the point was computed over 0.25 s
										// ago, target and path are dropped and input reset.
										// Otherwise the skill counts as inside.
										float time_since_end = charComp.World.TotalTime.Seconds - target.calcTime;
										if (time_since_end > 0.25)
										{
											BB.ClearTargetAndPath();
											charComp.Input.ResetInputs();
										}
										else
										{
											inside = true;
										}
									}
								}
								if (inside)
								{
									var canStarted = charComp.SkillManager.TryToStartSkill(skill, (canStart) =>
									{
										if (canStart)
										{
											// Aims along the normalized offset, or along the
											// facing when standing exactly on the point, which
											// avoids dividing by zero.
											Vector3 dir = distSq == 0 ? charComp.GameObject.Front : AoECenterOffset * (1f / GameMath.Sqrt(distSq));
											skill.TriggerSkill(null, AoECenterOffset, dir, charComp.AIController.IsInTouchControl());
											if (StopInRange)
											{
												charComp.Input.ResetInputs();
											}
										}
										BB.RemoveKnowledge(Game.BlackBoardComponent.Keys.AttackQueued);
									}, charComp.AIController.IsInTouchControl());
									result.FlowResult = (charComp.SkillManager.CurrentlyApplyingSkill == skill || canStarted) ? BehaviorTreeFlowResult.Success : BehaviorTreeFlowResult.Failure;								
								}
							}
						}
					}
				}
			}
		}	
	}
}
