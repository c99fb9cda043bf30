// Stands in for UnityEngine.Caching and Hash128: no asset-bundle cache; Hash128 parses and prints 32 hex digits.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool ClearCache() => true;
        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash) => true;
        public static bool ClearAllCachedVersions(string assetBundleName) => true;
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash) => true;
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions) => outCachedVersions.Clear();
        public static bool IsVersionCached(string url, Hash128 hash) => false;
        public static bool ready => true;
    }

    public struct Hash128 : System.IEquatable<Hash128>
    {
        readonly ulong _hi, _lo;
        public Hash128(ulong u64_0, ulong u64_1) { _hi = u64_0; _lo = u64_1; }

        public bool isValid => _hi != 0 || _lo != 0;

        public static Hash128 Parse(string hashString)
        {
            var s = (hashString ?? "").Trim().PadRight(32, '0');
            ulong hi = System.Convert.ToUInt64(s.Substring(0, 16), 16);
            ulong lo = System.Convert.ToUInt64(s.Substring(16, 16), 16);
            return new Hash128(hi, lo);
        }

        public override string ToString() => _hi.ToString("x16") + _lo.ToString("x16");
        public bool Equals(Hash128 o) => _hi == o._hi && _lo == o._lo;
        public override bool Equals(object o) => o is Hash128 h && Equals(h);
        public override int GetHashCode() => _hi.GetHashCode() ^ _lo.GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }
}
