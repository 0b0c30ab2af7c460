/*
 * Holds the terms of one license as settable properties: limits for executions, expiration days
 * and date, global time, instances and runtime, each with an enabled flag and some with a current
 * counter. It also holds hardware-lock flags, license-server and floating-license settings, and a
 * sorted table of license information. The byte-array constructor fills these from the settings
 * object that CipherLicenseProvider.GetComponentSettings returns, and throws when no usable
 * settings come back. Custom_Value is the one property with no backing field: it reads and writes
 * an issuer value in the provider's stored settings under a shared lock. CurrentLicense exposes
 * the license and status that EvaluationMonitor holds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Encryption;
using CipherLicenseProvider = Licensing.CipherLicenseProvider;
namespace IntelliLock.Licensing;

internal class License
{
	/// <summary>
	/// Starts false, so LicenseStatus returns _licenseStatus until this is set to true.
	/// </summary>
	internal bool _BroadcasterMapper = false;

	/// <summary>
	/// LicenseStatus returns this value only while _BroadcasterMapper is true and this holds one of
	/// the four statuses tested in that getter.
	/// </summary>
	internal LicenseStatus _RecordMapper;

	private DateTime _expirationDate;

	private bool _expirationDateEnabled;

	private bool _expirationDaysEnabled;

	private int _expirationDays;

	/// <summary>
	/// Current counters such as this one are set to zero by the byte-array constructor and are not
	/// read from the loaded settings.
	/// </summary>
	private int _expirationDaysCurrent;

	private int _executions;

	private int _hardwareToleranceLevel;

	private int _executionsCurrent;

	private bool _executionsEnabled;

	private bool _runtimeEnabled;

	private int _runtime;
	private bool _globalTimeEnabled;

	private int _globalTime;

	private int _globalTimeCurrent;

	private int _instances;

	private bool _instancesEnabled;

	private bool _customEnabled;

	private bool _hardwareLockEnabled;

	private string _hardwareId;

	private string _licenseServer;

	private bool _floatingLicense;

	private string _floatingLicenseServiceUrl;

	private bool _hardwareLockMainboard;

	private bool _hardwareLockHdd;

	private bool _hardwareLockCpu;

	private bool _hardwareLockMac;

	private bool _hardwareLockOs;

	private bool _hardwareLockBios;

	private bool _trialRestricted;

	/// <summary>
	/// The byte-array constructor clears this table and refills it with string keys and string
	/// values.
	/// </summary>
	private SortedList _licenseInformation;

	private LicenseStatus _licenseStatus;

	private LicenseStatus _licenseStatusExternalAssembly;

	private LicenseStatus _licenseStatusHdd;

	private LicenseLocation _licenseLocation;

	private bool _requireLicenseServerValidation;

	/// <summary>
	/// Another name for FloatingLicense; both properties read and write _floatingLicense.
	/// </summary>
	public bool FloatingLicense_Enabled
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

	public string FloatingLicenseServiceURL
	{
		get
		{
			return _floatingLicenseServiceUrl;
		}
		set
		{
			_floatingLicenseServiceUrl = value;
		}
	}

	public LicenseStatus LicenseStatus
	{
		get
		{
			// Example: with _BroadcasterMapper true and _RecordMapper Blacklisted, the getter
			// returns Blacklisted whatever was last assigned. With any status not listed here,
			// _licenseStatus is returned. The setter writes only _licenseStatus, so an assigned
			// value can stay hidden behind _RecordMapper.
			if (_BroadcasterMapper && (_RecordMapper == LicenseStatus.Deactivated || _RecordMapper == LicenseStatus.ServerValidationFailed || _RecordMapper == LicenseStatus.Blacklisted || _RecordMapper == LicenseStatus.Reactivated))
			{
				return _RecordMapper;
			}
			return _licenseStatus;
		}
		set
		{
			_licenseStatus = value;
		}
	}

	public LicenseStatus LicenseStatus_ExternalAssembly
	{
		get
		{
			return _licenseStatusExternalAssembly;
		}
		set
		{
			_licenseStatusExternalAssembly = value;
		}
	}

	public LicenseStatus LicenseStatus_HDD
	{
		get
		{
			return _licenseStatusHdd;
		}
		set
		{
			_licenseStatusHdd = value;
		}
	}

	public LicenseLocation LicenseLocation
	{
		get
		{
			return _licenseLocation;
		}
		set
		{
			_licenseLocation = value;
		}
	}

	public bool RequireLicenseServerValidation
	{
		get
		{
			return _requireLicenseServerValidation;
		}
		set
		{
			_requireLicenseServerValidation = value;
		}
	}

	public bool FloatingLicense
	{
		get
		{
			return _floatingLicense;
		}
		set
		{
			_floatingLicense = value;
		}
	}

	public string LicenseServer
	{
		get
		{
			return _licenseServer;
		}
		set
		{
			_licenseServer = value;
		}
	}

	public DateTime ExpirationDate
	{
		get
		{
			return _expirationDate;
		}
		set
		{
			_expirationDate = value;
		}
	}

	public bool ExpirationDate_Enabled
	{
		get
		{
			return _expirationDateEnabled;
		}
		set
		{
			_expirationDateEnabled = value;
		}
	}

	public bool ExpirationDays_Enabled
	{
		get
		{
			return _expirationDaysEnabled;
		}
		set
		{
			_expirationDaysEnabled = value;
		}
	}

	public int ExpirationDays
	{
		get
		{
			return _expirationDays;
		}
		set
		{
			_expirationDays = value;
		}
	}

	public int ExpirationDays_Current
	{
		get
		{
			return _expirationDaysCurrent;
		}
		set
		{
			_expirationDaysCurrent = value;
		}
	}

	public int Executions
	{
		get
		{
			return _executions;
		}
		set
		{
			_executions = value;
		}
	}

	public int Executions_Current
	{
		get
		{
			return _executionsCurrent;
		}
		set
		{
			_executionsCurrent = value;
		}
	}

	public bool Executions_Enabled
	{
		get
		{
			return _executionsEnabled;
		}
		set
		{
			_executionsEnabled = value;
		}
	}

	public bool Runtime_Enabled
	{
		get
		{
			return _runtimeEnabled;
		}
		set
		{
			_runtimeEnabled = value;
		}
	}

	public int Runtime
	{
		get
		{
			return _runtime;
		}
		set
		{
			_runtime = value;
		}
	}

	public bool GlobalTime_Enabled
	{
		get
		{
			return _globalTimeEnabled;
		}
		set
		{
			_globalTimeEnabled = value;
		}
	}

	public int GlobalTime
	{
		get
		{
			return _globalTime;
		}
		set
		{
			_globalTime = value;
		}
	}

	public int GlobalTime_Current
	{
		get
		{
			return _globalTimeCurrent;
		}
		set
		{
			_globalTimeCurrent = value;
		}
	}

	public int Instances
	{
		get
		{
			return _instances;
		}
		set
		{
			_instances = value;
		}
	}

	public bool Instances_Enabled
	{
		get
		{
			return _instancesEnabled;
		}
		set
		{
			_instancesEnabled = value;
		}
	}

	public bool Custom_Enabled
	{
		get
		{
			return _customEnabled;
		}
		set
		{
			_customEnabled = value;
		}
	}

	/// <summary>
	/// Not backed by a field: every get reloads the provider's settings and returns their issuer
	/// value, and every set writes that value back to storage.
	/// </summary>
	public string Custom_Value
	{
		get
		{
			try
			{
				// The getter and setter take this same lock, so a load in one cannot interleave
				// with a load-and-save in the other.
				lock (CipherLicenseProvider._CustomerAlgo)
				{
					string stringKey = CipherLicenseProvider.m_ReponseAlgo;
					// m_ResolverAlgo is used as the key source when it is non-empty; otherwise
					// m_ReponseAlgo is used.
					if (!string.IsNullOrEmpty(CipherLicenseProvider.m_ResolverAlgo))
					{
						stringKey = CipherLicenseProvider.m_ResolverAlgo;
					}
					CipherLicenseProvider.GetConfigKey(stringKey, out var decryptedConfigKey);
					CipherLicenseProvider.GetConfigKey2(stringKey, out var decryptedConfigKey2);
					CipherLicenseProvider.ExpiryState settings = null;
					// Three steps fill the same settings object by reference, in this order:
					// global, current environment, then culture. A later step can replace what an
					// earlier one set.
					CipherLicenseProvider.GetSettingsGlobalPrivate(ref settings, null, decryptedConfigKey, decryptedConfigKey2);
					CipherLicenseProvider.GetSettingsForCurrentEnvironment(ref settings, GetType(), null);
					CipherLicenseProvider.ApplyCultureSettings(ref settings, null, decryptedConfigKey, decryptedConfigKey2);
					// If none of the three steps produced settings, a fresh ExpiryState is used,
					// so the code below never reads from null settings.
					if (settings == null)
					{
						settings = new CipherLicenseProvider.ExpiryState();
					}
					// Replaces one decrypted resource string with another. The setter substitutes
					// in the reverse direction before storing.
					return settings.issuerRef.Replace(ProtectionHelper.DecryptResourceString(10290), ProtectionHelper.DecryptResourceString(5222));
				}
			}
			catch
			{
			}
			// Reached only when the locked block throws. Any failure during load is swallowed and
			// reported as an empty string.
			return "";
		}
		set
		{
			try
			{
				lock (CipherLicenseProvider._CustomerAlgo)
				{
					string stringKey = CipherLicenseProvider.m_ReponseAlgo;
					if (!string.IsNullOrEmpty(CipherLicenseProvider.m_ResolverAlgo))
					{
						stringKey = CipherLicenseProvider.m_ResolverAlgo;
					}
					CipherLicenseProvider.GetConfigKey(stringKey, out var decryptedConfigKey);
					CipherLicenseProvider.GetConfigKey2(stringKey, out var decryptedConfigKey2);
					CipherLicenseProvider.ExpiryState settings = null;
					CipherLicenseProvider.GetSettingsGlobalPrivate(ref settings, null, decryptedConfigKey, decryptedConfigKey2);
					CipherLicenseProvider.GetSettingsForCurrentEnvironment(ref settings, GetType(), null);
					CipherLicenseProvider.ApplyCultureSettings(ref settings, null, decryptedConfigKey, decryptedConfigKey2);
					if (settings == null)
					{
						settings = new CipherLicenseProvider.ExpiryState();
					}
					// Throws if value is null; the catch below swallows that, so nothing is saved.
					settings.issuerRef = value.Replace(ProtectionHelper.DecryptResourceString(5222), ProtectionHelper.DecryptResourceString(10290));
					// The settings are saved once under each of the two config keys, so a read
					// through either key finds the new issuer value.
					CipherLicenseProvider.SaveSettingsForCurrentEnvironment(ref settings, GetType(), decryptedConfigKey);
					CipherLicenseProvider.SaveSettingsForCurrentEnvironment(ref settings, GetType(), decryptedConfigKey2);
					// Each of the three blocks below copies the new issuer value into a cached
					// settings object when that object and its holder exist. Those objects then
					// see the value without reloading it.
					if (CipherLicenseProvider.UsageCountChecker.m_GlobalMapper != null && CipherLicenseProvider.UsageCountChecker.m_GlobalMapper.customerMapper != null)
					{
						CipherLicenseProvider.UsageCountChecker.m_GlobalMapper.customerMapper.issuerRef = settings.issuerRef;
					}
					if (CipherLicenseProvider.ExpiryCheckJob.rulesInterpreter != null && CipherLicenseProvider.ExpiryCheckJob.rulesInterpreter.m_RefMapper != null)
					{
						CipherLicenseProvider.ExpiryCheckJob.rulesInterpreter.m_RefMapper.issuerRef = settings.issuerRef;
					}
					if (CipherLicenseProvider.DaysRemainingChecker._PropertyMapper != null && CipherLicenseProvider.DaysRemainingChecker._PropertyMapper.attributeMapper != null)
					{
						CipherLicenseProvider.DaysRemainingChecker._PropertyMapper.attributeMapper.issuerRef = settings.issuerRef;
					}
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// The getters and setters below only store and return their values. No hardware is checked
	/// here.
	/// </summary>
	public bool HardwareLock_Enabled
	{
		get
		{
			return _hardwareLockEnabled;
		}
		set
		{
			_hardwareLockEnabled = value;
		}
	}

	public string HardwareID
	{
		get
		{
			return _hardwareId;
		}
		set
		{
			_hardwareId = value;
		}
	}

	public SortedList LicenseInformation
	{
		get
		{
			return _licenseInformation;
		}
		set
		{
			_licenseInformation = value;
		}
	}

	public bool HardwareLock_Mainboard
	{
		get
		{
			return _hardwareLockMainboard;
		}
		set
		{
			_hardwareLockMainboard = value;
		}
	}

	public bool HardwareLock_HDD
	{
		get
		{
			return _hardwareLockHdd;
		}
		set
		{
			_hardwareLockHdd = value;
		}
	}

	public bool HardwareLock_CPU
	{
		get
		{
			return _hardwareLockCpu;
		}
		set
		{
			_hardwareLockCpu = value;
		}
	}

	public bool HardwareLock_MAC
	{
		get
		{
			return _hardwareLockMac;
		}
		set
		{
			_hardwareLockMac = value;
		}
	}

	public bool HardwareLock_OS
	{
		get
		{
			return _hardwareLockOs;
		}
		set
		{
			_hardwareLockOs = value;
		}
	}

	public bool HardwareLock_BIOS
	{
		get
		{
			return _hardwareLockBios;
		}
		set
		{
			_hardwareLockBios = value;
		}
	}

	public bool TrialRestricted
	{
		get
		{
			return _trialRestricted;
		}
		set
		{
			_trialRestricted = value;
		}
	}

	public int HardwareToleranceLevel
	{
		get
		{
			return _hardwareToleranceLevel;
		}
		set
		{
			_hardwareToleranceLevel = value;
		}
	}

	/// <summary>
	/// Sets only defaults: expiration date now, hardware id from LicenseKeys.configRef, an empty
	/// information table and the same decrypted default for server and floating-license URL. Every
	/// limit and flag keeps its type default.
	/// </summary>
	internal License()
	{
		_expirationDate = DateTime.Now;
		_hardwareId = CipherLicenseProvider.LicenseKeys.configRef;
		_licenseInformation = new SortedList();
		_licenseServer = ProtectionHelper.DecryptResourceString(11636);
		_floatingLicenseServiceUrl = ProtectionHelper.DecryptResourceString(11636);
	}

	/// <summary>
	/// Starts from the same defaults as the parameterless constructor, then overwrites them with
	/// the settings decoded from l.
	/// </summary>
	internal License(byte[] l)
	{
		_expirationDate = DateTime.Now;
		_hardwareId = CipherLicenseProvider.LicenseKeys.configRef;
		_licenseInformation = new SortedList();
		_licenseServer = ProtectionHelper.DecryptResourceString(11636);
		_floatingLicenseServiceUrl = ProtectionHelper.DecryptResourceString(11636);
		CipherLicenseProvider.EncryptedStatusLoader componentSettings = null;
		// Passes l with typeof(License_DeActivator) and fixed flags to the provider. The result is
		// used only when it holds the expected settings type.
		object loaded = new CipherLicenseProvider().GetComponentSettings(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", l, true, false, false);
		// Settings are taken only from an EvaluationLicense whose connectionMapper is an
		// EncryptedStatusLoader. Any other result leaves componentSettings null and leads to the
		// exception at the end.
		if (loaded is CipherLicenseProvider.EvaluationLicense evaluationLicense)
		{
			componentSettings = evaluationLicense.connectionMapper as CipherLicenseProvider.EncryptedStatusLoader;
		}
		if (componentSettings != null)
		{
			Custom_Enabled = componentSettings._RuleRef;
			Executions_Enabled = componentSettings.databaseRef;
			Executions = componentSettings.m_ProducerRef;
			// Counts are reset rather than copied, so a license built from bytes always starts
			// with zero executions, days and global time used.
			Executions_Current = 0;
			ExpirationDate_Enabled = componentSettings._DecoratorRef;
			ExpirationDate = componentSettings._ProcessRef;
			ExpirationDays_Enabled = componentSettings.broadcasterRef;
			ExpirationDays = componentSettings._RecordRef;
			ExpirationDays_Current = 0;
			GlobalTime_Enabled = componentSettings._CollectionRef;
			GlobalTime = componentSettings.m_ObjectRef;
			GlobalTime_Current = 0;
			Instances_Enabled = componentSettings._StructRef;
			Instances = componentSettings.m_ItemRef;
			Runtime_Enabled = componentSettings.policyRef;
			Runtime = componentSettings._BridgeRef;
			// The table is cleared first, so only entries from the loaded settings remain. Keys
			// and values are stored as their ToString results.
			LicenseInformation.Clear();
			IDictionaryEnumerator enumerator = componentSettings.proxyInterpreter.GetEnumerator();
			while (enumerator.MoveNext())
			{
				LicenseInformation.Add(enumerator.Key.ToString(), enumerator.Value.ToString());
			}
			RequireLicenseServerValidation = componentSettings.m_ModelRef;
			LicenseServer = componentSettings.comparatorRef;
			FloatingLicense = componentSettings._CreatorRef;
			FloatingLicenseServiceURL = componentSettings._TestRef;
			HardwareID = componentSettings.m_TokenRef;
			HardwareLock_Enabled = componentSettings.m_SetterRef;
			HardwareLock_CPU = componentSettings.infoRef;
			HardwareLock_MAC = componentSettings.serviceRef;
			HardwareLock_HDD = componentSettings.authenticationRef;
			HardwareLock_Mainboard = componentSettings.m_MockRef;
			HardwareLock_OS = componentSettings.writerRef;
			HardwareLock_BIOS = componentSettings.importerRef;
			HardwareToleranceLevel = componentSettings._ReaderRef;
			TrialRestricted = componentSettings.m_InstanceRef;
			// Returning here is what keeps a successful load from reaching the throw below.
			return;
		}
		// Reached only when no usable settings were found. The constructor then fails and no
		// License object is produced.
		throw new ArgumentException(ProtectionHelper.DecryptResourceString(11654), ProtectionHelper.DecryptResourceString(11688));
	}
}
/// <summary>
/// Static access to the license kept by EvaluationMonitor. Each call reads
/// EvaluationMonitor.CurrentLicense again, so no copy is held here.
/// </summary>
internal static class CurrentLicense
{
	public static License License
	{
		get
		{
			return EvaluationMonitor.CurrentLicense;
		}
	}

	/// <summary>
	/// Goes through License.LicenseStatus, so the _RecordMapper override applies here too. It
	/// throws NullReferenceException when EvaluationMonitor.CurrentLicense is null.
	/// </summary>
	public static LicenseStatus LicenseStatus => License.LicenseStatus;
}
