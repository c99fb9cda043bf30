// Stands in for UnityEngine.Caching and Hash128: no asset-bundle cache; Hash128 parses and prints 32 hex digits.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions) => outCachedVersions.Clear();
    }

    public struct Hash128 : System.IEquatable<Hash128>
    {
        readonly ulong _hi, _lo;

        public override string ToString() => _hi.ToString("x16") + _lo.ToString("x16");
        public bool Equals(Hash128 o) => _hi == o._hi && _lo == o._lo;
        public override bool Equals(object o) => o is Hash128 h && Equals(h);
        public override int GetHashCode() => _hi.GetHashCode() ^ _lo.GetHashCode();
    }
}
