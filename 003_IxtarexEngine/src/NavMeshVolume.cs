/*
 * Models an upright box placed by center, size and a yaw about the up axis, tagged with an area
 * number. The rotation setter caches the inverse rotation that the point test reads.
 */
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// 表示导航网格的体积范围。
    /// </summary>
    public class NavMeshVolume
    {
        /// <summary>
        /// 获取或设置体积的中心位置。
        /// </summary>
        public Vector3 Center { get; set; }

        /// <summary>
        /// 获取或设置体积的尺寸（宽度、高度、深度）。
        /// </summary>
        public Vector3 Size { get; set; }

        /// <summary>
        /// 获取或设置体积的旋转角度。
        /// </summary>
        private Angle _Rotation;
        public Angle Rotation
        {
            get
            {
                return _Rotation;
            }
            set
            {
                _Rotation = value;
                // Caching the inverse yaw here spares IsInside from building a quaternion on every
                // call.
                oppositeRotationQuat = Quaternion.FromAngleAxis(-_Rotation, Vector3.Up);
            }
        }

        /// <summary>
        /// Identity matches a zero rotation, so IsInside works before Rotation is ever set.
        /// </summary>
        private Quaternion oppositeRotationQuat = Quaternion.Identity;

        /// <summary>
        /// 获取或设置体积的区域 ID。
        /// </summary>
        public int AreaID { get; set; }

        /// <summary>
        /// 获取体积底面的四个轮廓顶点。
        /// </summary>
        public IEnumerable<Vector3> ContourVertices
        {
            get
            {
                // Corners lie on the bottom face in perimeter order; with Size (2,2,4), no
                // rotation and Center at origin, the first is (-1,-1,-2).
                yield return Center + Quaternion.FromAngleAxis(Rotation, Vector3.Up) * new Vector3(-Size.X, -Size.Y, -Size.Z) / 2.0f;
                yield return Center + Quaternion.FromAngleAxis(Rotation, Vector3.Up) * new Vector3(-Size.X, -Size.Y, Size.Z) / 2.0f;
                yield return Center + Quaternion.FromAngleAxis(Rotation, Vector3.Up) * new Vector3(Size.X, -Size.Y, Size.Z) / 2.0f;
                yield return Center + Quaternion.FromAngleAxis(Rotation, Vector3.Up) * new Vector3(Size.X, -Size.Y, -Size.Z) / 2.0f;
            }
        }

        /// <summary>
        /// 判断一个 3D 点是否在该体积范围内。
        /// </summary>
        /// <param name="point">要判断的点。</param>
        /// <returns>如果点在体积内，返回 true；否则返回 false。</returns>
        public bool IsInside(Vector3 point)
        {
            Vector3 relative = point - Center;
            // Undoing the yaw reduces the test to an axis-aligned half-extent check.
            relative = oppositeRotationQuat * relative;
            // Bounds are inclusive: with Size (2,2,2), a relative offset of (1,0,0) counts as
            // inside.
            return relative.X >= -Size.X / 2 && relative.X <= Size.X / 2 &&
                   relative.Y >= -Size.Y / 2 && relative.Y <= Size.Y / 2 &&
                   relative.Z >= -Size.Z / 2 && relative.Z <= Size.Z / 2;
        }
    }
}
