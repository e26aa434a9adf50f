/*
 * Static game helpers: platform and touch-design checks, a linear range remap, curve building, a
 * perpendicular vector, fast character-component lookup, file reads across the save and asset
 * streams, random element picking and byte-size formatting. Touch-design state lives in the static
 * fields TouchModeByUser and s_UserInteractionMode, and the skill and camera flags are plain
 * mutable statics shared by all callers. Warning CS0618 is disabled for the whole file.
 */
#pragma warning disable CS0618

using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public static class GameUtil
    {
        public enum CastMode
        {
            Normal = 0,
            Quick = 1,
            Instant = 2
        }
        public static float DistanceWheelCamera { get; set; } = 0.0f;

        public static bool IsSkillTargeting = false;

        public static bool CanSkillMoveTargetSelection = false;

        public static bool HasInteractiveObjRClick { get; set; } = false;

        public static void SetTouchModeByUser(string touchMode)
        {
            TouchModeByUser = touchMode;
        }

        public static bool IsWindowsApp()
        {
            return false;
        }

        public static bool IsWindowsUWP()
        {
            return false;
        }

        public static bool IsSteamApp()
        {
            return false;
        }

        /// <summary>
        /// In the UWP branch only the value 0 reports touch design, and forceReCheck resets the
        /// value to -1.
        /// </summary>
        static int s_UserInteractionMode = -1;
        static string TouchModeByUser = "";
        /// <summary>
        /// On UWP, a user setting of "True" or "False" overrides everything else, and any other
        /// value falls back to the cached mode. With the platform checks as shown returning false,
        /// this returns true.
        /// </summary>
        public static bool ShouldUseTouchDesign(bool forceReCheck = false)
        {
            if (IsWindowsUWP())
            {
                if (TouchModeByUser == "True")
                    return true;
                else if (TouchModeByUser == "False")
                    return false;
                if (forceReCheck)
                    s_UserInteractionMode = -1;
                return s_UserInteractionMode == 0;
            }
            else if (IsSteamApp())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Gives the absolute fraction of the way from baseStart and scales it into the new range,
        /// without clamping. For example, value 5 with base 0..10 and new 100..200 gives x=10,
        /// z=0.5 and 150. Equal base bounds make z infinite or NaN.
        /// </summary>
        public static float ClampValueInRange(float value, float baseStart, float baseEnd, float newStart, float newEnd)
        {
            var x = Math.Abs(baseStart - baseEnd);
            var z = Math.Abs((value - baseStart) / x);
            return newStart + (newEnd - newStart) * z;
        }

        public static Angle GetAngleBetweenGameObject(GameObject a, GameObject b)
        {
            return Vector3.AngleBetween(a.Front, b.WorldPosition - a.WorldPosition);
        }
        
        public static Curve CreateCurve(float[] x, float[] y, CurveInterpolation[] interpolation = null)
        {
            Curve curve = new Curve();
            // Needs y, and interpolation when given, to be at least as long as x. A null
            // interpolation array makes every key Linear.
            for (int i = 0; i < x.Length; i++)
            {
                curve.Add(new Vector2(x[i], y[i]), interpolation != null ? interpolation[i] : CurveInterpolation.Linear);
            }
            return curve;
        }
        
        public static Curve CreateLinearCurve(float[] x, float[] y)
        {
            // Every key uses Linear interpolation.
            return CreateCurve(x, y, Enumerable.Repeat<CurveInterpolation>(CurveInterpolation.Linear, x.Length).ToArray<CurveInterpolation>());
        }
        public static bool IsPcDev()
        {
            return false;
        }
        
        public static Vector3 GetPerpendicular(Vector3 v)
        {
            // Its dot product with v is xz+yz-xz-yz=0. The fallback covers the zero case, for
            // example v=(1,-1,0) gives (1,1,1). A zero v returns zero, and the result isn't
            // normalized.
            Vector3 vector = new Vector3(v.Z, v.Z, -v.X - v.Y);
            if (vector.IsZero)
            {
                return new Vector3(-v.Y - v.Z, v.X, v.X);
            }

            return vector;
        }
        
        public static bool IsValidGameplayObject(this GameObject go)
        {
            return go != null && !go.IsDisposed() && go.Enabled;
        }

        /// <summary>
        /// Fixed positions in the component list: index 8 is tried first, then index 5.
        /// </summary>
        private static readonly int FastCharacterComponentIndex = 8;
        private static readonly int FastStaticCharacterComponentIndex = 5;

        public static CharacterComponent FastGetCharacterComponent(GameObject go)
        {
            // A null go yields null. A Components list of another type throws
            // InvalidCastException, and an index past the end gives null.
            ObservableComponentList obsComponents = (ObservableComponentList)go?.Components;
            if (obsComponents == null)
                return null;

            CharacterComponent charComp = obsComponents.ElementAtOrDefault(FastCharacterComponentIndex) as CharacterComponent;
            if (charComp == null)
            {
                charComp = obsComponents.ElementAtOrDefault(FastStaticCharacterComponentIndex) as CharacterComponent;
            }
            return charComp;
        }
        
        public static void CheckFastGetCharacterValidity(CharacterComponent characterComponent)
        {
            characterComponent.GameObject.GetComponentIndex(characterComponent);
        }
        
        public static bool IsDevBuild()
        {
            return false;
        }
        
        public static bool FileExists(String p)
        {
            return TalrolinStream.Exists(p) || SaveStream.Exists(p);
        }
        
        public static String ReadAllText(String p)
        {
            // The save stream wins over the asset stream. When neither has the path, the result is
            // null.
            if (SaveStream.Exists(p))
                return SaveStream.ReadAllText(p);
            if (TalrolinStream.Exists(p))
                return AssetStream.ReadAllText(p, false);
            return null;
        }
        
        /// <summary>
        /// Enumerates q twice, once to count it and once to skip a random number of elements, then
        /// returns default(T) if nothing remains.
        /// </summary>
        public static T RandomElementUsing<T>(this IEnumerable<T> q, GameRandom r) => q.Skip(r.Next(0, q.Count()))
        .FirstOrDefault();

        public static String FormatSize(UInt64 value, int decimalPlaces = 1)
        {
            string[] sizes = { "bytes", "KB", "MB", "GB" };
            int order = 0;
            var decimalValue = (Decimal)value;
            // Compares after rounding, so 999.96 with one decimal place still moves up a unit. For
            // example, 1,500,000 goes to 1464.84 KB and then to 1.43 MB, giving "1.4 MB". The loop
            // stops at GB.
            while (Decimal.Round(decimalValue, decimalPlaces) >= 1000 && order < sizes.Length - 1)
            {
                decimalValue /= 1024;
                order++;
            }
            return String.Format("{0:n" + decimalPlaces + "} {1}", decimalValue, sizes[order]);
        }
    }
}
