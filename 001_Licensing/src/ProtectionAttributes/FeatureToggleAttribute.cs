/*
 * Defines a COM-visible attribute that can be applied more than once to almost any code element
 * and carries three boolean flags and one string. The flags start true and the string starts
 * empty. Each value is read and written through a pair of methods marked SpecialName that act as
 * getter and setter over one private field.
 */
using System;

namespace ProtectionAttributes
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[AttributeUsage(AttributeTargets.Assembly |
		AttributeTargets.Class |
		AttributeTargets.Struct |
		AttributeTargets.Enum |
		AttributeTargets.Method |
		AttributeTargets.Property |
		AttributeTargets.Field |
		AttributeTargets.Event |
		AttributeTargets.Interface |
		AttributeTargets.Parameter |
		AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
	internal sealed class FeatureToggleAttribute : System.Attribute
	{
		/// <summary>
		/// An attribute written without arguments therefore has all three flags on and an empty
		/// string.
		/// </summary>
		public FeatureToggleAttribute()
		{
			m_TagWorker = true;
			productWorker = true;
			_PrototypeWorker = true;
			m_UtilsWorker = "";
		}

		/// <summary>
		/// SetupContext and FindContext form the getter and setter for m_TagWorker.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool SetupContext()
		{
			return m_TagWorker;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void FindContext(bool value)
		{
			m_TagWorker = value;
		}

		/// <summary>
		/// ReflectContext and ConnectContext form the getter and setter for productWorker.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool ReflectContext()
		{
			return productWorker;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void ConnectContext(bool value)
		{
			productWorker = value;
		}

		/// <summary>
		/// InterruptContext and RemoveContext form the getter and setter for the string field. No
		/// null check is made, so null can be stored.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public string InterruptContext()
		{
			return m_UtilsWorker;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void RemoveContext(string value)
		{
			m_UtilsWorker = value;
		}

		/// <summary>
		/// CallContext and ReadContext form the getter and setter for _PrototypeWorker.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool CallContext()
		{
			return _PrototypeWorker;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void ReadContext(bool value)
		{
			_PrototypeWorker = value;
		}

		private bool m_TagWorker;
		private bool productWorker;
		private bool _PrototypeWorker;
		private string m_UtilsWorker;
	}
}
