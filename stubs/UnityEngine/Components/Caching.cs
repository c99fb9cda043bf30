// Stands in for UnityEngine.Caching and Hash128: there is no asset-bundle cache, so GetCachedVersions hands out no
// versions and Hash128 is an empty type.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions) => outCachedVersions.Clear();
    }

    public struct Hash128 { }
}
