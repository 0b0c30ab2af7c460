using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Collections;
using System.Linq;

using Microsoft.Win32;
using System.Collections.Generic;
using System.Xml.Serialization;
using Licensing.Validation;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// Plain holder of license settings and status. Only the constructor that takes bytes and
    /// Custom_Value talk to the license provider.
    /// </summary>
    internal class License
    {
        #region Private Members

        /// <summary>
        /// Creation time serves only as a placeholder until a license sets the date.
        /// </summary>
        private DateTime m_ExpirationDate = System.DateTime.Now;
        private bool m_ExpirationDate_Enabled = false;
        private bool m_ExpirationDays_Enabled = false;
        private int m_ExpirationDays = 0;
        private int m_ExpirationDays_Current = 0;
        private int m_Executions = 0;
        private int m_Executions_Current = 0;
        private bool m_Executions_Enabled = false;
        private bool m_Runtime_Enabled = false;
        private int m_Runtime = 0;
        private bool m_GlobalTime_Enabled = false;
        private int m_GlobalTime = 0;
        private int m_GlobalTime_Current = 0;
        private int m_Instances = 0;
        private bool m_Instances_Enabled = false;
        private bool m_Custom_Enabled = false;
        private bool m_HardwareLock_Enabled = false;
        private string m_HardwareID = WmiLicenseProvider.Defaults.HardwareID;
        private SortedList m_LicenseInformation = new SortedList();
        private bool m_HardwareLock_Mainboard = false;
        private bool m_HardwareLock_HDD = false;
        private bool m_HardwareLock_CPU = false;
        private bool m_HardwareLock_MAC = false;
        private bool m_HardwareLock_OS = false;
        private bool m_HardwareLock_BIOS = false;
        private LicenseStatus m_LicenseStatus;
        private LicenseStatus licenseStatus_ExternalAssembly;
        private LicenseStatus licenseStatus_HDD;
        private LicenseLocation m_LicenseLocation;
        private bool m_RequireLicenseServerValidation = false;
        private bool m_FloatingLicense = false;
        /// <summary>
        /// The loopback address stays in place unless a license supplies a server.
        /// </summary>
        private string m_LicenseServer = "127.0.0.1";
        private bool m_TrialRestricted = false;
        private string m_FloatingLicenseServiceURL = "";
        private int m_HardwareToleranceLevel = 0;

        internal bool bypassed = false;
        internal LicenseStatus checksum_licenseStatus;

        #endregion

        #region Constructor

        internal License()
        {
        }

        /// <summary>
        /// Fills the record from raw license bytes. Throws ArgumentException when the provider
        /// returns no result or its options are not LicenseOptions.
        /// </summary>
        internal License(byte[] l)
        {
            WmiLicenseProvider.LicenseOptions s = null;
            WmiLicenseProvider.LicenseResult u = new WmiLicenseProvider().TryToGetLicenseFromBytes(System.ComponentModel.LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", l, true, false, false) as WmiLicenseProvider.LicenseResult;

            if (u != null)
                s = u.Options as WmiLicenseProvider.LicenseOptions;

            if (s != null)
            {
                this.Custom_Enabled         = s.CustomEnabled;
                this.Executions_Enabled     = s.ExecutionsEnabled;
                this.Executions             = s.Executions;
                // The limits come from the license, but the usage counters for executions, days
                // and global time always start at zero here.
                this.Executions_Current     = 0;
                this.ExpirationDate_Enabled = s.ExpirationDateEnabled;
                this.ExpirationDate         = s.ExpirationDate;
                this.ExpirationDays_Enabled = s.ExpirationDaysEnabled;
                this.ExpirationDays         = s.ExpirationDays;
                this.ExpirationDays_Current = 0;
                this.GlobalTime_Enabled     = s.GlobalTimeEnabled;
                this.GlobalTime             = s.GlobalTime;
                this.GlobalTime_Current     = 0;
                this.Instances_Enabled      = s.InstancesEnabled;
                this.Instances              = s.Instances;
                this.m_Runtime_Enabled      = s.RuntimeEnabled;
                this.m_Runtime              = s.Runtime;

                // Cleared first so the list holds only entries from these bytes. SortedList.Add
                // throws on a duplicate key.
                this.LicenseInformation.Clear();

                IDictionaryEnumerator e = s.LicenseInformation.GetEnumerator();
                // Keys and values are stored as strings, whatever type the provider held.
                while (e.MoveNext())
                    this.LicenseInformation.Add(e.Key.ToString(), e.Value.ToString());

                this.RequireLicenseServerValidation = s.RequireLicenseServerValidation;
                this.m_LicenseServer                = s.LicenseServer;
                this.FloatingLicense                = s.FloatingLicense;
                this.FloatingLicenseServiceURL      = s.FloatingLicenseServiceURL;
                this.HardwareID                     = s.HardwareID;
                this.HardwareLock_Enabled           = s.HardwareLockEnabled;
                this.HardwareLock_CPU               = s.HardwareLockCPU;
                this.HardwareLock_MAC               = s.HardwareLockMAC;
                this.HardwareLock_HDD               = s.HardwareLockHDD;
                this.HardwareLock_Mainboard         = s.HardwareLockMainboard;
                this.HardwareLock_OS                = s.HardwareLockOS;
                this.HardwareLock_BIOS              = s.HardwareLockBIOS;
                this.HardwareToleranceLevel         = s.HardwareToleranceLevel;
                this.TrialRestricted                = s.TrialRestricted;
            }
            else
                throw new ArgumentException("Could not obtain license from bytes provided!", nameof(l));
        }

        #endregion

        #region License Settings (public)

        // License Validation Control Settings

        public bool FloatingLicense_Enabled { get { return this.FloatingLicense; } set { this.FloatingLicense = value; } }
        public string FloatingLicenseServiceURL { get { return this.m_FloatingLicenseServiceURL; } set { this.m_FloatingLicenseServiceURL = value; } }

        /// <summary>
        /// When bypassed is set and the checksum status is TAMPERED, EXPORT_BLOCKED,
        /// CUSTOMER_BLOCKED or NOT_ACTIVATED, that status is reported instead of the stored one.
        /// The setter writes only the stored status, so reading back a value just set can return
        /// something else.
        /// </summary>
        public LicenseStatus LicenseStatus { get { if (bypassed && (checksum_licenseStatus == LicenseStatus.TAMPERED || checksum_licenseStatus == LicenseStatus.EXPORT_BLOCKED || checksum_licenseStatus == LicenseStatus.CUSTOMER_BLOCKED || checksum_licenseStatus == LicenseStatus.NOT_ACTIVATED)) return this.checksum_licenseStatus; else return this.m_LicenseStatus; } set { this.m_LicenseStatus = value; } }
        public LicenseStatus LicenseStatus_ExternalAssembly { get { return this.licenseStatus_ExternalAssembly; } set { this.licenseStatus_ExternalAssembly = value; } }
        public LicenseStatus LicenseStatus_HDD { get { return this.licenseStatus_HDD; } set { this.licenseStatus_HDD = value; } }
        public LicenseLocation LicenseLocation { get { return this.m_LicenseLocation; } set { this.m_LicenseLocation = value; } }
        public bool RequireLicenseServerValidation { get { return this.m_RequireLicenseServerValidation; } set { this.m_RequireLicenseServerValidation = value; } }
        public bool FloatingLicense { get { return this.m_FloatingLicense; } set { this.m_FloatingLicense = value; } }
        public string LicenseServer { get { return this.m_LicenseServer; } set { this.m_LicenseServer = value; } }

        // Expiration Control Settings

        public DateTime ExpirationDate { get { return this.m_ExpirationDate; } set { this.m_ExpirationDate = value; } }
        public bool ExpirationDate_Enabled { get { return this.m_ExpirationDate_Enabled; } set { this.m_ExpirationDate_Enabled = value; } }

        public bool ExpirationDays_Enabled { get { return this.m_ExpirationDays_Enabled; } set { this.m_ExpirationDays_Enabled = value; } }
        public int ExpirationDays { get { return this.m_ExpirationDays; } set { this.m_ExpirationDays = value; } }
        public int ExpirationDays_Current { get { return this.m_ExpirationDays_Current; } set { this.m_ExpirationDays_Current = value; } }

        public int Executions { get { return this.m_Executions; } set { this.m_Executions = value; } }
        public int Executions_Current { get { return this.m_Executions_Current; } set { this.m_Executions_Current = value; } }
        public bool Executions_Enabled { get { return this.m_Executions_Enabled; } set { this.m_Executions_Enabled = value; } }

        public bool Runtime_Enabled { get { return this.m_Runtime_Enabled; } set { this.m_Runtime_Enabled = value; } }
        public int Runtime { get { return this.m_Runtime; } set { this.m_Runtime = value; } }

        public bool GlobalTime_Enabled { get { return this.m_GlobalTime_Enabled; } set { this.m_GlobalTime_Enabled = value; } }
        public int GlobalTime { get { return this.m_GlobalTime; } set { this.m_GlobalTime = value; } }
        public int GlobalTime_Current { get { return this.m_GlobalTime_Current; } set { this.m_GlobalTime_Current = value; } }

        public int Instances { get { return this.m_Instances; } set { this.m_Instances = value; } }
        public bool Instances_Enabled { get { return this.m_Instances_Enabled; } set { this.m_Instances_Enabled = value; } }

        public bool Custom_Enabled { get { return this.m_Custom_Enabled; } set { this.m_Custom_Enabled = value; } }
        public string Custom_Value { 

            get 
            {
                // Any exception is swallowed, so callers cannot tell a failed read from an empty
                // custom value.
                try
                {
                    // The provider lock is held from verification through the read, so this cannot
                    // interleave with another read or write of the stored license.
                    lock (WmiLicenseProvider.LicenseLock)
                    {
                        WmiLicenseProvider.VerifyConsistency(true);

                        // Each verification step receives the settings by ref and may fill or
                        // replace them. If none yields any settings, a fresh default object is
                        // used.
                        WmiLicenseProvider.LicenseSettings license = null;
                        WmiLicenseProvider.VerifyIntegrity1(ref license, null, true);
                        WmiLicenseProvider.VerifyIntegrity2(ref license, this.GetType(), null);
                        WmiLicenseProvider.VerifyIntegrity3(ref license, null, true);

                        if (license == null)
                            license = new WmiLicenseProvider.LicenseSettings();

                        // Reverses the setter's encoding by mapping each "I" back to ";".
                        return license.CustomValue.Replace("I", ";");
                    }                    
                }
                catch { }

                return "";
            }
            
            set
            {
                // Any failure is swallowed, so a write can be lost with no error reported to the
                // caller.
                try
                {
                    lock (WmiLicenseProvider.LicenseLock)
                    {
                        WmiLicenseProvider.VerifyConsistency(true);

                        // The same verification sequence as the getter, so a write starts from the
                        // same settings a read would see.
                        WmiLicenseProvider.LicenseSettings license = null;
                        WmiLicenseProvider.VerifyIntegrity1(ref license, null, true);
                        WmiLicenseProvider.VerifyIntegrity2(ref license, this.GetType(), null);
                        WmiLicenseProvider.VerifyIntegrity3(ref license, null, true);


                        // With no stored settings, the custom value is saved into a new default
                        // settings object.
                        if (license == null)
                            license = new WmiLicenseProvider.LicenseSettings();

                        // Semicolons are stored as "I", and the getter turns every "I" back into
                        // ";". A value containing a literal "I" therefore changes on the round
                        // trip: "a;b" is stored as "aIb" and reads back as "a;b", but "Item" reads
                        // back as ";tem".
                        license.CustomValue = value.Replace(";", "I");

                        // Hands the changed settings back to the provider while the lock is still
                        // held.
                        WmiLicenseProvider.DecideAndLoad(ref license, this.GetType(), true, null);
                    }
                }
                catch { }
            }
        }

        public bool HardwareLock_Enabled { get { return this.m_HardwareLock_Enabled; } set { this.m_HardwareLock_Enabled = value; } }
        public string HardwareID { get { return this.m_HardwareID; } set { this.m_HardwareID = value; } }

        /// <summary>
        /// The setter replaces the list instance, and the byte constructor clears whichever list is
        /// current.
        /// </summary>
        public SortedList LicenseInformation { get { return this.m_LicenseInformation; } set { this.m_LicenseInformation = value; } }

        public bool HardwareLock_Mainboard { get { return this.m_HardwareLock_Mainboard; } set { this.m_HardwareLock_Mainboard = value; } }
        public bool HardwareLock_HDD { get { return this.m_HardwareLock_HDD; } set { this.m_HardwareLock_HDD = value; } }
        public bool HardwareLock_CPU { get { return this.m_HardwareLock_CPU; } set { this.m_HardwareLock_CPU = value; } }
        public bool HardwareLock_MAC { get { return this.m_HardwareLock_MAC; } set { this.m_HardwareLock_MAC = value; } }
        public bool HardwareLock_OS { get { return this.m_HardwareLock_OS; } set { this.m_HardwareLock_OS = value; } }
        public bool HardwareLock_BIOS { get { return this.m_HardwareLock_BIOS; } set { this.m_HardwareLock_BIOS = value; } }
        public bool TrialRestricted { get { return this.m_TrialRestricted; } set { this.m_TrialRestricted = value; } }
        public int HardwareToleranceLevel { get { return this.m_HardwareToleranceLevel; } set { this.m_HardwareToleranceLevel = value; } }

        #endregion
    }

    internal static class CurrentLicense
    {
        /// <summary>
        /// Each access goes to EvaluationMonitor again, so callers always see its current license
        /// and nothing is cached here.
        /// </summary>
        public static License License { get { return EvaluationMonitor.CurrentLicense; } }
        /// <summary>
        /// Goes through the License.LicenseStatus getter, so the bypassed override applies here
        /// too.
        /// </summary>
        public static LicenseStatus LicenseStatus { get { return EvaluationMonitor.CurrentLicense.LicenseStatus; } }
    }
}
