/*
 * Holds a float with a range, and the Value setter clamps it into Min..Max. Clamp sets the value
 * by interpolating between Min and Max.
 */
using System;
using UnityEngine;

    //MinMaxの値を表すクラス
    [Serializable]
    class MinMax
    {
        [SerializeField]
        private float m_Value;

        public float Min;
        public float Max;


        public MinMax() { }
        //コンストラクタかまそう
        public MinMax(float min, float max)
        {
            Min = min;
            Max = max;
            // The value starts at Min. With the parameterless constructor, Min and Max are both 0.
            m_Value = min;
        }

        public float Value
        {
            get { return m_Value; }
            // Writing to Min or Max later does not re-clamp the stored value.
            set { m_Value = Mathf.Clamp(value, Min, Max); }
        }

        /// <summary>
        /// Lerpいじるよ
        /// </summary>
        public float Clamp(float t)
        {
            // Mathf.Lerp clamps t to 0..1, so with Min 2 and Max 6, t = 0.5 gives 4 and t = 2
            // gives 6.
            m_Value = Mathf.Lerp(Min, Max, t);
            return m_Value;
        }
    }
