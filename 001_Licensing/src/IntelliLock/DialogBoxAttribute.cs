/*
 * Declares an empty marker attribute that can appear once on a class or struct and is not
 * inherited.
 */
using System;

namespace IntelliLock
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	internal sealed class DialogBoxAttribute : System.Attribute
	{
	}
}
