/*
 * Holds the terms of one license: expiry date and day count, limits on executions, runtime, global
 * time and instances, hardware-binding flags and value, server and floating settings, and custom
 * key/value pairs, plus status values that other code sets. The byte-array constructor fills these
 * terms from the ClientInfo that EvaluationLicenseProvider.LoadLicense yields for the bytes, and
 * throws when there is none. The parameterless constructor leaves only defaults. Almost every
 * property just wraps its field. UserData instead reads and writes stored license data through
 * EvaluationLicenseProvider under its SyncRoot lock, using LoadStoredData to find that data and
 * its two storage keys.
 */
using System;
using System.Collections;
using System.ComponentModel;
using EvaluationLicenseProvider = global::Licensing.EvaluationLicenseProvider;

namespace IntelliLock.Licensing
{
	internal class License
	{
#region Variables
		private DateTime m_ExpirationDate;
		private bool m_ExpirationDateEnabled;
		private bool m_ExpirationDaysEnabled;
		private int m_ExpirationDays;
		/// <summary>
		/// The Current* counters record usage against the matching limits; the byte-array
		/// constructor sets each of them to 0.
		/// </summary>
		private int m_CurrentExpirationDays;
		private int m_Executions;
		private int m_HardwareValue;
		private int m_CurrentExecutions;
		private bool m_ExecutionsEnabled;
		private bool m_RuntimeEnabled;
		private int m_Runtime;
		private bool m_GlobalTimeEnabled;
		private int m_GlobalTime;
		private int m_CurrentGlobalTime;
		private int m_Instances;
		private bool m_InstancesEnabled;
		private bool m_LicenseOption;
		private bool m_HardwareFlag1;

		private string m_HardwareID;

		private SortedList m_CustomValues;

		private LicenseStatus m_Status;
		private LicenseStatus m_StatusEx;
		private LicenseStatus m_StatusInt;

		private LicenseLocation m_Location;

		private bool m_ServerFlag;
		private string m_LicenseServer;
		private bool m_FloatingLicense;
		private string m_Relation;

		private bool m_HardwareFlag5;
		private bool m_HardwareFlag4;
		private bool m_HardwareFlag2;
		private bool m_HardwareFlag3;
		private bool m_HardwareFlag6;
		private bool m_HardwareFlag7;
		private bool m_HardwareFlag8;

		/// <summary>
		/// Internal so other code can set it; together with m_StatusDEx it can override what the
		/// LicenseStatus getter reports.
		/// </summary>
		internal bool m_ProtectionEnabled;

		internal LicenseStatus m_StatusDEx;
#endregion

		internal License()
		{
			// Both constructors start from the same defaults: expiry at the current local time,
			// the provider's default hardware ID, an empty custom list, and one shared resource
			// string for server and relation.
			m_ExpirationDate = DateTime.Now;
			m_HardwareID = EvaluationLicenseProvider.LicensePaths.DefaultHardwareID;

			m_CustomValues = new SortedList();
			m_LicenseServer = ResourceStrings.CipherProvider.GetString(70256);
			m_Relation = ResourceStrings.CipherProvider.GetString(70256);
		}

		internal License(byte[] LicenseBytes)
		{
			m_ExpirationDate = DateTime.Now;
			m_HardwareID = EvaluationLicenseProvider.LicensePaths.DefaultHardwareID;

			m_CustomValues = new SortedList();
			m_LicenseServer = ResourceStrings.CipherProvider.GetString(70256);
			m_Relation = ResourceStrings.CipherProvider.GetString(70256);

			EvaluationLicenseProvider.ClientInfo clientInfo = null;

			// The bytes are passed straight to LoadLicense with typeof(License_DeActivator) and
			// fixed flags; the result is only used if it is a ProviderLicense.
			object loadedLicense = new EvaluationLicenseProvider().LoadLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, string.Empty, string.Empty, LicenseBytes, true, false, false);
			EvaluationLicenseProvider.ProviderLicense providerLicense = loadedLicense as EvaluationLicenseProvider.ProviderLicense;

			// The as-casts yield null instead of throwing, so a result of another type and Details
			// that are not ClientInfo both end in the ArgumentException below.
			if (providerLicense != null) {
				clientInfo = providerLicense.Details as EvaluationLicenseProvider.ClientInfo;
			}

