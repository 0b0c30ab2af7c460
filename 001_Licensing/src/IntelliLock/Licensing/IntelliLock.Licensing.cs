/*
 * Exposes static helpers that compute and check a hardware identifier by delegating to
 * DesignLicenseProvider. GetHardwareID takes a shared lock, initializes the provider and builds
 * the ID from the chosen components. ValidateHardwareID fills a settings object with every
 * component switch on and the given ID, calls CheckHardwareId, and copies its six ref results to
 * the out flags.
 */
using System.Security.Cryptography;
using System.Net.Sockets;

namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		public static string GetHardwareID(bool cpuid, bool adapter, bool partition, bool bios, bool hdserial, bool driveserial)
		{
			// Initialize and BuildHardwareId run under one shared lock, so concurrent callers
			// cannot interleave them.
			lock (global::Licensing.DesignLicenseProvider._StubBroadcaster)
			{
				global::Licensing.DesignLicenseProvider.Initialize();
				// The flags are passed in a different order from this method's parameters:
				// partition and bios come before adapter.
				return global::Licensing.DesignLicenseProvider.BuildHardwareId(cpuid, partition, bios, adapter, hdserial, driveserial);
			}
		}

		public static void ValidateHardwareID(string strID, out bool cpuid, out bool adapter, out bool partition, out bool bios, out bool hdserial, out bool driveserial)
		{
			global::Licensing.DesignLicenseProvider.LicenseSettings o = new global::Licensing.DesignLicenseProvider.LicenseSettings();
			o.contextAttr = true;
			o.m_SetterPublisher = true;
			o.m_ProcPublisher = true;
			o._WorkerAttr = true;
			o._CollectionPublisher = true;
			o.m_BroadcasterAttr = true;
			o.HardwareID = strID;
			bool cpuidt = false, cpuids = false, adaptert = false, adapters = false, biost = false, biosd = false;
			global::Licensing.DesignLicenseProvider.CheckHardwareId(0, o, ref cpuidt, ref cpuids, ref adaptert, ref adapters, ref biost, ref biosd);
			// Despite the local names, the ref slots follow the same order as BuildHardwareId's
			// flags: cpuid, partition, bios, adapter, hdserial, driveserial.
			cpuid = cpuidt;
			adapter = adapters;
			partition = cpuids;
			bios = adaptert;
			hdserial = biost;
			driveserial = biosd;
		}
	}
}
