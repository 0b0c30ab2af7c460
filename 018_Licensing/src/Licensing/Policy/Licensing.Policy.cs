/*
 * Defines an attribute that can be placed, more than once, on nearly any code element. It carries
 * three flags and one string, and each is read and written through its own pair of methods rather
 * than through properties.
 */
namespace Licensing.Policy
{
    /// <summary>
    /// AllowMultiple lets several instances sit on one element; Inherited = false keeps them off
    /// derived types.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Parameter | global::System.AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    internal sealed class ThreadPolicyAttribute : global::System.Attribute
    {
        /// <summary>
        /// Read by SetThread and written by SortThread; true by default.
        /// </summary>
        private bool callbackAuthentication;

        /// <summary>
        /// Read by CallThread and written by EnableThread; true by default.
        /// </summary>
        private bool queueAuthentication;

        /// <summary>
        /// Read by NewThread and written by PrepareThread; true by default.
        /// </summary>
        private bool m_ClassAuthentication;

        /// <summary>
        /// Read by UpdateThread and written by ViewThread; starts as an empty string, not null.
        /// </summary>
        private string _IteratorAuthentication;

        [global::System.Runtime.CompilerServices.SpecialName]
        public bool SetThread()
        {
            return this.callbackAuthentication;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void SortThread(bool value)
        {
            this.callbackAuthentication = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public bool CallThread()
        {
            return this.queueAuthentication;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void EnableThread(bool value)
        {
            this.queueAuthentication = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public string UpdateThread()
        {
            return this._IteratorAuthentication;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void ViewThread(string value)
        {
            this._IteratorAuthentication = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public bool NewThread()
        {
            return this.m_ClassAuthentication;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void PrepareThread(bool value)
        {
            this.m_ClassAuthentication = value;
        }

        /// <summary>
        /// Every flag starts true, so an attribute applied without further calls has all three
        /// switched on.
        /// </summary>
        public ThreadPolicyAttribute()
        {
            this.callbackAuthentication = true;
            this.queueAuthentication = true;
            this.m_ClassAuthentication = true;
            this._IteratorAuthentication = "";
        }
    }
}
