/*
 * Marks a class or struct, at most once and not inherited by subclasses; its constructor only
 * makes one static call.
 */
using System;

namespace IntelliLock
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false, AllowMultiple = false)]
	internal sealed class DialogBoxAttribute : Attribute
	{
		public DialogBoxAttribute()
		{
			sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
		}
	}
}
