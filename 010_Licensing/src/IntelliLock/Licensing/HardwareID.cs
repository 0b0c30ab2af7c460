using IntelliLock.Licensing;
using Licensing;

namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		public HardwareID()
		{
		}

		public static string GetHardwareID(bool hardDrive, bool motherBoard, bool memory, bool proc, bool mac, bool bios)
		{
			// Holds the policyManager lock so that preparing the hardware data and computing the
			// key run as one step against other threads using that lock.
			lock(LicenseFileProvider.policyManager)
			{
				LicenseFileProvider.EnsureHardwareReady(false);
				// The argument order differs from this method's: memory and proc come before
				// motherBoard, so match by position when editing.
				return LicenseFileProvider.ComputeLicenseKey(hardDrive, memory, proc, motherBoard, mac, bios);
			}
		}

		/// <summary>
		/// Each out flag is taken from the matching result of the comparison.
		/// </summary>
		public static void ValidateHardwareID(string licenseHardware, out bool hardDrive, out bool motherBoard, out bool memory, out bool proc, out bool mac, out bool bios)
		{
			LicenseFileProvider.LicenseSettings2 hdHardware = new LicenseFileProvider.LicenseSettings2();
			hdHardware.mapSetter = true;
			hdHardware.m_ProxySetter = true;
			hdHardware.fieldSetter = true;
			hdHardware._BridgeSetter = true;
			hdHardware.codeSetter = true;
			hdHardware._ItemSetter = true;
			hdHardware._ClientSetter = licenseHardware;
			bool hdRetVal = false;
			bool memRetVal = false;
			bool procRetVal = false;
			bool mbRetVal = false;
			bool macRetVal = false;
			bool biosRetVal = false;
			LicenseFileProvider.CompareHardwareID(0, hdHardware, ref hdRetVal, ref memRetVal, ref procRetVal, ref mbRetVal, ref macRetVal, ref biosRetVal);
			hardDrive = hdRetVal;
			memory = memRetVal;
			proc = procRetVal;
			motherBoard = mbRetVal;
			mac = macRetVal;
			bios = biosRetVal;
		}
	}
}
