/*
 * Describes a skill's hit area and tests whether a target transform lies inside it. The three
 * constructor numbers are read according to the shape: a sector uses them as radius, full angle in
 * degrees and forward offset, and a rectangle uses them as length, width and forward offset. The
 * caller must set ReferenceTransform before calling contain, which returns false without one.
 * isInfinite and getFireDistance read only the numbers.
 */
using System;
using UnityEngine;

namespace battleServer.database
{
    public class SkillAreaRule
    {
        private float _fData1;
        private float _fData2;
        private float _fData3;
        private Transform _tfReference;
        public EAreaType _eType = EAreaType.eRectangle;

        public enum EAreaType
        {
            eNone,
            eSector, //扇形
            eRectangle,//矩形
        }

        public SkillAreaRule(int nRangeType, float fData1, float fData2, float fData3)
        {
            _fData1 = fData1;
            _fData2 = fData2;
            _fData3 = fData3;
            // Only the eSector value (1) selects a sector; every other number, including 0 for
            // eNone, becomes a rectangle.
            if ((int)EAreaType.eSector == nRangeType)
            {
                _eType = EAreaType.eSector;
            }
            else
            {
                _eType = EAreaType.eRectangle;
            }
        }

        /// <summary>
        /// Radius and Length both read the first number, and SectorAngle and Width both read the
        /// second, so the property a caller uses must match _eType.
        /// </summary>
        public float Radius
        {
            get
            {
                return this._fData1;
            }
        }

        public float SectorAngle
        {
            get
            {
                return this._fData2;
            }
        }


        public float Length
        {
            get
            {
                return this._fData1;
            }
        }
        public float Width
        {
            get
            {
                return this._fData2;
            }
        }


        public float Distance
        {
            get
            {
                return this._fData3;
            }
        }


        public Transform ReferenceTransform
        {
            get
            {
                return this._tfReference;
            }
            set
            {
                _tfReference = value;
            }
        }

        public bool contain(Transform tfTarget)
        {
            if (_tfReference == null || tfTarget == null)
            {
                return false;
            }
            //扇形区域：[ 半径 ][ 夹角 ][ 距离 ]
            if (_eType == EAreaType.eSector)
            {
                // The sector's apex is moved Distance units along the reference's forward
                // direction. With SectorAngle 90, a target passes when it is within Radius of that
                // point and less than 45 degrees off forward.
                Vector3 v3CenterPos = _tfReference.position + Distance * _tfReference.forward;
                float fDistance = (Vector3.Distance(v3CenterPos, tfTarget.position));
                Vector3 v3Target = Vector3.Normalize(tfTarget.position - v3CenterPos);
                float fAngle = Vector3.Angle(_tfReference.forward, v3Target);
                // The angle is measured from the offset centre, not from the caster.
                if (fDistance <= Radius && fAngle < SectorAngle / 2)
                {
                    return true;
                }
            }
            //矩形区域： [ 长度 ][ 宽度 ][ 距离 ]
            else if (_eType == EAreaType.eRectangle)
            {
                // A near-zero width turns the rectangle into a circle of radius Length around the
                // reference itself, ignoring Distance.
                if (Utils.LocalMathf.Approximately(Width, 0f))
                {
                    if (Vector3.Distance(_tfReference.position, tfTarget.position) <= Length)
                    {
                        return true;
                    }
                }
                else
                {
                    Vector3 v3Center = _tfReference.position + Distance * _tfReference.forward;
                    // With no offset set, the centre is placed half a length ahead, so the box
                    // runs from the reference to Length in front of it.
                    if (Utils.LocalMathf.Approximately(Distance, 0))
                    {
                        v3Center = _tfReference.position + Length / 2 * _tfReference.forward;
                    }
                    // Offsets are measured on world X against half the Length and on world Z
                    // against half the Width, and height is ignored. The box axes follow the world
                    // axes, not the reference's facing.
                    float fDx = tfTarget.position.x - v3Center.x;
                    float fDz = tfTarget.position.z - v3Center.z;
                    if (Mathf.Abs(fDx) <= Length / 2 && Mathf.Abs(fDz) <= Width / 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool isInfinite()
        {
            // If any of the three numbers is 999 or more, the area counts as unbounded.
            if (_fData1 >= 999f || _fData2 >= 999f || _fData3 >= 999f)
            {
                return true;
            }

            return false;
        }

        public float getFireDistance()
        {
            // 3 is the fallback when a rectangle's length is near zero or the type is neither
            // shape. A sector returns its Distance when that is set and its Radius otherwise:
            // radius 5 with offset 2 gives 2.
            float fResult = 3f;

            if (_eType == EAreaType.eRectangle)
            {
                if (!Utils.LocalMathf.Approximately(Length, 0))
                {
                    fResult = Length;
                }
            }
            else if (_eType == EAreaType.eSector)
            {
                fResult = Radius;
                if (!Utils.LocalMathf.Approximately(Distance, 0))
                {
                    fResult = Distance;
                }
            }

            return fResult;
        }
    }
}
