/*
 * Stores and finds an encrypted license record in several places: the assembly's own folder, a
 * letter-chosen directory under My Documents and under each ready fixed NTFS drive root, and a
 * path under the common application data folder. Reads decrypt every copy they find and keep the
 * one with the higher _ParserState in the caller's ref license. Writes encrypt the record with the
 * same _DispatcherAttribute and filterAttribute pair and put it in each place. Read and write work
 * out the starting letter the same way, so both reach the same directory while the directory
 * listing stays the same. Each place has its own empty catch, so one failure does not stop the
 * rest.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Reflection;
using RuntimeSupport;

namespace LicenseProtection
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		internal static void LoadKeys(ref LicenseData license, string folder, bool includeClient)
		{
			if(includeClient)
			{
				LoadKey(ref license, folder, _ClientAttribute);
			}
			
			LoadKey(ref license, folder, m_TagAttribute);
		}
		
		internal static void LoadKey(ref LicenseData license, string folder, string keyName)
		{
		}
		
		// Reads dll config
		internal static void ReadDllKey(ref LicenseData license, Type type, string keyName)
		{
			string strKeyName = m_TagAttribute;
 			// A null or empty keyName falls back to m_TagAttribute.
 			if(keyName != null && keyName.Length > 0) strKeyName = keyName;
				
			// The assembly path must be non-empty and point to an existing file before its
			// directory is read; failures are swallowed so the drive scan below still runs.
			try
			{
				// Dll read
				if(RuntimeHelper.GetAssemblyPath(type.Assembly).ToString().Length > 0 && File.Exists( RuntimeHelper.GetAssemblyPath(type.Assembly).ToString()))
				{
					LicenseData data = new LicenseData();
					
					string sValue = ReadKeyInternal ( Path.GetDirectoryName ( RuntimeHelper.GetAssemblyPath(type.Assembly).ToString()), strKeyName);
					if(sValue != null && sValue.Length > 0)
					{
						// The decrypt arguments must match the pair that WriteDllKey passes to
						// Encrypt.
						data.Decrypt(sValue, _DispatcherAttribute, filterAttribute);
	 					
						// Set license data from dll
						if(license == null)
						{
							license = data;
						}
						else
						{
							// Newer license data for dll
							if(data._ParserState > license._ParserState)
							{
								// A copy replaces the current record only when its _ParserState is
								// strictly greater, so on a tie the copy read first stays.
								license = data;
							}
						}
					}
				}
				
			}
			catch
			{
			}
			
			// HDrive read
			try
			{
				// Takes the first UTF-8 byte of the key name and reduces it to a letter code. For
				// example, 'L' (76) is above 26, so 76 & 0xf = 12, and 12 + 64 = 76; the scan then
				// starts at 'M'. An empty key name throws here and skips the whole drive read.
				int drl = Encoding.UTF8.GetBytes(strKeyName)[0];
				drl = drl & 0xff;
				if(drl > 26)
				{
					drl = drl & 0xf;
				}
				drl = drl + 64;
										
				// My Documents is scanned before the drive roots, and any later copy can still win
				// through the _ParserState comparison.
				Root_Drive_Read(Environment.GetFolderPath ( Environment.SpecialFolder.MyDocuments), strKeyName, drl, ref license);
				
				// All Drives
				foreach(DriveInfo oDriv in DriveInfo.GetDrives())
				{
					try
					{
						// Only ready NTFS drives of type Fixed are scanned, and the per-drive
						// catch keeps one unreadable drive from ending the loop.
						if(oDriv.IsReady && oDriv.DriveFormat == /* NTFS */ "NTFS")
						{
							if(oDriv.DriveType.ToString().ToUpper() == /* FIXED */ "FIXED")
							{
								Root_Drive_Read(oDriv.Name, strKeyName, drl, ref license);
							}
						}
						
					}
					catch {}
				}
				
			}
			catch
			{
			}
			
		}
		
		// Scan HDD drive letters
		private static void Root_Drive_Read(string sDriveRoot, string keyName, int startLetter, ref LicenseData license)
		{
			try
			{
				byte begin = (byte)startLetter;
				
				for(int bb=0;bb<26;bb++)
				{
					// begin is incremented before use, so the first letter tried is startLetter +
					// 1; wrapping from Z to A gives 26 distinct letters.
					begin++;
					if(begin > /* Z */ 90) begin = /* A */ 65;
					
					// Matches directories whose names begin with that letter, and only the first
					// match is used.
					string[] dirsD1 = Directory.GetDirectories ( sDriveRoot,
						Encoding.ASCII.GetString(new byte[] {begin}) + "*");
					
					if(dirsD1 != null && dirsD1.Length > 0)
					{
						try
						{
							LicenseData data = new LicenseData();
							
							// The scan stops at the first letter that has any matching directory,
							// even if no key is found there or decrypting throws.
							string sValue = ReadKeyInternal ( dirsD1[0], keyName);
							if(sValue != null && sValue.Length > 0)
							{
 								data.Decrypt(sValue, _DispatcherAttribute, filterAttribute);
 								
								// Set license data from HDriveletters
								if(license == null)
								{
									license = data;
								}
								else
								{
									// Newer license data for HDriveletters
									if(data._ParserState > license._ParserState)
									{
										license = data;
									}
								}
							}
							
							// Read one and exit
							break;
							
						}
						catch
						{
							break;
						}
					}
				}
				
				
			}
			catch
			{
			}
		}
		
		internal static void ReadKeys(ref LicenseData license, string folder, bool includeClient)
		{
			// The tag key is read before the client key, so on equal _ParserState the tag copy is
			// kept.
			ReadKey(ref license, folder, m_TagAttribute);
			if(includeClient)
			{
				ReadKey(ref license, folder, _ClientAttribute);
			}
		}
		
		internal static void ReadKey(ref LicenseData license, string folder, string keyName)
		{
			try
			{
				string s = LicenseSettings._ComparatorState;
				// A non-null folder replaces the default subpath, and the pieces are joined with
				// no separator added.
				if(folder != null) s = folder;
				
 				if (File.Exists(Environment.GetFolderPath ( Environment.SpecialFolder.CommonApplicationData ) + s + keyName))
 				{
					LicenseData data = new LicenseData();
	 				// File bytes are decoded as UTF-16, which matches the Encoding.Unicode bytes
	 				// written by WriteDllKey.
	 				data.Decrypt ( Encoding.Unicode.GetString ( ReadFileBytes ( 
 						Environment.GetFolderPath ( Environment.SpecialFolder.CommonApplicationData ) + s + keyName)),
						_DispatcherAttribute, filterAttribute );
						
					if(license == null)
					{
						license = data;
					}
					else
					{
						if(data._ParserState > license._ParserState)
						{
							license = data;
						}
					}
 				}
				
 			}
			catch
			{
			}
		}
		
		internal static void WriteDllKey(ref LicenseData license, Type type, bool includeClient, string keyName)
		{
			string strKeyName = m_TagAttribute;
 			if(keyName != null && keyName.Length > 0) strKeyName = keyName;
				
			// Write dll
			try
			{
				if(RuntimeHelper.GetAssemblyPath(type.Assembly).ToString().Length > 0 && File.Exists( RuntimeHelper.GetAssemblyPath(type.Assembly).ToString()))
				{
					WriteKeyInternal ( Path.GetDirectoryName ( RuntimeHelper.GetAssemblyPath(type.Assembly).ToString()), strKeyName,
						license.Encrypt ( _DispatcherAttribute, filterAttribute ));
				}
				
			}
			catch
			{
			}
			
			// Write HD
			try
			{
				int drl = Encoding.UTF8.GetBytes(strKeyName)[0];
				drl = drl & 0xff;
				if(drl > 26)
				{
					drl = drl & 0xf;
				}
				drl = drl + 64;
										
				// Encrypted once and reused for every drive.
				string tBf = license.Encrypt ( _DispatcherAttribute, filterAttribute );
				
				Root_Drive_Write ( Environment.GetFolderPath ( Environment.SpecialFolder.MyDocuments), strKeyName, tBf, drl);
				
				// All Drives
				foreach(DriveInfo oDriv in DriveInfo.GetDrives())
				{
					try
					{
						if(oDriv.IsReady && oDriv.DriveFormat == /* NTFS */ "NTFS")
						{
							if(oDriv.DriveType.ToString().ToUpper() == /* FIXED */ "FIXED")
							{
								Root_Drive_Write(oDriv.Name, strKeyName, tBf, drl);
							}
						}
						
					}
					catch {}
				}
				
			}
			catch
			{
			}
			
			// Write to commonappdata
			try
			{
				// FileMode.Create overwrites any earlier file. The path always uses
				// LicenseSettings._ComparatorState, so ReadKey finds it only when its folder is
				// null.
				FileStream drl = new FileStream(Environment.GetFolderPath ( Environment.SpecialFolder.CommonApplicationData ) + LicenseSettings._ComparatorState +
				    strKeyName, FileMode.Create, System.IO.FileAccess.ReadWrite);
				byte[] bb = Encoding.Unicode.GetBytes( license.Encrypt ( _DispatcherAttribute, filterAttribute ) );
				drl.Write(bb, 0, bb.Length);
				drl.Close();
			}
			catch
			{
			}
		}
		
		private static void Root_Drive_Write(string sDriveRoot, string keyName, string keyData, int startLetter)
		{
			try
			{
				byte begin = (byte)startLetter;
				
				for(int bb=0;bb<26;bb++)
				{
					begin++;
					if(begin > /* Z */ 90) begin = /* A */ 65;
					
					string[] dirsD1 = Directory.GetDirectories ( sDriveRoot,
						Encoding.ASCII.GetString(new byte[] {begin}) + "*");
					
					if(dirsD1 != null && dirsD1.Length > 0)
					{
						try
						{
							// Unlike the read scan, a failed write falls through to the next
							// letter; the break happens only after a successful write.
							WriteKeyInternal ( dirsD1[0], keyName, keyData);
							
							break;
						}
						catch
						{
						}
					}
				}
				
			}
			catch
			{
			}
		}
	}
}
