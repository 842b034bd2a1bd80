/*
 * Two value types each describe a timed change from a Start vector to an End vector over NeedTime
 * seconds, one for movement and one for rotation. Their zero property gives all-zero vectors and
 * zero duration.
 */
using UnityEngine;

namespace Com.CG.Library {
    public struct SMoveObjSet
    {
        // 移动对象需要从A点出发到B点
        public Vector3 Start;
        public Vector3 End;
        public float   NeedTime; // 需要时间(s)

        public SMoveObjSet(Vector3 aStart, Vector3 aEnd, float aNeedTime)
         {
            Start    = aStart;
            End      = aEnd;
            NeedTime = aNeedTime;
        }

        public static SMoveObjSet zero {
            get {
                return new SMoveObjSet(Vector3.zero, Vector3.zero, 0.0f);
            }
        }
    }

    /// <summary>
    /// Tile fills Start and End with Euler angles and hands this set to
    /// ObjectController.RotateObject.
    /// </summary>
    public struct SRotateSet
    {
        public Vector3 Start;
        public Vector3 End;
        public float   NeedTime;

        public SRotateSet(Vector3 aStart, Vector3 aEnd, float aNeedTime)
         {
            Start    = aStart;
            End      = aEnd;
            NeedTime = aNeedTime;
        }

        public static SRotateSet zero {
            get {
                return new SRotateSet(Vector3.zero, Vector3.zero, 0.0f);
            }
        }
    }
}
