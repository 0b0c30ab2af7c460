/*
 * Builds a six-segment machine key from hashed hardware and OS identifiers, either by reading each
 * identifier fresh or by reusing slices of a cached key string. BuildKey and BuildSecondaryKey
 * hash each selected identifier and append two bytes of that hash. For a component that is not
 * selected, they hash the key built so far instead, so each later segment depends on every earlier
 * one and the segment order matters. ComposeFromKey rebuilds the same layout from a cached string
 * by slicing fixed offsets, and it uses the same fallback byte indices as the builders. On macOS
 * all three methods hand the work to BuildMacOsKey with caching forced on.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider {

	    /// <summary>
	    /// Segments are appended in the order BIOS, serial, board, CPU, drive, OS, which differs
	    /// from the parameter order. A caller that swaps flags changes which slots are hashed from
	    /// hardware and which are derived from the partial key.
	    /// </summary>
	    internal static String BuildKey ( bool useSerial, bool useBoard, bool useCpu, bool useDrive, bool useBios, bool useOs, bool useCache ) {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // The caller's useCache value is ignored on macOS, because true is always passed.
                return BuildMacOsKey(useSerial, useBoard, useCpu, useDrive, useBios, useOs, true);
            }
            // BuildSecondaryKey locks the same object, so the cached fields are read and keys are
            // built by only one thread at a time across both methods.
            lock ( instanceUtils ) {
	            if ( useCache ) {
			        // The minimum of 29 characters comes from ComposeFromKey's last slice,
			        // Substring(25, 4), which ends at index 28. A shorter cached value falls
			        // through to a fresh build instead of throwing.
			        if ( m_ClientUtils != null && m_ClientUtils.Length >= 29 ) {
					    return ComposeFromKey ( m_ClientUtils, useSerial, useBoard, useCpu, useDrive, useBios, useOs );
				    }
	            }
		        String key = "";
		        if ( useBios ) {
				    // Each included identifier is encoded as UTF-16 bytes and hashed, and bytes 3
				    // and 11 are formatted with the same format string. ComputeHash must return at
				    // least 16 bytes, because the fallbacks read index 15.
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( LoadBiosId() ) );
				    key = utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }else {
			        // Without the BIOS component, the key starts from a fixed string rather than
			        // hashed content, and every later fallback segment hashes onward from it.
			        key = ResourceLookup.AesFactory.GetString2(4300);
		        }
		        if ( useSerial ) {
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( LoadSerialNumber() ) );
				    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        else {
				    // The fallback hashes the partial key itself and takes bytes 6 and 7. For
				    // example, with useBios and useSerial both false, this segment depends only on
				    // the fixed starting string, so it comes out the same on every machine.
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( key ) );
				    key += utilssecure[6].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[7].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        if ( useBoard ) {
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( LoadBoardId() ) );
				    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        else {
				    // The board fallback takes bytes 15 and 7. ComposeFromKey uses the same pair
				    // in the same slot, so the two must be changed together.
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( key ) );
				    key += utilssecure[15].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[7].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        if ( useCpu ){
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( LoadCpuId() ) );
				    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }else {
				    // The CPU fallback takes bytes 2 and 14, matching the third cached slice's
				    // fallback in ComposeFromKey.
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( key ) );
				    key += utilssecure[2].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[14].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        if ( useDrive ) {
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( LoadDriveSerial() ) );
				    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        else {
				    // The drive fallback takes bytes 1 and 9, matching the fourth cached slice's
				    // fallback in ComposeFromKey.
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( key ) );
				    key += utilssecure[1].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[9].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += ResourceLookup.AesFactory.GetString2(2296);
		        }
		        if ( useOs ) {
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( LoadOsSerial() ) );
				    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    // The final segment gets no separator, so a complete key has six segments and
				    // five separators.
				    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
		        }
		        else {
				    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( key ) );
				    // The OS fallback takes bytes 6 and 8. Those are the same indices as the
				    // serial fallback's first byte, but this hash covers the longer partial key.
				    key += utilssecure[6].ToString(ResourceLookup.AesFactory.GetString2(4292));
				    key += utilssecure[8].ToString(ResourceLookup.AesFactory.GetString2(4292));
		        }
		        return key;
	        }
        }

	    /// <summary>
	    /// The fifth parameter, segment1, controls the first slice. Callers pass useBios there, so
	    /// the arguments follow BuildKey's signature while the slices follow the key layout.
	    /// </summary>
	    internal static String ComposeFromKey ( String source, bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6 )
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // On macOS the source string is not read at all.
                return BuildMacOsKey(segment2, segment3, segment4, segment5, segment1, segment6, true);
            }
            // Elsewhere, source must hold at least 29 characters, or a Substring call throws
            // ArgumentOutOfRangeException.
            String text = "";
	        if ( segment1 ) {
			    // The slice offsets 0, 5, 10, 15, 20 and 25 assume that each segment is four
			    // characters followed by one separator character.
			    text = source.Substring ( 0, 4 ) + ResourceLookup.AesFactory.GetString2(2296);
            }else {
			    // This is the same fixed start BuildKey uses when the BIOS component is left out.
			    text = ResourceLookup.AesFactory.GetString2(4300);
		    }

		    if ( segment2 ) {
			    text = text + source.Substring ( 5, 4 ) + ResourceLookup.AesFactory.GetString2(2296);
		    }
		    else {
				// The fallback hashes the text composed so far, which may already contain copied
				// cached slices. It takes bytes 6 and 7, as BuildKey does for its second segment.
				byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( text ) );
				text = text + utilssecure[6].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text = text + utilssecure[7].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += ResourceLookup.AesFactory.GetString2(2296);
		    }
		    if ( segment3 ){
			    text = text + source.Substring ( 10, 4 ) + ResourceLookup.AesFactory.GetString2(2296);
		    }
		    else {
				byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( text ) );
				text += utilssecure[15].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text = text + utilssecure[7].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += ResourceLookup.AesFactory.GetString2(2296);
		    }
		    if ( segment4 ){
			    text = text + source.Substring ( 15, 4 ) + ResourceLookup.AesFactory.GetString2(2296);
		    }
		    else {
				byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( text ) );
				text += utilssecure[2].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += utilssecure[14].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += ResourceLookup.AesFactory.GetString2(2296);
		    }
		    if ( segment5 ){
			    text = text + source.Substring ( 20, 4 ) + ResourceLookup.AesFactory.GetString2(2296);
		    }
		    else {
				byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( text ) );
				text += utilssecure[1].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += utilssecure[9].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += ResourceLookup.AesFactory.GetString2(2296);
		    }
		    if ( segment6 ) {
			    // The last slice is appended without a separator, matching the builders' final
			    // segment.
			    text += source.Substring ( 25, 4 );
		    }
		    else {
				byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash ( System.Text.Encoding.Unicode.GetBytes ( text ) );
				text += utilssecure[6].ToString(ResourceLookup.AesFactory.GetString2(4292));
				text += utilssecure[8].ToString(ResourceLookup.AesFactory.GetString2(4292));
		    }
		    return text;
	    }

	    /// <summary>
	    /// This uses the same algorithm and segment order as BuildKey, but the second and fourth
	    /// hardware slots read LoadMacAddress and ResolveAddresses in place of board and drive. It
	    /// also checks m_IdentifierUtils rather than m_ClientUtils.
	    /// </summary>
	    internal static String BuildSecondaryKey ( bool useSerial, bool useMac, bool useCpu, bool useAddresses, bool useBios, bool useOs, bool useCache ) {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacOsKey(useSerial, useMac, useCpu, useAddresses, useBios, useOs, true);
            }
            lock ( instanceUtils ) {

		        if ( useCache ) {
			        if ( m_IdentifierUtils != null && m_IdentifierUtils.Length >= 29 ) {
					    ComposeFromKey ( m_IdentifierUtils, useSerial, useMac, useCpu, useAddresses, useBios, useOs );
				    }
	            }
                // The fresh build starts here. Its fallback byte pairs match BuildKey slot for
                // slot, so two machines differ only in the segments whose identifiers are
                // included.
                String key = "";
                if (useBios)
                {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadBiosId()));
                    key = utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                else
                {
                    // This is the same fixed starting string used by the other two methods when
                    // the BIOS segment is excluded.
                    key = ResourceLookup.AesFactory.GetString2(4300);
                }
                if (useSerial)
		        {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadSerialNumber()));
                    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                else
                {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += utilssecure[6].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[7].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                if (useMac)
		        {
                    // The MAC address string is hashed exactly like the other identifiers and
                    // contributes bytes 3 and 11.
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadMacAddress()));
                    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                else
                {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += utilssecure[15].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[7].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                if (useCpu)
		        {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadCpuId()));
                    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                else
                {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += utilssecure[2].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[14].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                if (useAddresses)
		        {
                    // The string returned by ResolveAddresses is hashed as a single value, so any
                    // change in its content or ordering changes this segment.
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ResolveAddresses()));
                    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                else
                {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += utilssecure[1].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[9].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += ResourceLookup.AesFactory.GetString2(2296);
                }
                if (useOs)
		        {
                    // As in BuildKey, the OS segment closes the key without a trailing separator.
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadOsSerial()));
                    key += utilssecure[3].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[11].ToString(ResourceLookup.AesFactory.GetString2(4292));
                }
                else
                {
                    byte[] utilssecure = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += utilssecure[6].ToString(ResourceLookup.AesFactory.GetString2(4292));
                    key += utilssecure[8].ToString(ResourceLookup.AesFactory.GetString2(4292));
                }
                return key;
	        }
        }
    }
}
