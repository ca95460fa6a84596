// Stand-in for Unity's Mathf: the float helpers the game and the stand-in's rotation maths use.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
        public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
        public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
        public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }
        public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
        public static int Clamp(int _v, int _min, int _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
        public static float Clamp01(float _v) { return Clamp(_v, 0f, 1f); }
        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }

        public static float SmoothStep(float _from, float _to, float _t)
        {
            _t = Clamp01(_t);
            _t = -2f * _t * _t * _t + 3f * _t * _t;
            return _to * _t + _from * (1f - _t);
        }

        public static bool Approximately(float _a, float _b)
        {
            return Math.Abs(_b - _a) < Max(1e-6f * Max(Math.Abs(_a), Math.Abs(_b)), float.Epsilon * 8f);
        }

        public static float Abs(float _v) { return Math.Abs(_v); }
        public static int Abs(int _v) { return Math.Abs(_v); }
        public static float Sign(float _v) { return _v >= 0f ? 1f : -1f; }
        public static float Ceil(float _v) { return MathF.Ceiling(_v); }
        public static float Floor(float _v) { return MathF.Floor(_v); }
        public static int CeilToInt(float _v) { return (int)MathF.Ceiling(_v); }
        public static int FloorToInt(float _v) { return (int)MathF.Floor(_v); }
        public static float Sqrt(float _v) { return MathF.Sqrt(_v); }
        public static float Sin(float _v) { return MathF.Sin(_v); }
        public static float Cos(float _v) { return MathF.Cos(_v); }
        public static float Tan(float _v) { return MathF.Tan(_v); }
        public static float Atan2(float _y, float _x) { return MathF.Atan2(_y, _x); }
        /// <summary>
        /// In this stub, angles exactly 180 degrees apart give -180, while Unity's DeltaAngle gives
        /// 180: the results here lie in [-180, 180) instead of (-180, 180].
        /// </summary>
        public static float DeltaAngle(float _current, float _target) { return ((_target - _current) % 360f + 540f) % 360f - 180f; }
    }
}
