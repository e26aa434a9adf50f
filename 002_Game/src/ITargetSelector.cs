/*
 * A selector with a shape lists the objects it affects, either by direction and offset or around a
 * given position; its settable owner supplies the source object, a random source and a per-target
 * filter test.
 */
using System.Collections.Generic;
using Game.TargetingShapes;
using Ixtarex.Engine;

namespace Game
{
  internal interface ITargetSelector
  {
    BaseTargetingShape Shape { get; }
    ITargetSelectorOwner Owner { get; set; }

    List<GameObject> GetAffectedObjects( Vector3 dir, Vector3 offset );
    List<GameObject> GetAffectedObjectsAroundPosition( Vector3 dir, Vector3 position);
    bool AffectsEnemies();
  }

  internal interface ITargetSelectorOwner
  {
    GameObject OwnerObject { get; }
    GameRandom Random { get; }

    bool IsFilterValid( ITargetable targetable, SkillComponent.TargetFilters filters, bool canHitNeutrals, bool mustSee );
  }
}
