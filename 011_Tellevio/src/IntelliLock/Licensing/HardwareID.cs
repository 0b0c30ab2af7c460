/*
 * Exposes two static entry points over WmiLicenseProvider. One builds a hardware ID string from
 * the machine traits the caller picks. The other checks a given ID and reports, trait by trait,
 * whether it matches this machine. Building holds a lock on a shared object, so concurrent
 * builders run one at a time.
 */
using Licensing.Validation;

namespace IntelliLock.Licensing
{
    class HardwareID
    {
        public HardwareID()
        {
            sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
        }

        public static string GetHardwareID(
            bool addUri,
            bool addPhysicalDriveSerialNumbers,
            bool addOSKey,
            bool addOSUsername,
            bool addMonitorInformation,
            bool addProcessor
        )
        {
            // Holding the lock across both calls keeps another thread from running between the
            // preparing call and the building call.
            lock (WmiLicenseProvider.rulesGlobal)
            {
                WmiLicenseProvider.SkPbFP2CDP(false);
                // The argument order differs from this method's parameters: the OS key and
                // username flags come before the drive serial flag.
                return WmiLicenseProvider.ipcbACZhKb(addUri, addOSKey, addOSUsername, addPhysicalDriveSerialNumbers, addMonitorInformation, addProcessor);
            }
        }

        public static void ValidateHardwareID(string hwId,
            out bool machineKeyMatch,
            out bool driveKeyMatch,
            out bool processorKeyMatch,
            out bool uriKeyMatch,
            out bool monitorKeyMatch,
            out bool usernameKeyMatch
        )
        {
            // Six option flags are set true and the ID to check goes into the options; the six
            // result flags start false and are filled by reference.
            WmiLicenseProvider.LicenseOptions options = new WmiLicenseProvider.LicenseOptions();
            options.m_DescriptorInitializer = true;
            options.valueInitializer = true;
            options._AttrInitializer = true;
            options._ListenerInitializer = true;
            options.systemInitializer = true;
            options.m_AdvisorInitializer = true;
            options._AlgoInitializer = hwId;
            bool machineResult = false;
            bool processorResult = false;
            bool uriResult = false;
            bool driveResult = false;
            bool monitorResult = false;
            bool usernameResult = false;
            WmiLicenseProvider.IFVbBy3cn0(0, options, ref machineResult, ref processorResult, ref uriResult, ref driveResult, ref monitorResult, ref usernameResult);
            machineKeyMatch = machineResult;
            uriKeyMatch = uriResult;
            processorKeyMatch = processorResult;
            driveKeyMatch = driveResult;
            monitorKeyMatch = monitorResult;
            usernameKeyMatch = usernameResult;
        }
    }
}