			if (clientInfo != null)
			{
				this.LicenseOption = clientInfo.LicenseOption;
				this.ExecutionsEnabled = clientInfo.ExecutionsEnabled;
				this.Executions = clientInfo.Executions;
				// The usage counters are set to 0 rather than copied, so a license built from
				// bytes starts with no executions, days or global time used.
				this.CurrentExecutions = 0;
				this.ExpirationDateEnabled = clientInfo.ExpirationDateEnabled;
				this.ExpirationDate = clientInfo.ExpirationDate;
				this.ExpirationDaysEnabled = clientInfo.ExpirationDaysEnabled;
				this.ExpirationDays = clientInfo.ExpirationDays;
				this.CurrentExpirationDays = 0;
				this.GlobalTimeEnabled = clientInfo.GlobalTimeEnabled;
				this.GlobalTime = clientInfo.GlobalTime;
				this.CurrentGlobalTime = 0;
				this.InstancesEnabled = clientInfo.InstancesEnabled;
				this.Instances = clientInfo.Instances;
				this.RuntimeEnabled = clientInfo.RuntimeEnabled;
				this.Runtime = clientInfo.Runtime;
				// Entries are copied as strings through ToString; a null value throws, and
				// SortedList.Add throws if two keys give the same string.
				this.CustomValues.Clear();

				IDictionaryEnumerator oDictionaryEnumerator = clientInfo.CustomValues.GetEnumerator();

				while (oDictionaryEnumerator.MoveNext())
				{
					this.CustomValues.Add(oDictionaryEnumerator.Key.ToString(), oDictionaryEnumerator.Value.ToString());
				}

				this.ServerFlag = clientInfo.ServerFlag;
				this.LicenseServer = clientInfo.LicenseServer;
				this.FloatingLicense = clientInfo.FloatingLicense;
				this.Relation = clientInfo.Relation;
				this.HardwareID = clientInfo.HardwareID;
				this.HardwareFlag1 = clientInfo.HardwareFlag1;
				this.HardwareFlag2 = clientInfo.HardwareFlag2;
				this.HardwareFlag3 = clientInfo.HardwareFlag3;
				this.HardwareFlag4 = clientInfo.HardwareFlag4;
				this.HardwareFlag5 = clientInfo.HardwareFlag5;
				this.HardwareFlag6 = clientInfo.HardwareFlag6;
				this.HardwareFlag7 = clientInfo.HardwareFlag7;
				this.HardwareValue = clientInfo.HardwareValue;
				this.HardwareFlag8 = clientInfo.HardwareFlag8;
			}
			else
			{
				// Raised when no ClientInfo could be taken from the bytes; the message and
				// parameter name both come from resource strings.
				throw new ArgumentException(ResourceStrings.CipherProvider.GetString(70274), ResourceStrings.CipherProvider.GetString(70308));
			}
		}

#region Properties
		/// <summary>
		/// Alias of FloatingLicense; both read and write m_FloatingLicense.
		/// </summary>
		public bool IsFloatingLicense
		{
			get
			{
				return FloatingLicense;
			}
			set
			{
				FloatingLicense = value;
			}
		}

		public string Relation
		{
			get
			{
				return m_Relation;
			}
			set
			{
				m_Relation = value;
			}
		}

		/// <summary>
		/// When m_ProtectionEnabled is set and m_StatusDEx is FeatureLocked, VersionLapse,
		/// SubProductLapse or MaxInstancesReached, that value wins. For example, with protection on
		/// and m_StatusDEx = VersionLapse, the getter returns VersionLapse whatever m_Status holds.
		/// The setter writes only m_Status, so a value just set can read back differently.
		/// </summary>
		public LicenseStatus LicenseStatus
		{
			get
			{
				if (m_ProtectionEnabled)
				{
					if (m_StatusDEx == LicenseStatus.FeatureLocked || m_StatusDEx == LicenseStatus.VersionLapse || m_StatusDEx == LicenseStatus.SubProductLapse || m_StatusDEx == LicenseStatus.MaxInstancesReached)
					{
						return m_StatusDEx;
					}
				}

				return m_Status;
			}
			set
			{
				m_Status = value;
			}
		}

		/// <summary>
		/// StatusEx and StatusInternal are plain storage; the LicenseStatus getter reads neither of
		/// them.
		/// </summary>
		public LicenseStatus StatusEx
		{
			get
			{
				return m_StatusEx;
			}
			set
			{
				m_StatusEx = value;
			}
		}

		public LicenseStatus StatusInternal
		{
			get
			{
				return m_StatusInt;
			}
			set
			{
				m_StatusInt = value;
			}
		}

		public LicenseLocation Location
		{
			get
			{
				return m_Location;
			}
			set
			{
				m_Location = value;
			}
		}

		public bool ServerFlag
		{
			get
			{
				return m_ServerFlag;
			}
			set
			{
				m_ServerFlag = value;
			}
		}

		public bool FloatingLicense
		{
			get
			{
				return m_FloatingLicense;
			}
			set
			{
				m_FloatingLicense = value;
			}
		}

