/*
 * Holds the terms of one licence and the statuses a check records on it. The terms are execution,
 * day, date, global-time, instance and runtime limits, a hardware lock, server and floating
 * settings, seven option flags plus a value, and key/value information. The byte-array constructor
 * sends the data through DesignLicenseProvider.ValidateLicense, copies the terms from the
 * resulting settings and starts the used counters at zero. Status is the only property that can
 * answer with a value other than its own field: a failed trial-server result takes precedence.
 * CustomData is not kept on the object; each read and write goes to the usage state that
 * DesignLicenseProvider keeps under a shared lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using Licensing;

namespace IntelliLock.Licensing
{
	internal class License
	{
		/// <summary>
		/// Leaves every term at its field initializer: no limits, not evaluation, no hardware lock.
		/// </summary>
		internal License()
		{
		}

		internal License(byte[] licenseData)
		{
			// Stays null unless validation returns a PendingLicense whose worker is a
			// LicenseSettings; the 'as' casts turn any other result into null instead of throwing.
			DesignLicenseProvider.LicenseSettings settings = null;
			DesignLicenseProvider.PendingLicense pending = new DesignLicenseProvider().ValidateLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", licenseData, true, false, false) as DesignLicenseProvider.PendingLicense;
			if (pending != null)
			{
				settings = pending.m_ObjectWorker as DesignLicenseProvider.LicenseSettings;
			}
			// Throws before any field is copied, so invalid data never yields a partly filled
			// License.
			if (settings == null)
			{
				throw new ArgumentException(StringResources.StringTable.GetString(12982), StringResources.StringTable.GetString(13016));
			}
			this.Evaluation = settings.Evaluation;
			this.HasExecutions = settings.HasExecutions;
			this.Executions = settings.Executions;
			// The settings supply only limits, so every used counter (executions, days, global
			// time) begins at zero here.
			this.ExecutionsUsed = 0;
			this.HasExpirationDate = settings.HasExpirationDate;
			this.ExpirationDate = settings.ExpirationDate;
			this.HasExpirationDays = settings.HasExpirationDays;
			this.ExpirationDays = settings.ExpirationDays;
			this.ExpirationDaysUsed = 0;
			this.HasGlobalTime = settings.HasGlobalTime;
			this.GlobalTime = settings.GlobalTime;
			this.GlobalTimeUsed = 0;
			this.HasInstances = settings.HasInstances;
			this.Instances = settings.Instances;
			this.HasRuntime = settings.HasRuntime;
			this.Runtime = settings.Runtime;
			// Keys and values are stored as their ToString text, so the list sorts entries by the
			// text of the key.
			this.LicenseInformation.Clear();
			IDictionaryEnumerator enumerator = settings.LicenseInformation.GetEnumerator();
			while (enumerator.MoveNext())
			{
				this.LicenseInformation.Add(enumerator.Key.ToString(), enumerator.Value.ToString());
			}
			this.ServerCheck = settings.ServerCheck;
			this.LicenseServer = settings.LicenseServer;
			this.FloatingLicense = settings.FloatingLicense;
			this.SecondaryServer = settings.SecondaryServer;
			this.HardwareID = settings.HardwareID;
			this.HasHardwareLock = settings.HasHardwareLock;
			this.Option3 = settings.Option3;
			this.Option4 = settings.Option4;
			this.Option2 = settings.Option2;
			this.Option1 = settings.Option1;
			this.Option5 = settings.Option5;
			this.Option6 = settings.Option6;
			this.OptionValue = settings.OptionValue;
			this.Option7 = settings.Option7;
		}

		/// <summary>
		/// Alias for FloatingLicense; both read and write the same m_Floating field.
		/// </summary>
		public bool IsFloating
		{
			get
			{
				return this.FloatingLicense;
			}
			set
			{
				this.FloatingLicense = value;
			}
		}

		public string SecondaryServer
		{
			get
			{
				return this.m_SecondaryServer;
			}
			set
			{
				this.m_SecondaryServer = value;
			}
		}

		/// <summary>
		/// The trial result takes precedence only when TrialServerRequest is set and trialStatus is
		/// one of four failures. For example, with TrialServerRequest true, trialStatus
		/// TrialServerDenied and m_Status valid, the getter returns TrialServerDenied. Any other
		/// trialStatus falls through to m_Status.
		/// </summary>
		public LicenseStatus Status
		{
			get
			{
				if (this.TrialServerRequest)
				{
					if (this.trialStatus == LicenseStatus.ServerValidationFailed || this.trialStatus == LicenseStatus.TrialServerRequestFailed || this.trialStatus == LicenseStatus.TrialServerExpired || this.trialStatus == LicenseStatus.TrialServerDenied)
					{
						return this.trialStatus;
					}
				}
				return this.m_Status;
			}
			// Writes m_Status only, so setting Status cannot clear a trial-server failure that the
			// getter reports first.
			set
			{
				this.m_Status = value;
			}
		}

		/// <summary>
		/// Kept apart from m_Status; the getter of Status never looks at it.
		/// </summary>
		public LicenseStatus SecondaryStatus
		{
			get
			{
				return this.m_Status2;
			}
			set
			{
				this.m_Status2 = value;
			}
		}

		public LicenseStatus TertiaryStatus
		{
			get
			{
				return this.m_Status3;
			}
			set
			{
				this.m_Status3 = value;
			}
		}

		public LicenseLocation Location
		{
			get
			{
				return this.m_StatusLocation;
			}
			set
			{
				this.m_StatusLocation = value;
			}
		}

		public bool ServerCheck
		{
			get
			{
				return this.m_ServerCheck;
			}
			set
			{
				this.m_ServerCheck = value;
			}
		}

		public bool FloatingLicense
		{
			get
			{
				return this.m_Floating;
			}
			set
			{
				this.m_Floating = value;
			}
		}

		public string LicenseServer
		{
			get
			{
				return this.m_LicenseServer;
			}
			set
			{
				this.m_LicenseServer = value;
			}
		}

		/// <summary>
		/// Until set, this holds the moment the object was constructed (see DateOfExpiration).
		/// </summary>
		public DateTime ExpirationDate
		{
			get
			{
				return this.DateOfExpiration;
			}
			set
			{
				this.DateOfExpiration = value;
			}
		}

		public bool HasExpirationDate
		{
			get
			{
				return this.m_HasExpirationDate;
			}
			set
			{
				this.m_HasExpirationDate = value;
			}
		}

		public bool HasExpirationDays
		{
			get
			{
				return this.m_HasExpirationDays;
			}
			set
			{
				this.m_HasExpirationDays = value;
			}
		}

		public int ExpirationDays
		{
			get
			{
				return this.m_ExpirationDays;
			}
			set
			{
				this.m_ExpirationDays = value;
			}
		}

		/// <summary>
		/// Stored without any check against ExpirationDays; callers keep used within the limit.
		/// </summary>
		public int ExpirationDaysUsed
		{
			get
			{
				return this.m_UsedDays;
			}
			set
			{
				this.m_UsedDays = value;
			}
		}

		public int Executions
		{
			get
			{
				return this.m_MaxExecutions;
			}
			set
			{
				this.m_MaxExecutions = value;
			}
		}

		/// <summary>
		/// Like ExpirationDaysUsed, nothing here compares this with Executions.
		/// </summary>
		public int ExecutionsUsed
		{
			get
			{
				return this.m_RunCount;
			}
			set
			{
				this.m_RunCount = value;
			}
		}

		public bool HasExecutions
		{
			get
			{
				return this.m_HasMaxExecutions;
			}
			set
			{
				this.m_HasMaxExecutions = value;
			}
		}

		public bool HasRuntime
		{
			get
			{
				return this.m_HasRuntime;
			}
			set
			{
				this.m_HasRuntime = value;
			}
		}

		public int Runtime
		{
			get
			{
				return this.m_Runtime;
			}
			set
			{
				this.m_Runtime = value;
			}
		}

		public bool HasGlobalTime
		{
			get
			{
				return this.m_HasGlobalTime;
			}
			set
			{
				this.m_HasGlobalTime = value;
			}
		}

		public int GlobalTime
		{
			get
			{
				return this.m_GlobalTime;
			}
			set
			{
				this.m_GlobalTime = value;
			}
		}

		public int GlobalTimeUsed
		{
			get
			{
				return this.m_GlobalTimeUsed;
			}
			set
			{
				this.m_GlobalTimeUsed = value;
			}
		}

		public int Instances
		{
			get
			{
				return this.m_Instances;
			}
			set
			{
				this.m_Instances = value;
			}
		}

		public bool HasInstances
		{
			get
			{
				return this.m_HasMaxInstances;
			}
			set
			{
				this.m_HasMaxInstances = value;
			}
		}

		public bool Evaluation
		{
			get
			{
				return this.m_HasEvaluation;
			}
			set
			{
				this.m_HasEvaluation = value;
			}
		}

		/// <summary>
		/// Each read rebuilds the usage state from storage rather than caching it.
		/// </summary>
		public string CustomData
		{
			get
			{
				try
				{
					lock (DesignLicenseProvider.m_EventBroadcaster)
					{
						// A non-empty CustomKeyName replaces DefaultKeyName; an empty or null one
						// falls back to the default.
						string keyName = DesignLicenseProvider.DefaultKeyName;
						if (!string.IsNullOrEmpty(DesignLicenseProvider.CustomKeyName))
						{
							keyName = DesignLicenseProvider.CustomKeyName;
						}
						string licenseKey = string.Empty;
						DesignLicenseProvider.BuildLicenseKey(keyName, out licenseKey);
						string secureLicenseKey = string.Empty;
						DesignLicenseProvider.BuildSecureLicenseKey(keyName, out secureLicenseKey);
						DesignLicenseProvider.UsageState state = null;
						// The three readers share one state through ref in this order; if none of
						// them produces a state, an empty UsageState is used below.
						DesignLicenseProvider.ReadUsageState(ref state, null, licenseKey, secureLicenseKey);
						DesignLicenseProvider.ReadTypeUsageState(ref state, this.GetType(), null);
						DesignLicenseProvider.ReadAlternateUsageState(ref state, null, licenseKey, secureLicenseKey);
						if (state == null)
						{
							state = new DesignLicenseProvider.UsageState();
						}
						// The replacement is the inverse of the one in the setter, so text written
						// through the setter reads back unchanged.
						return state.CustomData.Replace(StringResources.StringTable.GetString(11624), StringResources.StringTable.GetString(6556));
					}
				}
				catch
				{
				}
				// Reached only when something above throws; any failure reads as an empty string.
				return "";
			}
			set
			{
				try
				{
					// Takes the same shared lock as the getter, so a read cannot see a state that
					// a write has only partly saved.
					lock (DesignLicenseProvider.m_EventBroadcaster)
					{
						string keyName = DesignLicenseProvider.DefaultKeyName;
						if (!string.IsNullOrEmpty(DesignLicenseProvider.CustomKeyName))
						{
							keyName = DesignLicenseProvider.CustomKeyName;
						}
						string licenseKey = string.Empty;
						DesignLicenseProvider.BuildLicenseKey(keyName, out licenseKey);
						string secureLicenseKey = string.Empty;
						DesignLicenseProvider.BuildSecureLicenseKey(keyName, out secureLicenseKey);
						DesignLicenseProvider.UsageState state = null;
						DesignLicenseProvider.ReadUsageState(ref state, null, licenseKey, secureLicenseKey);
						DesignLicenseProvider.ReadTypeUsageState(ref state, this.GetType(), null);
						DesignLicenseProvider.ReadAlternateUsageState(ref state, null, licenseKey, secureLicenseKey);
						if (state == null)
						{
							state = new DesignLicenseProvider.UsageState();
						}
						// A null value throws here; the catch below swallows it, and nothing is
						// saved.
						state.CustomData = value.Replace(StringResources.StringTable.GetString(6556), StringResources.StringTable.GetString(11624));
						// The state is saved under both key names so that later reads built from
						// either key find the same data.
						DesignLicenseProvider.SaveUsageState(ref state, this.GetType(), licenseKey);
						DesignLicenseProvider.SaveUsageState(ref state, this.GetType(), secureLicenseKey);
						// Each of the three timer workers may not exist yet, so each copy is
						// refreshed only when its worker and inner object are present.
						if (DesignLicenseProvider.RunCountTimer.candidateWorker != null && DesignLicenseProvider.RunCountTimer.candidateWorker._EventWorker != null)
						{
							DesignLicenseProvider.RunCountTimer.candidateWorker._EventWorker.CustomData = state.CustomData;
						}
						if (DesignLicenseProvider.ExpiryMessageTimer.globalWorker != null && DesignLicenseProvider.ExpiryMessageTimer.globalWorker.m_ProducerWorker != null)
						{
							DesignLicenseProvider.ExpiryMessageTimer.globalWorker.m_ProducerWorker.CustomData = state.CustomData;
						}
						if (DesignLicenseProvider.DayCountTimer.bridgeWorker != null && DesignLicenseProvider.DayCountTimer.bridgeWorker.m_InitializerWorker != null)
						{
							DesignLicenseProvider.DayCountTimer.bridgeWorker.m_InitializerWorker.CustomData = state.CustomData;
						}
					}
				}
				catch
				{
				}
			}
		}

		public bool HasHardwareLock
		{
			get
			{
				return this.m_HasHardwareLock;
			}
			set
			{
				this.m_HasHardwareLock = value;
			}
		}

		public string HardwareID
		{
			get
			{
				return this.m_HardwareID;
			}
			set
			{
				this.m_HardwareID = value;
			}
		}

		/// <summary>
		/// The getter returns the live list, so changes made through it are seen by every reader of
		/// this License.
		/// </summary>
		public SortedList LicenseInformation
		{
			get
			{
				return this.m_Pairs;
			}
			set
			{
				this.m_Pairs = value;
			}
		}

		public bool Option1
		{
			get
			{
				return this.m_Option1;
			}
			set
			{
				this.m_Option1 = value;
			}
		}

		public bool Option2
		{
			get
			{
				return this.m_Option2;
			}
			set
			{
				this.m_Option2 = value;
			}
		}

		public bool Option3
		{
			get
			{
				return this.m_Option3;
			}
			set
			{
				this.m_Option3 = value;
			}
		}

		public bool Option4
		{
			get
			{
				return this.m_Option4;
			}
			set
			{
				this.m_Option4 = value;
			}
		}

		public bool Option5
		{
			get
			{
				return this.m_Option5;
			}
			set
			{
				this.m_Option5 = value;
			}
		}

		public bool Option6
		{
			get
			{
				return this.m_Option6;
			}
			set
			{
				this.m_Option6 = value;
			}
		}

		public bool Option7
		{
			get
			{
				return this.m_Option7;
			}
			set
			{
				this.m_Option7 = value;
			}
		}

		public int OptionValue
		{
			get
			{
				return this.m_OptionValue;
			}
			set
			{
				this.m_OptionValue = value;
			}
		}

		/// <summary>
		/// Set when the object is created, not when a licence is loaded.
		/// </summary>
		private DateTime DateOfExpiration = DateTime.Now;

		private bool m_HasExpirationDate;

		private bool m_HasExpirationDays;

		private int m_ExpirationDays = 0;

		private int m_UsedDays = 0;

		private int m_MaxExecutions = 0;

		private int m_OptionValue;

		private int m_RunCount = 0;

		private bool m_HasMaxExecutions = false;

		private bool m_HasRuntime;

		private int m_Runtime = 0;

		private bool m_HasGlobalTime;

		private int m_GlobalTime = 0;

		private int m_GlobalTimeUsed;

		private int m_Instances = 0;

		private bool m_HasMaxInstances = false;

		private bool m_HasEvaluation = false;

		private bool m_HasHardwareLock;

		/// <summary>
		/// The default comes from DesignLicenseProvider.EncodedStrings; the byte-array constructor
		/// overwrites it.
		/// </summary>
		private string m_HardwareID = DesignLicenseProvider.EncodedStrings.DefaultHardwareID;

		private SortedList m_Pairs = new SortedList();

		private LicenseStatus m_Status;

		private LicenseStatus m_Status2;

		private LicenseStatus m_Status3;

		private LicenseLocation m_StatusLocation;

		private bool m_ServerCheck;

		/// <summary>
		/// LicenseServer and SecondaryServer start from the same string-table entry.
		/// </summary>
		private string m_LicenseServer = StringResources.StringTable.GetString(12964);

		private bool m_Floating = false;

		private string m_SecondaryServer = StringResources.StringTable.GetString(12964);

		private bool m_Option1;

		private bool m_Option2;

		private bool m_Option3;

		private bool m_Option4;

		private bool m_Option5;

		private bool m_Option6;

		private bool m_Option7;

		/// <summary>
		/// Must be true for trialStatus to override the getter of Status.
		/// </summary>
		internal bool TrialServerRequest = false;

		internal LicenseStatus trialStatus;

		// The runtime's setters and getters: the status, the statuses of the external-assembly
		// and the HDD licence, the location and the used days and runs.
		internal void CompareContext(LicenseStatus status) => this.Status = status;

		internal void PopContext(LicenseStatus status) => this.SecondaryStatus = status;

		internal void VisitContext(LicenseStatus status) => this.TertiaryStatus = status;

		/// <summary>
		/// Goes through the Status getter, so a failed trial-server result is returned in place of
		/// m_Status.
		/// </summary>
		internal LicenseStatus PublishContext() => this.Status;

		internal LicenseLocation ComputeContext() => this.Location;

		/// <summary>
		/// Stores the count as given, with no range check.
		/// </summary>
		internal void OrderContext(int daysUsed) => this.ExpirationDaysUsed = daysUsed;

		internal void ForgotContext(int executionsUsed) => this.ExecutionsUsed = executionsUsed;
	}
}
