/*
 * Declares an attribute allowed once per class or struct and not inherited; its constructor only
 * calls two XrqtK1aQWex0cK0yTR static methods.
 */
using System;

namespace IntelliLock;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class DialogBoxAttribute : Attribute
{
    public DialogBoxAttribute()
    {
        XrqtK1aQWex0cK0yTR.OrqUwcAdIg();
        XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
    }
}
