using System;

namespace IntelliLock
{
	/// <summary>
	/// Only one per class or struct, and derived types do not inherit it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	internal sealed class DialogBoxAttribute : Attribute
	{
		public DialogBoxAttribute()
		{
			RuntimeGuard.Initialize();
		}
	}
}
