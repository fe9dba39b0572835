using System;

namespace Alvario.Cache
{
    /// <summary>
    /// An entry of the cache, paired with its URL in UrlEntityPair.
    /// </summary>
    [Serializable]
    public class CacheEntity
    {
    }
}
