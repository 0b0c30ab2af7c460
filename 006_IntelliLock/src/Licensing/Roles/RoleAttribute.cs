/*
 * A marker attribute that can be placed several times on almost any target. It carries three flags
 * and one string, each read and written through its own pair of methods rather than properties.
 * The constructor sets every flag to true and the string to empty, so any setting left alone keeps
 * that default.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Licensing.Roles
{
    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    internal sealed class RoleAttribute : Attribute
    {
        private bool m_ComposerQueue;
        private bool m_ParamQueue;
        private bool processQueue;
        private string _RequestQueue;
        /// <summary>
        /// Getter/setter pairs: CreateRole/PostRole use m_ComposerQueue, IncludeRole/InterruptRole
        /// use m_ParamQueue, InvokeRole/RemoveRole use _RequestQueue, and ViewRole/PrintRole use
        /// processQueue.
        /// </summary>
        public bool CreateRole()
        {
            return m_ComposerQueue;
        }
        public void PostRole(bool value)
        {
            m_ComposerQueue = value;
        }

        public bool IncludeRole()
        {
            return m_ParamQueue;
        }
        public void InterruptRole(bool value)
        {
            m_ParamQueue = value;
        }

        public string InvokeRole()
        {
            return _RequestQueue;
        }
        public void RemoveRole(string value)
        {
            _RequestQueue = value;
        }
        public bool ViewRole()
        {
            return processQueue;
        }
        public void PrintRole(bool value)
        {
            processQueue = value;
        }

        public RoleAttribute()
        {
            m_ComposerQueue = true;
            m_ParamQueue = true;
            processQueue = true;
            _RequestQueue = "";
        }
    }
}