		public string LicenseServer
		{
			get
			{
				return m_LicenseServer;
			}
			set
			{
				m_LicenseServer = value;
			}
		}

		public DateTime ExpirationDate
		{
			get
			{
				return m_ExpirationDate;
			}
			set
			{
				m_ExpirationDate = value;
			}
		}

		public bool ExpirationDateEnabled
		{
			get
			{
				return m_ExpirationDateEnabled;
			}
			set
			{
				m_ExpirationDateEnabled = value;
			}
		}

		public bool ExpirationDaysEnabled
		{
			get
			{
				return m_ExpirationDaysEnabled;
			}
			set
			{
				m_ExpirationDaysEnabled = value;
			}
		}

		/// <summary>
		/// None of the integer limits or counters is range-checked here; negative values are stored
		/// as given.
		/// </summary>
		public int ExpirationDays
		{
			get
			{
				return m_ExpirationDays;
			}
			set
			{
				m_ExpirationDays = value;
			}
		}

		public int CurrentExpirationDays
		{
			get
			{
				return m_CurrentExpirationDays;
			}
			set
			{
				m_CurrentExpirationDays = value;
			}
		}

		public int Executions
		{
			get
			{
				return m_Executions;
			}
			set
			{
				m_Executions = value;
			}
		}

		public int CurrentExecutions
		{
			get
			{
				return m_CurrentExecutions;
			}
			set
			{
				m_CurrentExecutions = value;
			}
		}

		public bool ExecutionsEnabled
		{
			get
			{
				return m_ExecutionsEnabled;
			}
			set
			{
				m_ExecutionsEnabled = value;
			}
		}

		public bool RuntimeEnabled
		{
			get
			{
				return m_RuntimeEnabled;
			}
			set
			{
				m_RuntimeEnabled = value;
			}
		}

		public int Runtime
		{
			get
			{
				return m_Runtime;
			}
			set
			{
				m_Runtime = value;
			}
		}

		public bool GlobalTimeEnabled
		{
			get
			{
				return m_GlobalTimeEnabled;
			}
			set
			{
				m_GlobalTimeEnabled = value;
			}
		}

		public int GlobalTime
		{
			get
			{
				return m_GlobalTime;
			}
			set
			{
				m_GlobalTime = value;
			}
		}

		public int CurrentGlobalTime
		{
			get
			{
				return m_CurrentGlobalTime;
			}
			set
			{
				m_CurrentGlobalTime = value;
			}
		}

		public int Instances
		{
			get
			{
				return m_Instances;
			}
			set
			{
				m_Instances = value;
			}
		}

		public bool InstancesEnabled
		{
			get
			{
				return m_InstancesEnabled;
			}
			set
			{
				m_InstancesEnabled = value;
			}
		}

		public bool LicenseOption
		{
			get
			{
				return m_LicenseOption;
			}
			set
			{
				m_LicenseOption = value;
			}
		}

		/// <summary>
		/// The getter loads the stored data under the provider lock and swaps one resource string
		/// for another. Any exception inside, such as Replace on a null UserData, is swallowed and
		/// yields an empty string.
		/// </summary>
		public string UserData
		{
			get
			{
				try
				{
					lock (EvaluationLicenseProvider.SyncRoot)
					{
						string hashedKey;
						string saltedKey;
						EvaluationLicenseProvider.LicenseData licenseData = LoadStoredData(out hashedKey, out saltedKey);

						return licenseData.UserData.Replace(ResourceStrings.CipherProvider.GetString(68910), ResourceStrings.CipherProvider.GetString(63842));
					}
				}
				catch
				{
				}

				return "";
			}
			// The setter applies the inverse swap, so a value written here reads back unchanged
			// through the getter. A null value throws inside the try, so nothing is saved and no
			// error reaches the caller.
			set
			{
				try
				{
					lock (EvaluationLicenseProvider.SyncRoot)
					{
						string hashedKey;
						string saltedKey;
						EvaluationLicenseProvider.LicenseData licenseData = LoadStoredData(out hashedKey, out saltedKey);

						licenseData.UserData = value.Replace(ResourceStrings.CipherProvider.GetString(63842), ResourceStrings.CipherProvider.GetString(68910));
						// The same data is saved under both keys from LoadStoredData. If the
						// second save fails, the first one stays written and the exception is
						// swallowed.
						EvaluationLicenseProvider.SaveLicense(ref licenseData, GetType(), hashedKey);
						EvaluationLicenseProvider.SaveLicense(ref licenseData, GetType(), saltedKey);

						// Each checker instance that has loaded data gets the new UserData, so it
						// sees the value without reloading; any checker or data that is null is
						// skipped.
						if (EvaluationLicenseProvider.CountChecker.Instance != null && EvaluationLicenseProvider.CountChecker.Instance.Data != null)
						{
							EvaluationLicenseProvider.CountChecker.Instance.Data.UserData = licenseData.UserData;
						}

						if (EvaluationLicenseProvider.TrialChecker.Instance != null && EvaluationLicenseProvider.TrialChecker.Instance.Data != null)
						{
							EvaluationLicenseProvider.TrialChecker.Instance.Data.UserData = licenseData.UserData;
						}

						if (EvaluationLicenseProvider.UsageChecker.Instance != null && EvaluationLicenseProvider.UsageChecker.Instance.Data != null)
						{
							EvaluationLicenseProvider.UsageChecker.Instance.Data.UserData = licenseData.UserData;
						}
					}
				}
				catch
				{
				}
			}
		}

