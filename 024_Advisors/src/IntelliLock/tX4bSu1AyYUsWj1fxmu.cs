/*
 * Declares an empty marker attribute and two hardware-ID helpers that hand the work to the license
 * provider. One builds an ID string from selected hardware sources under a shared lock; the other
 * passes an ID string in and returns six flags through out parameters.
 */
using System;
using IntelliLock;
using System.Runtime.CompilerServices;

namespace IntelliLock
{
    /// <summary>
    /// Marker only: at most one per class or struct, and not inherited by derived types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class DialogBoxAttribute : Attribute
    {
    }
}
namespace IntelliLock.Licensing
{
    internal class HardwareID
    {
        public static string GetHardwareID(bool network, bool cpu, bool motherboard, bool systemID, bool mbMemoryID, bool memoryDevice)
        {
            // The shared lock object serializes Initialize(false) and the key computation with any
            // other code locking the same object. Initialize runs on every call.
            lock (Advisors.AdvisorLicenseProvider._CallbackIssuer)
            {
                Advisors.AdvisorLicenseProvider.Initialize(false);
                // The argument order differs from this method's parameters: cpu is passed fourth,
                // after motherboard and systemID.
                return Advisors.AdvisorLicenseProvider.ComputeLicenseKey(network, motherboard, systemID, cpu, mbMemoryID, memoryDevice);
            }
        }
        public static void ValidateHardwareID(string hardwareId, out bool network, out bool cpu, out bool motherboard, out bool systemID, out bool mbMemoryID, out bool memoryDevice)
        {
            // Every setting flag is switched on and the ID string is stored in the settings before
            // the comparison fills the six locals.
            Advisors.AdvisorLicenseProvider.LicenseSettings loadFlags = new Advisors.AdvisorLicenseProvider.LicenseSettings();
            loadFlags.dispatcherRegistry = true;
            loadFlags.stateRegistry = true;
            loadFlags.m_CustomerRegistry = true;
            loadFlags._ComparatorRegistry = true;
            loadFlags.m_DicRegistry = true;
            loadFlags.itemRegistry = true;
            loadFlags._IndexerRegistry = hardwareId;
            bool newFlag = false;
            bool cpuFlag = false;
            bool motherboardFlag = false;
            bool systemIDFlag = false;
            bool mbMemoryIDFlag = false;
            bool memoryDeviceFlag = false;
            Advisors.AdvisorLicenseProvider.CompareKeyPattern(0, loadFlags, ref newFlag, ref cpuFlag, ref motherboardFlag, ref systemIDFlag, ref mbMemoryIDFlag, ref memoryDeviceFlag);
            // The results are mapped crosswise: cpuFlag goes to motherboard, systemIDFlag to cpu,
            // and motherboardFlag to systemID. Keep this mapping in step with the ref argument
            // order above when changing either.
            network = newFlag;
            motherboard = cpuFlag;
            cpu = systemIDFlag;
            systemID = motherboardFlag;
            mbMemoryID = mbMemoryIDFlag;
            memoryDevice = memoryDeviceFlag;
        }
    }
}
