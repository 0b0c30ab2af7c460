/*
 * Gives static entry points for hardware IDs through the runtime license provider: one builds an
 * ID from chosen machine traits, and the other reports which traits a given ID string contains.
 */
using Licensing.Runtime;

namespace IntelliLock.Licensing
{
  internal class HardwareID
  {
    public static string GetHardwareID(bool LocalComputerName, bool NetworkMacAddress, bool DriveSerialNumber, bool ProcessorId, bool ProductId, bool BiosManufacturerSerialNumber)
    {
      // The shared lock keeps the gMvQlaXvHe call and the ID computation from interleaving with
      // other threads; the flags reach bK1Qz2ybX3 in a different order than they are declared
      // here.
      lock (RuntimeLicenseProvider._InterpreterCandidate)
      {
        RuntimeLicenseProvider.gMvQlaXvHe(false);
        return RuntimeLicenseProvider.bK1Qz2ybX3(LocalComputerName, DriveSerialNumber, ProcessorId, NetworkMacAddress, ProductId, BiosManufacturerSerialNumber);
      }
    }

    public static void ValidateHardwareID(string HardwareID, out bool LocalComputerName, out bool NetworkMacAddress, out bool DriveSerialNumber, out bool ProcessorId, out bool ProductId, out bool BiosManufacturerSerialNumber)
    {
      // All six rules are switched on and the ID string goes into configRule before the check.
      RuntimeLicenseProvider.LicenseRuleSet hardwareIDRules = new RuntimeLicenseProvider.LicenseRuleSet();
      hardwareIDRules.m_AttrRule = true;
      hardwareIDRules.m_ClassRule = true;
      hardwareIDRules._IteratorRule = true;
      hardwareIDRules.globalRule = true;
      hardwareIDRules._QueueRule = true;
      hardwareIDRules._PrinterRule = true;
      hardwareIDRules.configRule = HardwareID;
      // Out parameters cannot be passed by ref before they are assigned, so these locals start
      // false and are copied out afterwards.
      bool LocalComputerName2 = false;
      bool DriveSerialNumber2 = false;
      bool ProcessorId2 = false;
      bool NetworkMacAddress2 = false;
      bool ProductId2 = false;
      bool BiosManufacturerSerialNumber2 = false;
      RuntimeLicenseProvider.DWAQkVFtE6(0, hardwareIDRules, ref LocalComputerName2, ref DriveSerialNumber2, ref ProcessorId2, ref NetworkMacAddress2, ref ProductId2, ref BiosManufacturerSerialNumber2);
      LocalComputerName = LocalComputerName2;
      NetworkMacAddress = NetworkMacAddress2;
      DriveSerialNumber = DriveSerialNumber2;
      ProcessorId = ProcessorId2;
      ProductId = ProductId2;
      BiosManufacturerSerialNumber = BiosManufacturerSerialNumber2;
    }
  }
}