		public bool HardwareFlag1
		{
			get
			{
				return m_HardwareFlag1;
			}
			set
			{
				m_HardwareFlag1 = value;
			}
		}

		public string HardwareID
		{
			get
			{
				return m_HardwareID;
			}
			set
			{
				m_HardwareID = value;
			}
		}

		/// <summary>
		/// The setter replaces the list outright; the byte-array constructor fills whatever list is
		/// current and would throw if it had been set to null.
		/// </summary>
		public SortedList CustomValues
		{
			get
			{
				return m_CustomValues;
			}
			set
			{
				m_CustomValues = value;
			}
		}

		public bool HardwareFlag5
		{
			get
			{
				return m_HardwareFlag5;
			}
			set
			{
				m_HardwareFlag5 = value;
			}
		}

		public bool HardwareFlag4
		{
			get
			{
				return m_HardwareFlag4;
			}
			set
			{
				m_HardwareFlag4 = value;
			}
		}

		public bool HardwareFlag2
		{
			get
			{
				return m_HardwareFlag2;
			}
			set
			{
				m_HardwareFlag2 = value;
			}
		}

		public bool HardwareFlag3
		{
			get
			{
				return m_HardwareFlag3;
			}
			set
			{
				m_HardwareFlag3 = value;
			}
		}

		public bool HardwareFlag6
		{
			get
			{
				return m_HardwareFlag6;
			}
			set
			{
				m_HardwareFlag6 = value;
			}
		}

		public bool HardwareFlag7
		{
			get
			{
				return m_HardwareFlag7;
			}
			set
			{
				m_HardwareFlag7 = value;
			}
		}

		public bool HardwareFlag8
		{
			get
			{
				return m_HardwareFlag8;
			}
			set
			{
				m_HardwareFlag8 = value;
			}
		}

		public int HardwareValue
		{
			get
			{
				return m_HardwareValue;
			}
			set
			{
				m_HardwareValue = value;
			}
		}
#endregion

#region Private methods

		/// <summary>
		/// Chooses CustomIdentifier over DefaultIdentifier when it is non-empty, derives the hashed
		/// and salted keys from it, and runs three loaders in turn on one LicenseData passed by
		/// ref. Each loader therefore sees what the earlier ones produced. The result is never
		/// null, and the keys are returned so the UserData setter saves to the same places it read
		/// from.
		/// </summary>
		private EvaluationLicenseProvider.LicenseData LoadStoredData(out string hashedKey, out string saltedKey)
		{
			string identifier = EvaluationLicenseProvider.DefaultIdentifier;
			if (!string.IsNullOrEmpty(EvaluationLicenseProvider.CustomIdentifier))
			{
				identifier = EvaluationLicenseProvider.CustomIdentifier;
			}

			// An out argument must be assigned; these empty values are overwritten by the Compute
			// calls, which also take them as out.
			hashedKey = string.Empty;
			EvaluationLicenseProvider.ComputeHashedKey(identifier, out hashedKey);
			saltedKey = string.Empty;
			EvaluationLicenseProvider.ComputeSaltedKey(identifier, out saltedKey);

			EvaluationLicenseProvider.LicenseData licenseData = null;
			EvaluationLicenseProvider.LoadLicenseFiles(ref licenseData, null, hashedKey, saltedKey);
			EvaluationLicenseProvider.LoadFromAssemblyAndDrives(ref licenseData, GetType(), null);
			EvaluationLicenseProvider.LoadFromCommonData(ref licenseData, null, hashedKey, saltedKey);

			// When no loader produced data, a new LicenseData is returned, so callers may
			// dereference the result without a null check.
			if (licenseData == null)
			{
				licenseData = new EvaluationLicenseProvider.LicenseData();
			}

			return licenseData;
		}
#endregion
	}
}
