/*
 * Rotates its game object each update to face a target object, a fixed position, or the followed
 * target of a player camera, with optional limits. OnUpdate first resolves the target, then lets
 * CheckRange return early when the target is outside the distance band, then builds the facing
 * rotation in GetLookAt, clamps it in CheckAngle against the default rotation, and applies it
 * directly or by slerp. The default rotation is captured in OnStart, so OnStart must run before
 * range resets or angle limits use it, unless defaultRotationReference is set. OnEditorUpdate only
 * draws debug lines.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Sequences;

namespace Game
{
    internal class LookAtAdvancedComponent : Ixtarex.Engine.Component
    {
        /// <summary>
        /// Rest rotation used whenever defaultRotationReference is null.
        /// </summary>
        private Quaternion defaultRotation;

        private TopDownCameraComponent camera;

        [Category("002.Target"), Scriptable]
        public GameObject target { get; set; }

        [Category("002.Target"), Scriptable]
        public bool useMainCharacter { get; set; }

        [Description("If no target is provided, the object will look at the provided lookAtPosition.")]
        [Category("002.Target"), Scriptable]
        public Vector3 lookAtPosition { get; set; }

        [Category("003.Smooth"), Scriptable]
        public bool smoothLook { get; set; } = true;

        [Category("003.Smooth"), Scriptable, EnabledIf("smoothLook"), Range(new string[]
        {
            "minLerp",
            "maxLerp"
        })]
        public float lerpSpeed { get; set; } = 0.5f;

        [Category("004.Axis"), Scriptable]
        public bool rotateOnlyAroundAxis { get; set; }

        [Category("004.Axis"), Scriptable, EnabledIf("rotateOnlyAroundAxis")]
        public Vector3 rotationAxis { get; set; } = Vector3.Up;

        [Category("005.Range"), Scriptable]
        public bool onlyInRange { get; set; }

        [Category("005.Range"), Scriptable, EnabledIf("onlyInRange")]
        public float rangeStart { get; set; }

        [Category("005.Range"), Scriptable, EnabledIf("onlyInRange")]
        public float rangeEnd { get; set; } = 20f;

        [Category("005.Range"), Scriptable, EnabledIf("onlyInRange")]
        public bool resetWhenNotInRange { get; set; } = true;

        [Category("006.Angle"), Scriptable]
        public bool onlyInsideAngle { get; set; }

        [Category("006.Angle"), Scriptable, EnabledIf("onlyInsideAngle"), Range(new string[]
        {
            "minAngle",
            "maxAngle"
        })]
        public float angle { get; set; }

        [Category("006.Angle"), EnabledIf("onlyInsideAngle"), Scriptable]
        public bool resetWhenNotInAngle { get; set; } = true;

        [Category("007.Default"), Scriptable, Description("If empty, the default rotation is the one at the start of the game.")]
        public GameObject defaultRotationReference { get; set; }

        /// <summary>
        /// These are referenced by name from the Range attributes, bounding lerpSpeed to 0..1 and
        /// angle to 0..180 degrees.
        /// </summary>
        private float minLerp { get; set; }

        private float maxLerp { get; set; } = 1f;

        private float minAngle { get; set; }

        private float maxAngle { get; set; } = 180f;

        private Vector3 GetLookAtPos()
        {
            if (target != null)
            {
                return target.WorldPosition;
            }
            return lookAtPosition;
        }

        /// <summary>
        /// Returns true when the range limit applies and the target is outside it, telling OnUpdate
        /// to skip looking this update; it then slerps toward the default rotation when
        /// resetWhenNotInRange is set.
        /// </summary>
        public bool CheckRange()
        {
            if (!onlyInRange)
            {
                return false;
            }
            Vector3 lookAtPos = GetLookAtPos();
            // Squared distances avoid a square root; with rangeStart 0 and rangeEnd 20, a target
            // 25 away gives 625 > 400, so it is out of range.
            float num = Vector3.DistanceSq(GameObject.WorldPosition, lookAtPos);
            if (num < rangeStart * rangeStart || num > rangeEnd * rangeEnd)
            {
                if (resetWhenNotInRange)
                {
                    GameObject.WorldRotation = Quaternion.Slerp(GameObject.WorldRotation, (defaultRotationReference != null) ? defaultRotationReference.WorldRotation : defaultRotation, lerpSpeed);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps newRotation's front within angle degrees of the default rotation's front, by
        /// snapping to the default or pulling the direction toward it.
        /// </summary>
        public void CheckAngle(Quaternion previousRotation, ref Quaternion newRotation)
        {
            if (!onlyInsideAngle)
            {
                return;
            }
            Quaternion quaternion = (defaultRotationReference != null) ? defaultRotationReference.WorldRotation : defaultRotation;
            Vector3 v = quaternion * Vector3.Front;
            Vector3 v2 = newRotation * Vector3.Front;
            Angle angle = AngleBetween(v, v2);
            if (angle.Degrees > this.angle)
            {
                if (resetWhenNotInAngle)
                {
                    newRotation = quaternion;
                    return;
                }
                // Lerping the fronts by limit / actual angle pulls the direction back; for a 30
                // degree limit and a 60 degree deviation, t is 0.5 and the normalized midpoint
                // lies at 30 degrees.
                newRotation = Quaternion.LookRotation(Vector3.Lerp(v, v2, this.angle / angle.Degrees).GetNormalized(), Vector3.Up);
            }
        }

        /// <summary>
        /// Acos of the dot product is the angle only for unit vectors, such as Front rotated by
        /// unit quaternions.
        /// </summary>
        public Angle AngleBetween(Vector3 v1, Vector3 v2)
        {
            return GameMath.Acos(Vector3.Dot(v1, v2));
        }

        public Quaternion GetLookAt()
        {
            Vector3 v = GetLookAtPos() - GameObject.WorldPosition;
            // A zero axis would collapse the projection to zero, so the axis option is ignored
            // then.
            if (rotateOnlyAroundAxis && rotationAxis != Vector3.Zero)
            {
                v = ProjectVectorOnPlane(v, rotationAxis);
            }
            if (!v.IsZero)
            {
                v.Normalize();
            }
            else
            {
                // When the target is at the object's position or along the axis, keeps the current
                // facing so LookRotation never receives a zero vector.
                v = GameObject.Front;
            }
            return Quaternion.LookRotation(v, Vector3.Up);
        }

        /// <summary>
        /// Computes n × (v × n) = v|n|² − n(n·v), the in-plane part of v scaled by |n|²; for v
        /// (1,2,0) and n (0,1,0) it returns (1,0,0).
        /// </summary>
        private Vector3 ProjectVectorOnPlane(Vector3 tVector, Vector3 tPlaneNormal)
        {
            Vector3 a = Vector3.Cross(tVector, tPlaneNormal);
            return Vector3.Cross(tPlaneNormal, a);
        }

        [Category("001.Display")]
        public bool showGizmo { get; set; } = true;

        [Category("001.Display"), EnabledIf("showGizmo")]
        public float angleRangeLength { get; set; } = 5f;

        public override void OnStart()
        {
            defaultRotation = GameObject.WorldRotation;
        }

        public override void OnUpdate()
        {
            if (useMainCharacter)
            {
                if (camera == null)
                {
                    // Picks the first active top-down camera whose object name contains "player";
                    // while none matches, camera stays null and the search repeats each update.
                    this.camera = World.EnumerateActiveComponents<TopDownCameraComponent>(ComponentGroupOptions.None).FirstOrDefault(new Func<TopDownCameraComponent, bool>(x => x.GameObject.Name.Contains("player")));
                }

                // Overwrites target every update; with no camera it becomes null and
                // lookAtPosition is used.
                target = camera?.FollowTarget;
            }
            if (CheckRange())
            {
                return;
            }
            Quaternion worldRotation = GameObject.WorldRotation;

            Quaternion lookAt = GetLookAt();
            CheckAngle(worldRotation, ref lookAt);
            if (smoothLook)
            {
                // lerpSpeed is a fixed fraction per update, not scaled by frame time, so the turn
                // rate depends on the update rate.
                GameObject.WorldRotation = Quaternion.Slerp(worldRotation, lookAt, lerpSpeed);
                return;
            }
            GameObject.WorldRotation = lookAt;
        }

        public override void OnEditorUpdate()
        {
            if (!showGizmo)
            {
                return;
            }
            Vector3 lookAtPos = GetLookAtPos();
            DrawDebug.DrawLine(GameObject.WorldPosition, lookAtPos, Color.Blue);
            if (rotateOnlyAroundAxis)
            {
                Vector3 v = lookAtPos - GameObject.WorldPosition;
                DrawDebug.DrawLine(GameObject.WorldPosition, GameObject.WorldPosition + ProjectVectorOnPlane(v, rotationAxis).GetNormalized(), Color.Red);
            }
            if (onlyInRange)
            {
                // Circles lie in the plane spanned by the direction to the target and its cross
                // product with the object's up vector.
                Vector3 normalized = (lookAtPos - GameObject.WorldPosition).GetNormalized();
                Vector3 up = GameObject.Up;
                Vector3 vector = Vector3.Cross(normalized, up);
                // Holds the previous point on the unit circle, starting at (1, 0), so each step
                // draws a chord from it to the next point.
                Vector2 vector2 = new Vector2(GameMath.Cos(Angle.Zero), GameMath.Sin(Angle.Zero));
                Angle angle = Angle.FromDegrees(11.25f);
                
                // Steps of 11.25 degrees give 32 chords; the 2.01π bound lets the step reaching 2π
                // pass despite rounding in the accumulated angle.
                for (Angle angle2 = angle; angle2 <= Angle.Pi * 2.01f; angle2 += angle)
                {
                    float x = GameMath.Cos(angle2);
                    float num = GameMath.Sin(angle2);
                    Vector3 start = GameObject.WorldPosition + (vector * vector2.X + normalized * vector2.Y) * rangeStart;
                    Vector3 end = GameObject.WorldPosition + (vector * x + normalized * num) * rangeStart;
                    Vector3 start2 = GameObject.WorldPosition + (vector * vector2.X + normalized * vector2.Y) * rangeEnd;
                    Vector3 end2 = GameObject.WorldPosition + (vector * x + normalized * num) * rangeEnd;
                    DrawDebug.DrawLine(start, end, Color.Green);
                    DrawDebug.DrawLine(start2, end2, Color.Green);
                    vector2.X = x;
                    vector2.Y = num;
                }
            }
        }
    }
}
