/*
 * Marker attribute with no members, applied at most once per class or struct.
 */
using System;

namespace IntelliLock
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class DialogBoxAttribute : Attribute
    {
    }
}
