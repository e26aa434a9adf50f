/*
 * Receives a zone's events: ticks, objects and projectiles entering or leaving, anticipation,
 * rotation and filling finishing (with whether it was retracting), expiry and destruction. Each
 * call names the zone it concerns, and the manager also tells whether zones harm a given
 * character.
 */
using Ixtarex.Engine;

namespace Game
{
  internal interface IZoneManager
  {
    void Tick( ZoneComponent zone );
    void ObjectEntered( ZoneComponent zone, GameObject objectWhichEntered );
    void ObjectExited( ZoneComponent zone, GameObject objectWhichExited );
    void ProjectileEntered( ZoneComponent zone, GameObject projectileWhichEntered );
    void ProjectileExited( ZoneComponent zone, GameObject projectileWhichExited );
    void ZoneAnticipationFinished( ZoneComponent zone );
    void ZoneExpired( ZoneComponent zone );
    void ZoneRotationCompleted( ZoneComponent zone );
    void ZoneFillingCompleted( ZoneComponent zone, bool retracting );
    void ZoneDestroyed( ZoneComponent zone );
    bool IsZoneHarmFul( CharacterComponent character );
  }
}
