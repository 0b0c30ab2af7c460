/*
 * Declares a sealed, internal attribute that may appear several times on an assembly or almost any
 * member kind and is not inherited by derived types. Its three flags and one text value are read
 * and written through paired Get/Set methods rather than properties, so an attribute usage cannot
 * set them by name and always starts from the constructor's defaults.
 */
using System;

namespace Metadata {
    [AttributeUsage(AttributeTargets.Assembly
    | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum
    | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field
    | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter
    | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    [System.Runtime.InteropServices.ComVisible(true)]
    internal sealed class OptionsAttribute : System.Attribute {
        private bool _exclude;
        private bool _applyToMembers;
        private bool _stripAfterObfuscation;
        private string _feature;

        public bool GetExclude() { return _exclude; }
        public void SetExclude(bool value) { _exclude = value; }

        public bool GetApplyToMembers() { return _applyToMembers; }
        public void SetApplyToMembers(bool value) { _applyToMembers = value; }

        public string GetFeature() { return _feature; }
        public void SetFeature(string value) { _feature = value; }

        public bool GetStripAfterObfuscation() { return _stripAfterObfuscation; }
        public void SetStripAfterObfuscation(bool value) { _stripAfterObfuscation = value; }

        /// <summary>
        /// Every flag starts true and the feature text starts non-null, so a bare usage means all
        /// three flags are on.
        /// </summary>
        public OptionsAttribute() {
        	_exclude = true;
        	_applyToMembers = true;
        	_stripAfterObfuscation = true;
        	_feature = "";
        }
    }
}
