/*
 * Marker attribute that can be placed, repeatedly, on an assembly or on almost any type, member or
 * parameter. It carries three boolean switches and one text value, and only stores what it is
 * given.
 */
using System;

namespace FeatureMarkers
{
	/// <summary>
	/// AllowMultiple lets one element carry several markers, for example one per Feature value.
	/// Inherited = false keeps a marker on a base class from applying to derived classes.
	/// </summary>
	[AttributeUsage( AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false )]
	[System.Runtime.InteropServices.ComVisible( true )]
	internal sealed class ExclusionMarkerAttribute : Attribute
	{
		#region Data members

		private bool _MappingAnnotation;
		private bool _InstanceAnnotation;
		private bool _ReponseAnnotation;
		private string poolAnnotation;

		#endregion

		#region Ctor

		/// <summary>
		/// Every switch starts as true and Feature starts as empty text rather than null. A bare
		/// marker therefore has all three switches on.
		/// </summary>
		public ExclusionMarkerAttribute()
		{
			_MappingAnnotation = true;
			_InstanceAnnotation = true;
			_ReponseAnnotation = true;
			poolAnnotation = "";

		}

		#endregion

		#region Properties

		public bool ApplyToMembers { get { return _MappingAnnotation; } set { _MappingAnnotation = value; } }
		public bool Exclude { get { return _InstanceAnnotation; } set { _InstanceAnnotation = value; } }
		public string Feature { get { return poolAnnotation; } set { poolAnnotation = value; } }
		public bool StripAfterObfuscation { get { return _ReponseAnnotation; } set { _ReponseAnnotation = value; } }

		#endregion
	} // endclass


} // end namespace
