/*
 * Holds the terms of one license: execution, expiry-date, expiry-day, global-time, instance and
 * runtime limits, hardware-lock flags, license-server and floating-license settings, and a list of
 * string key/value details. CurrentLicense gives static access to the license and status kept by
 * EvaluationMonitor. The byte-array constructor passes raw license bytes to
 * AssemblyLicenseProvider.ParseLicenseInformation and copies every parsed option into the
 * properties. It resets the _Current counters to zero, and throws ArgumentException when parsing
 * yields no options. LicenseStatus can be overridden through m_MapRepository and
 * m_ExceptionRepository, while Custom_Value reads and writes the stored license record instead of
 * a field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ComponentModel;
using LicenseStorage;

namespace IntelliLock.Licensing
{
	/// <summary>
	/// Static shortcut that reads EvaluationMonitor.CurrentLicense on every access and keeps no
	/// copy, so callers always see whatever license the monitor holds at that moment.
	/// </summary>
	static internal class CurrentLicense
	{
		static public License License
		{
			get { return EvaluationMonitor.CurrentLicense; }
		}

		static public LicenseStatus LicenseStatus
		{
			get
			{
				return EvaluationMonitor.CurrentLicense.LicenseStatus;
			}
		}
	}
	class License
	{
		/// <summary>
		/// Alias for FloatingLicense: both properties read and write the same _FloatingLicense
		/// field.
		/// </summary>
		public bool FloatingLicense_Enabled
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

		public string FloatingLicenseServiceURL
		{
			get
			{
				return this._FloatingLicenseServiceURL;
			}
			set
			{
				this._FloatingLicenseServiceURL = value;
			}
		}
		private string _FloatingLicenseServiceURL = "";

		/// <summary>
		/// Defaults only: the hardware id comes from the current request settings, and the license
		/// server and floating service URL both start from the same string-table entry.
		/// </summary>
		internal License()
		{
			this._HardwareID = AssemblyLicenseProvider.RequestSettings.HardwareId;
			this.LicenseInformation = new System.Collections.SortedList();
			this.m_LicenseServer = StringTable.StringTable.GetString(10514);
			this._FloatingLicenseServiceURL = StringTable.StringTable.GetString(10514);

		}
		/// <summary>
		/// Builds a license from raw license bytes; the defaults set in the first four lines are
		/// overwritten further down by the parsed values, including HardwareID.
		/// </summary>
		internal License(byte[] l)
		{
			this._HardwareID = AssemblyLicenseProvider.RequestSettings.HardwareId;
			this.LicenseInformation = new System.Collections.SortedList();
			this.m_LicenseServer = StringTable.StringTable.GetString(10514);
			this._FloatingLicenseServiceURL = StringTable.StringTable.GetString(10514);
			
			
			AssemblyLicenseProvider.LicenseOptions L = null;
			AssemblyLicenseProvider.ValidationResponse R = null;
			// The result is cast with as, so a null return or a response of another type leaves R
			// null, and that case ends in the exception below.
			R = new AssemblyLicenseProvider().ParseLicenseInformation( System.ComponentModel.LicenseManager.CurrentContext , typeof(License_DeActivator) , null, true, true, false , false , "" , "" , l, true, false, false) as AssemblyLicenseProvider.ValidationResponse;

			if (R != null)
			{
				L = R.Payload as AssemblyLicenseProvider.LicenseOptions;
			}

			// L is null when parsing returned nothing or when the response payload is not a
			// LicenseOptions.
			if (L == null)
			{
				throw new System.ArgumentException(StringTable.StringTable.GetString(10532) ,StringTable.StringTable.GetString(10566));
			}

			this.Custom_Enabled = L.Custom_Enabled;
			this.Executions_Enabled = L.Executions_Enabled;
			// Executions receives the count left rather than a total, and Executions_Current
			// restarts at 0, because the parsed options carry limits but no usage counters.
			this.Executions = L.ExecutionsLeft;
			this.Executions_Current  = 0;

			this.ExpirationDate_Enabled = L.ExpirationDate_Enabled;
			this.ExpirationDate = L.ExpirationDate;
			this.ExpirationDays_Enabled = L.ExpirationDays_Enabled;
			this.ExpirationDays = L.ExpirationDays;
			this.ExpirationDays_Current = 0;

			this.GlobalTime_Enabled = L.GlobalTime_Enabled;
			this.GlobalTime = L.GlobalTime;
			this.GlobalTime_Current = 0;

			this.Instances_Enabled = L.Instances_Enabled;
			this.Instances = L.Instances;

			this.Runtime_Enabled = L.Runtime_Enabled;
			this.Runtime = L.Runtime;

			// The list was created at the top of this constructor, so the copy below starts from
			// an empty list.
			this.LicenseInformation.Clear();


			// Each key and value is stored through ToString, so the list holds strings sorted by
			// key; SortedList.Add throws ArgumentException if two keys give the same string.
			System.Collections.IDictionaryEnumerator myEnumerator = L.dicLicenseInformation.GetEnumerator();
			while ( myEnumerator.MoveNext() )
				LicenseInformation.Add( myEnumerator.Key.ToString() , myEnumerator.Value.ToString() );


			this.RequireLicenseServerValidation = L.RequireLicenseServerValidation;
			this.LicenseServer = L.LicenseServer;

			this.FloatingLicense = L.FloatingLicense;
			this.FloatingLicenseServiceURL = L.FloatingLicenseServiceURL;

			// Replaces the machine hardware id taken from the request settings with the id
			// recorded in the license.
			this.HardwareID = L.HardwareID;
			
			this.HardwareLock_Enabled = L.HardwareLock_Enabled;
			this.HardwareLock_CPU = L.HardwareLock_CPU;
			this.HardwareLock_MAC = L.HardwareLock_MAC;
			this.HardwareLock_HDD = L.HardwareLock_HDD;
			this.HardwareLock_Mainboard = L.HardwareLock_Mainboard;
			this.HardwareLock_OS = L.HardwareLock_OS;
			this.HardwareLock_BIOS = L.HardwareLock_BIOS;
			this.HardwareToleranceLevel = L.HardwareToleranceLevel;
			this.TrialRestricted = L.TrialRestricted;
		}



		/// <summary>
		/// When m_MapRepository is true, the getter reports m_ExceptionRepository instead of the
		/// stored status, but only for the four trial and expiry values. Example: with the flag set
		/// and m_ExceptionRepository equal to Expired_Days, the getter returns Expired_Days
		/// whatever _LicenseStatus holds, while any other override value falls back to
		/// _LicenseStatus. The setter writes only _LicenseStatus and leaves the override as it is.
		/// </summary>
		internal bool m_MapRepository = false;
		internal LicenseStatus m_ExceptionRepository = default(LicenseStatus);
		public LicenseStatus LicenseStatus
		{
			get
			{
				if (this.m_MapRepository)
				{
					if (this.m_ExceptionRepository == LicenseStatus.Trial || this.m_ExceptionRepository == LicenseStatus.Trial_Expired || this.m_ExceptionRepository == LicenseStatus.Expired_Days || this.m_ExceptionRepository == LicenseStatus.Expired_Executions)
					{
						return this.m_ExceptionRepository;
					}
				}
				return this._LicenseStatus;
			}
			set
			{
				this._LicenseStatus = value;
			}
		}
		private LicenseStatus _LicenseStatus = default(LicenseStatus);

		public LicenseStatus LicenseStatus_ExternalAssembly
		{
			get
			{
				return this._LicenseStatus_ExternalAssembly;
			}
			set
			{
				this._LicenseStatus_ExternalAssembly = value;
			}
		}
		private LicenseStatus _LicenseStatus_ExternalAssembly = default(LicenseStatus);

		public LicenseStatus LicenseStatus_HDD
		{
			get
			{
				return this._LicenseStatus_HDD;
			}
			set
			{
				this._LicenseStatus_HDD = value;
			}
		}
		private LicenseStatus _LicenseStatus_HDD = default(LicenseStatus);

		public LicenseLocation LicenseLocation
		{
			get
			{
				return this._LicenseLocation;
			}
			set
			{
				this._LicenseLocation = value;
			}
		}
		private LicenseLocation _LicenseLocation = default(LicenseLocation);

		public bool RequireLicenseServerValidation
		{
			get
			{
				return this._RequireLicenseServerValidation;
			}
			set
			{
				this._RequireLicenseServerValidation = value;
			}
		}
		private bool _RequireLicenseServerValidation = false;

		public bool FloatingLicense
		{
			get
			{
				return this._FloatingLicense;
			}
			set
			{
				this._FloatingLicense = value;
			}
		}
		private bool _FloatingLicense = false;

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
		private string m_LicenseServer = "";

		public System.DateTime ExpirationDate
		{
			get
			{
				return this._ExpirationDate;
			}
			set
			{
				this._ExpirationDate = value;
			}
		}
		/// <summary>
		/// Defaults to the local time at which the object is created; it only matters once
		/// ExpirationDate_Enabled is set.
		/// </summary>
		private System.DateTime _ExpirationDate = DateTime.Now;

		public bool ExpirationDate_Enabled
		{
			get
			{
				return this._ExpirationDate_Enabled;
			}
			set
			{
				this._ExpirationDate_Enabled = value;
			}
		}
		private bool _ExpirationDate_Enabled = false;

		public bool ExpirationDays_Enabled
		{
			get
			{
				return this.m_ExpirationDays_Enabled;
			}
			set
			{
				this.m_ExpirationDays_Enabled = value;
			}
		}
		private bool m_ExpirationDays_Enabled = false;

		public int ExpirationDays
		{
			get
			{
				return this._ExpirationDays;
			}
			set
			{
				this._ExpirationDays = value;
			}
		}
		private int _ExpirationDays = 0;


		/// <summary>
		/// Set to 0 by the byte-array constructor; this class never advances it.
		/// </summary>
		public int ExpirationDays_Current
		{
			get
			{
				return this._ExpirationDays_Current;
			}
			set
			{
				this._ExpirationDays_Current = value;
			}
		}
		private int _ExpirationDays_Current = 0;



		/// <summary>
		/// Taken from the parsed ExecutionsLeft, so it holds remaining runs, with
		/// Executions_Current tracked separately.
		/// </summary>
		public int Executions
		{
			get
			{
				return this.m_Executions;
			}
			set
			{
				this.m_Executions = value;
			}
		}
		private int m_Executions = 0;

		public int Executions_Current
		{
			get
			{
				return this._Executions_Current;
			}
			set
			{
				this._Executions_Current = value;
			}
		}
		private int _Executions_Current = 0;

		public bool Executions_Enabled
		{
			get
			{
				return this._Executions_Enabled;
			}
			set
			{
				this._Executions_Enabled = value;
			}
		}
		private bool _Executions_Enabled = false;

		public bool Runtime_Enabled
		{
			get
			{
				return this.m_Runtime_Enabled;
			}
			set
			{
				this.m_Runtime_Enabled = value;
			}
		}
		private bool m_Runtime_Enabled = false;

		public int Runtime
		{
			get
			{
				return this._Runtime;
			}
			set
			{
				this._Runtime = value;
			}
		}
		private int _Runtime = 0;


		public bool GlobalTime_Enabled
		{
			get
			{
				return this.m_GlobalTime_Enabled;
			}
			set
			{
				this.m_GlobalTime_Enabled = value;
			}
		}
		private bool m_GlobalTime_Enabled = false;

		public int GlobalTime
		{
			get
			{
				return this._GlobalTime;
			}
			set
			{
				this._GlobalTime = value;
			}
		}
		private int _GlobalTime = 0;


		public int GlobalTime_Current
		{
			get
			{
				return this._GlobalTime_Current;
			}
			set
			{
				this._GlobalTime_Current = value;
			}
		}
		private int _GlobalTime_Current = 0;


		public int Instances
		{
			get
			{
				return this._Instances;
			}
			set
			{
				this._Instances = value;
			}
		}
		private int _Instances = 0;

		public bool Instances_Enabled
		{
			get
			{
				return this._Instances_Enabled;
			}
			set
			{
				this._Instances_Enabled = value;
			}
		}
		private bool _Instances_Enabled = false;

		public bool Custom_Enabled
		{
			get
			{
				return this._Custom_Enabled;
			}
			set
			{
				this._Custom_Enabled = value;
			}
		}
		private bool _Custom_Enabled = false;


		/// <summary>
		/// Backed by the stored license record, not by a field. Each get or set takes
		/// AssemblyLicenseProvider.SyncRoot, calls Initialize(true), and fills one record through
		/// three loaders in a fixed order: stored license, assembly and drives, then defaults.
		/// Every loader receives the same ref record.
		/// </summary>
		public string Custom_Value
		{
			get
			{
				try
				{
					lock (AssemblyLicenseProvider.SyncRoot)
					{
						AssemblyLicenseProvider.Initialize(true);

						AssemblyLicenseProvider.LicenseRecord record = null; AssemblyLicenseProvider.LoadStoredLicense(ref record, null, true);
						AssemblyLicenseProvider.LoadLicenseFromAssemblyAndDrives(ref record, this.GetType(), null);
						AssemblyLicenseProvider.LoadDefaultLicenses(ref record, null, true);
						// No loader produced a record, so an empty one is used; the getter then
						// reads its CustomValue and the setter saves it carrying only the new
						// value.
						if (record == null)
						{
							record = new AssemblyLicenseProvider.LicenseRecord();
						}


						// The getter swaps one string-table token for another and the setter does
						// the reverse, so the text returned here differs from the text stored
						// wherever that token appears.
						return record.CustomValue.Replace(StringTable.StringTable.GetString(9538), StringTable.StringTable.GetString(4550));
					}
				}
				catch
				{
				}
				// Reached only when an exception was swallowed above, so a failed load reads as an
				// empty string.
				return "";
			}
			set
			{
				try
				{
					lock (AssemblyLicenseProvider.SyncRoot)
					{
						AssemblyLicenseProvider.Initialize(true);

						AssemblyLicenseProvider.LicenseRecord record = null; AssemblyLicenseProvider.LoadStoredLicense(ref record, null, true);
						AssemblyLicenseProvider.LoadLicenseFromAssemblyAndDrives(ref record, this.GetType(), null);
						AssemblyLicenseProvider.LoadDefaultLicenses(ref record, null, true);
						if (record == null)
						{
							record = new AssemblyLicenseProvider.LicenseRecord();
						}


						// value.Replace throws on a null value; the catch below then swallows it
						// and nothing is saved.
						record.CustomValue = value.Replace(StringTable.StringTable.GetString(4550), StringTable.StringTable.GetString(9538));
						// Writes the whole record back. If this or any earlier step throws, the
						// set fails silently and the old value stays stored.
						AssemblyLicenseProvider.SaveLicenseToDisk(ref record, this.GetType(), true, null);
					}
				}
				catch
				{
				}
			}
		}

		public bool HardwareLock_Enabled
		{
			get
			{
				return this.m_HardwareLock_Enabled;
			}
			set
			{
				this.m_HardwareLock_Enabled = value;
			}
		}
		private bool m_HardwareLock_Enabled = false;

		public string HardwareID
		{
			get
			{
				return this._HardwareID;
			}
			set
			{
				this._HardwareID = value;
			}
		}
		private string _HardwareID = "";

		/// <summary>
		/// The setter can replace the list object outright, including with null, so the list
		/// reference can change after construction.
		/// </summary>
		public SortedList LicenseInformation
		{
			get
			{
				return this._LicenseInformation;
			}
			set
			{
				this._LicenseInformation = value;
			}
		}
		private System.Collections.SortedList _LicenseInformation = new System.Collections.SortedList();

		public bool HardwareLock_Mainboard
		{
			get
			{
				return this.m_HardwareLock_Mainboard;
			}
			set
			{
				this.m_HardwareLock_Mainboard = value;
			}
		}
		private bool m_HardwareLock_Mainboard = false;

		/// <summary>
		/// The backing field for this flag is _FloatingLicenseGrace, so any code reading that field
		/// directly gets the HDD lock setting.
		/// </summary>
		public bool HardwareLock_HDD
		{
			get
			{
				return this._FloatingLicenseGrace;
			}
			set
			{
				this._FloatingLicenseGrace = value;
			}
		}
		private bool _FloatingLicenseGrace = false;

		public bool HardwareLock_CPU
		{
			get
			{
				return this.m_HardwareLock_CPU;
			}
			set
			{
				this.m_HardwareLock_CPU = value;
			}
		}
		private bool m_HardwareLock_CPU = false;

		/// <summary>
		/// The backing field for this flag is _LicenseStatus_MAC, a bool unrelated to the
		/// LicenseStatus properties above.
		/// </summary>
		public bool HardwareLock_MAC
		{
			get
			{
				return this._LicenseStatus_MAC;
			}
			set
			{
				this._LicenseStatus_MAC = value;
			}
		}
		private bool _LicenseStatus_MAC = false;

		public bool HardwareLock_OS
		{
			get
			{
				return this._HardwareLock_OS;
			}
			set
			{
				this._HardwareLock_OS = value;
			}
		}
		private bool _HardwareLock_OS = false;

		public bool HardwareLock_BIOS
		{
			get
			{
				return this._HardwareLock_BIOS;
			}
			set
			{
				this._HardwareLock_BIOS = value;
			}
		}
		private bool _HardwareLock_BIOS = false;

		public bool TrialRestricted
		{
			get
			{
				return this._TrialRestricted;
			}
			set
			{
				this._TrialRestricted = value;
			}
		}
		private bool _TrialRestricted = false;

		/// <summary>
		/// Copied as is from the parsed license; this class does not check its range.
		/// </summary>
		public int HardwareToleranceLevel
		{
			get
			{
				return this._HardwareToleranceLevel;
			}
			set
			{
				this._HardwareToleranceLevel = value;
			}
		}
		private int _HardwareToleranceLevel = 0;
	}
}
