/*
 * Declares an empty marker attribute for classes and structs that derived types do not inherit.
 */
namespace IntelliLock
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct, Inherited = false)]
    internal sealed class DialogBoxAttribute : global::System.Attribute
    {
    }
}
