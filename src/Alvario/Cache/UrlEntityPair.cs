/*
 * Serializable StringObjectPair specialised to CacheEntity values; it adds no members of its own.
 */
using System;
using Alvario.Various;

namespace Alvario.Cache
{
    [Serializable]
    public class UrlEntityPair : StringObjectPair<CacheEntity>
    {
    }
}
