/*
 * Static entry points over OWBMaGXV5tOSrhYBYN. GetHardwareID builds an identifier string under a
 * lock on OWBMaGXV5tOSrhYBYN._Reponse. ValidateHardwareID sets six flags in a UL74ma5H5OqpklK08X
 * record, passes it with the given string to DWAQkVFtE6, and copies that call's ref results to its
 * out parameters.
 */
using wJB9PfBiQuymWOYqIs;

namespace IntelliLock.Licensing;

internal class HardwareID
{
    public static string GetHardwareID(bool useOperatingSystemID, bool allowOperatingSystemVirtualMachineHardwareID, bool ignoreAdditionalMacAddress, bool useMacID, bool useProcessorID, bool useDriveID)
    {
        // The lock keeps the gMvQlaXvHe(false) call and the following bK1Qz2ybX3 call together, so
        // no other thread locking the same object runs between them.
        lock (OWBMaGXV5tOSrhYBYN._Reponse)
        {
            OWBMaGXV5tOSrhYBYN.gMvQlaXvHe(false);
            // The arguments are passed in a different order from this method's signature:
            // ignoreAdditionalMacAddress and useMacID come before
            // allowOperatingSystemVirtualMachineHardwareID.
            return OWBMaGXV5tOSrhYBYN.bK1Qz2ybX3(useOperatingSystemID, ignoreAdditionalMacAddress, useMacID, allowOperatingSystemVirtualMachineHardwareID, useProcessorID, useDriveID);
        }
    }

    public static void ValidateHardwareID(string HardwareID, out bool FoundOperatingSystemID, out bool FoundOperatingSystemVirtualMachineID, out bool FoundMacID, out bool FoundProcessorID, out bool FoundDriveID, out bool Exception)
    {
        OWBMaGXV5tOSrhYBYN.UL74ma5H5OqpklK08X hardwareIdInfo = new OWBMaGXV5tOSrhYBYN.UL74ma5H5OqpklK08X();
        hardwareIdInfo.authenticationMessage = true;
        hardwareIdInfo.errorMessage = true;
        hardwareIdInfo.m_ClassMessage = true;
        hardwareIdInfo._UtilsMessage = true;
        hardwareIdInfo.modelMessage = true;
        hardwareIdInfo.strategyMessage = true;
        hardwareIdInfo.m_ContainerMessage = HardwareID;
        // Each flag starts false and is passed by ref, so any flag DWAQkVFtE6 does not set is
        // reported as false.
        bool operatingSystemFound = false;
        bool macFound = false;
        bool processorFound = false;
        bool virtualMachineFound = false;
        bool driveFound = false;
        bool exceptionOccurred = false;
        OWBMaGXV5tOSrhYBYN.DWAQkVFtE6(0, hardwareIdInfo, ref operatingSystemFound, ref macFound, ref processorFound, ref virtualMachineFound, ref driveFound, ref exceptionOccurred);
        FoundOperatingSystemID = operatingSystemFound;
        FoundOperatingSystemVirtualMachineID = virtualMachineFound;
        FoundMacID = macFound;
        FoundProcessorID = processorFound;
        FoundDriveID = driveFound;
        Exception = exceptionOccurred;
    }

    public HardwareID()
    {
        XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
    }
}
