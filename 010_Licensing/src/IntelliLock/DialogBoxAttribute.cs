using System;

namespace IntelliLock
{
	/// <summary>
	/// Marker attribute only: allowed once per class or struct, not inherited.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	internal sealed class DialogBoxAttribute : Attribute
	{
		public DialogBoxAttribute()
		{
		}
	}
}
