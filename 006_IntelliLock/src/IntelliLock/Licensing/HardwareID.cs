namespace IntelliLock.Licensing
{
    /// <summary>
    /// The HardwareID class is used to generate and verify hardware IDs
    /// </summary>
    internal class HardwareID
    {
        /// <summary>
        /// Gets hardware ID
        /// </summary>
        /// <param name="includeCPUName">Include CPU name</param>
        /// <param name="includeVolumeSerialNumber">Include volume serial number</param>
        /// <param name="includeNICMAC">Include NIC MAC addresses</param>
        /// <param name="includeMACS">Include all MAC addresses</param>
        /// <param name="includeCPUCount">Include CPU count</param>
        /// <param name="includeMemorySize">Include memory size</param>
        /// <returns>Hardware ID</returns>
        public static string GetHardwareID(bool includeCPUName, bool includeVolumeSerialNumber, bool includeNICMAC, bool includeMACS, bool includeCPUCount, bool includeMemorySize)
        {
            // The shared lock serialises ID generation with other users of m_MapperService.
            // gMvQlaXvHe runs under the same lock, before the key is built.
            lock (Licensing2.LicenseKeyProvider.m_MapperService)
            {
                Licensing2.LicenseKeyProvider.gMvQlaXvHe(false);
                // The argument order differs from this method's parameters: the volume serial flag
                // comes fourth here. Keep the two orders matched when editing.
                return Licensing2.LicenseKeyProvider.CreateLicenseKey(includeCPUName, includeNICMAC, includeMACS, includeVolumeSerialNumber, includeCPUCount, includeMemorySize);
            }
        }

        /// <summary>
        /// Validates a hardware ID
        /// </summary>
        /// <param name="hardwareID">Hardware ID to validate</param>
        /// <param name="bIncludeCPUName">Include CPU name</param>
        /// <param name="bIncludeVolumeSerialNumber">Include volume serial number</param>
        /// <param name="bIncludeNICMAC">Include NIC MAC addresses</param>
        /// <param name="bIncludeMACS">Include all MAC addresses</param>
        /// <param name="bIncludeCPUCount">Include CPU count</param>
        /// <param name="bIncludeMemorySize">Include memory size</param>
        public static void ValidateHardwareID(string hardwareID, out bool bIncludeCPUName, out bool bIncludeVolumeSerialNumber, out bool bIncludeNICMAC, out bool bIncludeMACS, out bool bIncludeCPUCount, out bool bIncludeMemorySize)
        {
            // Every flag is set to true so the check can report each component the ID contains.
            Licensing2.LicenseKeyProvider.LicenseSettings hardwareFlags = new Licensing2.LicenseKeyProvider.LicenseSettings
            {
                _IndexerInfo = true,
                m_ClientInfo = true,
                _ConnectionInfo = true,
                producerInfo = true,
                m_CodeInfo = true,
                _RefInfo = true,
                _InitializerInfo = hardwareID,
            };

            // Each flag starts false, so any component the check does not set is reported as not
            // used.
            bool bCPUNameUsed = false;
            bool bNICMACUsed = false;
            bool bMACSUsed = false;
            bool bVolumeSerialNumberUsed = false;
            bool bCPUCountUsed = false;
            bool bMemorySizeUsed = false;

            // The ref order here is CPU name, NIC MAC, all MACs, volume serial, CPU count, memory.
            // The lines below map that order back to the out parameters.
            Licensing2.LicenseKeyProvider.DWAQkVFtE6(0, hardwareFlags, ref bCPUNameUsed, ref bNICMACUsed, ref bMACSUsed, ref bVolumeSerialNumberUsed, ref bCPUCountUsed, ref bMemorySizeUsed);
            bIncludeCPUName = bCPUNameUsed;
            bIncludeVolumeSerialNumber = bVolumeSerialNumberUsed;
            bIncludeNICMAC = bNICMACUsed;
            bIncludeMACS = bMACSUsed;
            bIncludeCPUCount = bCPUCountUsed;
            bIncludeMemorySize = bMemorySizeUsed;
        }
    }
}
