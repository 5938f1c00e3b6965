/*
 * Plain data structs for a cloth simulation: a spring joining two particle indices with its rest
 * length, cached inverse length and stiffness, and a spherical collider.
 */
using UnityEngine;

namespace SpriteViewer
{
    public struct ClothSpring
    {
        public ClothSpring( int PID1 , int PID2 , float Len , float Stiffness )
        {
            this.P1 = PID1;
            this.P2 = PID2;

            this._NaturalLength = Len;
            // A Len of 0 yields an infinite inverse, because float division does not throw.
            this._InverseLength = 1.0f / Len;

            this._Stiffness = Stiffness;

        }
        public int P1;
        public int P2;

        public float _NaturalLength;
        public float _InverseLength;
        public float _Stiffness;

    }


    public struct ClothCollider
    {
        public ClothCollider( Vector3 position , float radius )
        {
            Position = position;
            Radius = radius;
        }

        public Vector3 Position;
        public float Radius;
    }

}
