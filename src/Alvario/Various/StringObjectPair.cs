using System;

namespace Alvario.Various
{
    /// <summary>
    /// Generic base of a pair that keys an object by a string. Subclasses close the type argument
    /// so the pair can be serialized.
    /// </summary>
    [Serializable]
    public class StringObjectPair<T>
    {
    }
}
