/*
 * Static entry points to the license provider's hardware identifier routines. Generation builds an
 * identifier string from the selected hardware components while holding a lock on a shared static
 * object, after first ensuring the provider is initialized. Validation fills an options structure
 * with every component switch on and the given identifier. It then copies back one match flag per
 * component.
 */
using System.IO.Compression;
using System.Security.Cryptography;

namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		public static string GetHardwareID( bool bEnableMotherboardID, bool bEnableHDDmodelID, bool bEnableHDDserialID, bool bEnableMACaddress, bool bEnableProcessorID, bool bEnableBIOS_ID )
		{
			// EnsureInitialized and the build run inside the same lock, so concurrent callers of
			// this method initialize and build one at a time.
			lock( LicenseStorage.AssemblyLicenseProvider.m_IteratorItem )
			{
				LicenseStorage.AssemblyLicenseProvider.EnsureInitialized( false );
				// The arguments are passed in a different order from this method's parameters: HDD
				// serial comes before MAC, and HDD model after. Keep that order when editing
				// either signature.
				return LicenseStorage.AssemblyLicenseProvider.BuildLicenseKeyDispatch( bEnableMotherboardID, bEnableHDDserialID, bEnableMACaddress, bEnableHDDmodelID, bEnableProcessorID, bEnableBIOS_ID );
			}
		}

		public static void ValidateHardwareID( string hardwareId, out bool bMotherboardIDIsCorrect, out bool bHDDserialIDIsCorrect, out bool bMACaddressIsCorrect, out bool bHDDmodelIDIsCorrect, out bool bProcessorIDIsCorrect, out bool bBIOS_ID_isCorrect )
		{
			LicenseStorage.AssemblyLicenseProvider.LicenseOptions hardwareIDValidationStruct = new LicenseStorage.AssemblyLicenseProvider.LicenseOptions();
			hardwareIDValidationStruct.m_ListenerRegistry = true;
			hardwareIDValidationStruct.m_QueueRegistry = true;
			hardwareIDValidationStruct.composerRegistry = true;
			hardwareIDValidationStruct.m_PageRegistry = true;
			hardwareIDValidationStruct.templateRegistry = true;
			hardwareIDValidationStruct._ClassRegistry = true;
			hardwareIDValidationStruct.getterRegistry = hardwareId;

			bool _MotherboardIDIsCorrect = false;
			bool _HDDserialIDIsCorrect = false;
			bool _MACaddressIsCorrect = false;
			bool _HDDmodelIDIsCorrect = false;
			bool _ProcessorIDIsCorrect = false;
			bool _BIOS_ID_isCorrect = false;

			// The results come back through locals because an unassigned out parameter cannot be
			// passed by ref. The ref order here also differs from the out order, so each flag is
			// copied back by name.
			LicenseStorage.AssemblyLicenseProvider.ValidateHardwareComponents( 0, hardwareIDValidationStruct, ref _MotherboardIDIsCorrect, ref _MACaddressIsCorrect, ref _HDDmodelIDIsCorrect, ref _HDDserialIDIsCorrect, ref _ProcessorIDIsCorrect, ref _BIOS_ID_isCorrect );

			bMotherboardIDIsCorrect = _MotherboardIDIsCorrect;
			bHDDserialIDIsCorrect = _HDDserialIDIsCorrect;
			bMACaddressIsCorrect = _MACaddressIsCorrect;
			bHDDmodelIDIsCorrect = _HDDmodelIDIsCorrect;
			bProcessorIDIsCorrect = _ProcessorIDIsCorrect;
			bBIOS_ID_isCorrect = _BIOS_ID_isCorrect;
		}
	}
}
