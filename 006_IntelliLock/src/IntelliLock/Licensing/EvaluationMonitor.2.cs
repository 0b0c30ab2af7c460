using LicenseProtection;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// Static front end for the license runtime. Every entry point takes the lock on
    /// BroadcastLicenseProvider.m_SetterValue, so checks, loads and event raises are serialized
    /// across threads.
    /// </summary>
    internal class EvaluationMonitor
    {
        private static License m_Current = new License();
        internal static bool m_TokenVal = false;
        internal static bool adapterVal = false;
        internal static System.Threading.Timer m_WatcherVal = null;
        internal static System.Threading.Timer annotationVal = null;
        internal static System.Threading.Timer m_DefinitionVal = null;
        internal static bool containerVal = false;
        internal delegate void LicenseCheckFinishedEventHandler();
        internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished;
        internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID;
        internal delegate void LicenseExpiredEventHandler();
        internal static event LicenseExpiredEventHandler LicenseExpired;
        public delegate void FlaotingLicenseServerTimeoutEventHandler();
        public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout;

        public delegate void FloatingLicenseServerTimeoutEventHandler();
        public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout;

        public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);
        public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout;

        public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);
        public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout;

        /// <summary>
        /// Raises both spellings of the connection timeout event, so subscribers to either receive
        /// it. Unlike the parameterless overload, it does not take the lock and does not retry when
        /// nobody is subscribed.
        /// </summary>
        internal static void ServerTimeout(string connectionID)
        {
            if (FlaotingLicenseServerConnectionTimeout != null)
            {
                FlaotingLicenseServerConnectionTimeout(connectionID);
            }

            if (FloatingLicenseServerConnectionTimeout != null)
            {
                FloatingLicenseServerConnectionTimeout(connectionID);
            }
        }

        /// <summary>
        /// If nobody has subscribed yet, the timeout is not lost. A 2-second polling timer keeps
        /// retrying until a handler appears, then raises the event once.
        /// </summary>
        internal static void ServerTimeout()
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if ((FlaotingLicenseServerTimeout != null) || (FloatingLicenseServerTimeout != null))
                {
                    if (m_DefinitionVal != null)
                    {
                        // Change(-1, -1) stops the timer before the reference is cleared. Without
                        // it, a callback already queued could fire again.
                        m_DefinitionVal.Change(-1, -1);
                        m_DefinitionVal = null;
                    }

                    if (FlaotingLicenseServerTimeout != null)
                    {
                        FlaotingLicenseServerTimeout();
                    }

                    if (FloatingLicenseServerTimeout != null)
                    {
                        FloatingLicenseServerTimeout();
                    }
                    return;
                }

                if (m_DefinitionVal == null)
                {
                    // This is created only once. Repeated timeouts while no handler exists reuse
                    // the same pending timer.
                    m_DefinitionVal = new System.Threading.Timer(new TimerCallback(CheckTimeoutStatus), null, 2000, 2000);
                }
            }
        }


        /// <summary>
        /// Timer callback. The null check on m_DefinitionVal under the lock makes sure only one
        /// callback raises the event, even if ticks overlap.
        /// </summary>
        internal static void CheckTimeoutStatus(object state)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if ((FlaotingLicenseServerTimeout != null) || (FloatingLicenseServerTimeout != null))
                {
                    if (m_DefinitionVal != null)
                    {
                        m_DefinitionVal.Change(-1, -1);
                        m_DefinitionVal = null;

                        if (FlaotingLicenseServerTimeout != null)
                        {
                            FlaotingLicenseServerTimeout();
                        }

                        if (FloatingLicenseServerTimeout != null)
                        {
                            FloatingLicenseServerTimeout();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs only on the first call, guarded by containerVal. That first call raises
        /// LicenseCheckFinishedHID and invokes every public method tagged with the marker attribute
        /// on marked types. Later calls skip that part and only raise LicenseCheckFinished. The
        /// containerVal guard is not inside the lock.
        /// </summary>
        internal static void CheckFinished()
        {
            if (containerVal == false)
            {
                containerVal = true;
                if (LicenseCheckFinishedHID != null)
                {
                    LicenseCheckFinishedHID();
                }

                string sAtr = StringLookup.StringLookup.GetString(11860);
                string sAtrP = StringLookup.StringLookup.GetString(11940);

                try
                {
                    // Reflection errors, such as a marked method that needs arguments or is not
                    // static, are swallowed by the empty catch. One failing invoke ends the scan
                    // for all types after it.
                    Type[] typelist = typeof(BroadcastLicenseProvider).Assembly.GetTypes();
                    for (int sCount = 0; sCount < typelist.Length; sCount++)
                    {
                        object[] AttrCustom = typelist[sCount].GetCustomAttributes(false);
                        bool Mode = false;
                        for (int attrIndex = 0; attrIndex < AttrCustom.Length; attrIndex++)
                        {
                            if (AttrCustom[attrIndex].GetType().FullName == sAtr)
                            {
                                // Both the attribute's type name and its Feature string must match
                                // the looked-up values. Matching the type name alone is not
                                // enough.
                                if (((ObfuscationAttribute)AttrCustom[attrIndex]).Feature == sAtrP)
                                {
                                    Mode = true;
                                    break;
                                }
                            }
                        }

                        if (Mode == true)
                        {

                            MethodInfo[] mItems = typelist[sCount].GetMethods();
                            foreach (MethodInfo mItem in mItems)
                            {

                                AttrCustom = mItem.GetCustomAttributes(false);
                                for (int attrIndex = 0; attrIndex < AttrCustom.Length; attrIndex++)
                                {
                                    if (AttrCustom[attrIndex].GetType().FullName == sAtr)
                                    {
                                        if (((ObfuscationAttribute)AttrCustom[attrIndex]).Feature == sAtrP)
                                        {
                                            // Invoked with no target and no arguments, so only
                                            // static parameterless methods can succeed.
                                            mItem.Invoke(null, new object[] { });
                                        }
                                    }
                                }

                            }
                        }

                    }
                }
                catch { }

            }

            // Same deferred-delivery scheme as ServerTimeout. With no subscriber, a 2-second timer
            // retries until one appears.
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if (LicenseCheckFinished != null)
                {
                    if (m_WatcherVal != null)
                    {
                        m_WatcherVal.Change(-1, -1);
                        m_WatcherVal = null;
                    }
                    LicenseCheckFinished();
                    return;
                }
               
                if (m_WatcherVal == null)
                {
                    m_WatcherVal = new System.Threading.Timer(new TimerCallback(CheckAsyncStatus), null, 2000, 2000);
                }
                
            }
        }

        /// <summary>
        /// Timer callback for LicenseCheckFinished. The event fires at most once per pending timer,
        /// because the timer is cleared before the raise.
        /// </summary>
        internal static void CheckAsyncStatus(object state)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if (LicenseCheckFinished != null)
                {
                    if (m_WatcherVal != null)
                    {
                        m_WatcherVal.Change(-1, -1);
                        m_WatcherVal = null;
                        LicenseCheckFinished();
                    }

                }
            }
        }

        /// <summary>
        /// Deferred like the other events. If LicenseExpired has no handler yet, a 2-second timer
        /// keeps polling until one is attached.
        /// </summary>
        internal static void LicenseExpiredCall()
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if (LicenseExpired != null)
                {
                    if (annotationVal != null)
                    {
                        annotationVal.Change(-1, -1);
                        annotationVal = null;
                    }
                    LicenseExpired();
                    return;
                }
                
                if (annotationVal == null)
                {
                    annotationVal = new System.Threading.Timer(new TimerCallback(LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
                }
                
            }
        }

        internal static void LicenseExpiredCheckAsyncStatus(object state)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if (LicenseExpired != null)
                {
                    if (annotationVal != null)
                    {
                        annotationVal.Change(-1, -1);
                        annotationVal = null;
                        LicenseExpired();
                    }

                }
            }
        }

        /// <summary>
        /// Builds the license only while both m_TokenVal and adapterVal are false. Otherwise it
        /// returns the cached m_Current without any check.
        /// </summary>
        public static License CheckValue()
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                if (m_TokenVal == false)
                {
                    if (adapterVal == false)
                    {
                        BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                        // The evaluation check runs against typeof(EvaluationMonitor) with no key,
                        // file or data supplied.
                        provider.CreateLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
                        CheckFinished();
                        return(m_Current);
                    }
                }
            }

            return(m_Current);
        }

        /// <summary>
        /// Overload that reads the key from the file at Path. The same path is also stored as the
        /// resource path.
        /// </summary>
        public static void StoreLicenseAsResource(string Path)
        {
            StoreLicenseAsResource(BroadcastLicenseProvider.LoadKey(Path), Path);
        }
        public static void StoreLicenseAsResource(byte[] key)
        {
            StoreLicenseAsResource(key, null);
        }

        /// <summary>
        /// Saves the key to three places in turn. Failures in the first two are silent, so the call
        /// never reports whether anything was written.
        /// </summary>
        public static void StoreLicenseAsResource(byte[] key, string resourcePathString)
        {
            try
            {
                LicenseContext storeContext = LicenseManager.CurrentContext;
                if (storeContext != null)
                {
                    // Registers the key with the license context as Base64, under the
                    // ILLicenseModule type.
                    storeContext.SetSavedLicenseKey(typeof(ILLicenseModule), System.Convert.ToBase64String(key));
                }
            }
            catch { }

            // The file name is derived by hashing a fixed looked-up string, so every call targets
            // the same file.
            string sPath = BroadcastLicenseProvider.ComputeHexHash(StringLookup.StringLookup.GetString(2038));

            try
            {
                BroadcastLicenseProvider.WriteAllBytes(BroadcastLicenseProvider.BuildLicensePath(sPath), key);

              
                if (resourcePathString != null)
                {
                    // The alternate file holds two lines: the resource path, then the transformed
                    // key in Base64. It is written only when a path was given.
                    System.IO.File.WriteAllLines(BroadcastLicenseProvider.BuildAlternatePath(sPath), new string[] { resourcePathString, System.Convert.ToBase64String(StringLookup.StringLookup.TransformBytes(key)) });
                }
            }
            catch (Exception)
            {
                // The temp path is used only if the primary write or the alternate write threw. A
                // failure here is also swallowed.
                try
                {
                    BroadcastLicenseProvider.WriteAllBytes(BroadcastLicenseProvider.BuildTempPath(sPath), key);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the provider's internal array directly. It is not copied here.
        /// </summary>
        public static byte[] GetCurrentLicenseAsByteArray()
        {
            return BroadcastLicenseProvider.refValue;
        }

        /// <summary>
        /// An existing file is loaded by its bytes. Otherwise the string goes to the provider as a
        /// file name for it to resolve.
        /// </summary>
        public static void LoadLicense(string sLicenseFile)
        {           

            if (File.Exists(sLicenseFile) == true)
            {
                LoadLicense(File.ReadAllBytes(sLicenseFile));
                return;
            }
            
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                provider.CreateLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", sLicenseFile, null, false, false, false);
                CheckFinished();
            }
        }

        public static void LoadLicense(byte[] license)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                provider.CreateLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", license, false, false, false);
                CheckFinished();
            }
        }
    }
}
