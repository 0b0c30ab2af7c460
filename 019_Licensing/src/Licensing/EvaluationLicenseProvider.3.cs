/*
 * Finds, merges and saves an evaluation license record that is kept in several copies: registry
 * keys under each base key and registry view, a file next to the assembly, a letter-matched folder
 * under Documents and under each usable drive root, and a file under common application data. Each
 * loader parses what it finds and keeps the copy with the larger messageVisitor counter, so
 * running several loaders on one ref variable leaves the highest-counted copy. Writes go through
 * WriteAndVerifyLicense, which reads each store back to confirm it. EnsureLicenseLoaded prepares
 * cached identifiers once per process, and ValidateActivationCode checks a client code against
 * generated identifiers. The locks m_ListWrapper and codeWrapper keep loads, saves and status
 * reports from overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using IntelliLock.Licensing;

namespace Licensing
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// The flag is read once without the lock and again inside it, so concurrent callers run
		/// the body at most once. Inside the lock it returns whenever the flag is set, even when
		/// reload is true.
		/// </summary>
		internal static void EnsureLicenseLoaded(bool reload)
		{
			if (m_QueueWrapper && !reload)
			{
				return;
			}
			lock (m_ListWrapper)
			{
				if (m_QueueWrapper)
				{
					return;
				}
				// The flag is set before any work, so it stays set even when the loading below
				// throws.
				m_QueueWrapper = true;
				string text = ResourceStrings.StringTable.GetString(59230);
				string value = "";
				bool flag = false;
				LicenseData licenseData = null;
				try
				{
					// Derives the store name from a string-table entry. Every loader below and the
					// final save use this same name.
					ComputeHashedKey(text, out value);
					// Each loader replaces licenseData only with a copy that has a higher counter,
					// so the order here only decides ties.
					LoadFromRegistry(ref licenseData, null, value);
					LoadFromAssemblyAndDrives(ref licenseData, typeof(EvaluationLicenseProvider), value);
					LoadFromCommonAppData(ref licenseData, null, value);
					// Restores the four cached identifiers from the stored record. If there are
					// fewer than three backslash-separated parts, the indexing throws and the
					// empty catch leaves flag false, so the identifiers are rebuilt. For example,
					// "A\B\C" sets three fields and leaves m_ProducerWrapper as it was.
					if (!reload && licenseData != null && licenseData.issuerVisitor != null && licenseData.issuerVisitor.Length > 0)
					{
						string[] array = licenseData.issuerVisitor.Split(new char[1]
						{
							'\\'
						}, StringSplitOptions.RemoveEmptyEntries);
						m_InfoWrapper = array[0].Trim();
						_AdvisorWrapper = array[1].Trim();
						m_RegistryWrapper = array[2].Trim();
						if (array.Length > 3)
						{
							m_ProducerWrapper = array[3].Trim();
						}
						// m_BridgeVisitor holds UTF-16 text encoded as Base64. If it is null or
						// malformed, the exception skips flag = true, so the fields assigned above
						// are overwritten below.
						m_IndexerWrapper = Encoding.Unicode.GetString(Convert.FromBase64String(licenseData.m_BridgeVisitor));
						flag = true;
					}
				}
				catch
				{
				}
				// If no store name could be derived, nothing is saved and no timer is started.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}
				// When the integrity marker equals m_RefWrapper, the restored values are discarded
				// and rebuilt from the machine.
				if (GetIntegrityMarker() == m_RefWrapper)
				{
					flag = false;
				}
				if (!flag)
				{
					m_InfoWrapper = BuildHardwareId(true, true, true, true, true, true, false);
					_AdvisorWrapper = BuildLicenseKey(true, true, true, true, true, true, false);
					m_RegistryWrapper = BuildRegistryLicenseKey(true, true, true, true, true, true, false);
					m_ProducerWrapper = BuildAlternateHardwareId(true, true, true, true, true, true, false);
					// Takes the first non-empty of three candidate values. If all three are empty,
					// m_IndexerWrapper keeps its earlier value.
					if (m_ThreadWrapper != null && m_ThreadWrapper.Length > 0)
					{
						m_IndexerWrapper = m_ThreadWrapper;
					}
					else if (m_DefinitionWrapper != null && m_DefinitionWrapper.Length > 0)
					{
						m_IndexerWrapper = m_DefinitionWrapper;
					}
					else if (predicateWrapper != null && predicateWrapper.Length > 0)
					{
						m_IndexerWrapper = predicateWrapper;
					}
					if (licenseData == null)
					{
						licenseData = new LicenseData();
					}
					licenseData.issuerVisitor = m_InfoWrapper + ResourceStrings.StringTable.GetString(59300) + _AdvisorWrapper + ResourceStrings.StringTable.GetString(59300) + m_RegistryWrapper + ResourceStrings.StringTable.GetString(59300) + m_ProducerWrapper;
					licenseData.m_BridgeVisitor = Convert.ToBase64String(Encoding.Unicode.GetBytes(m_IndexerWrapper));
					// The result of the save is not checked, so a failed write still lets startup
					// go on.
					SaveLicense(ref licenseData, typeof(EvaluationLicenseProvider), value);
				}
				lock (factoryWrapper)
				{
					// The timer and the event subscription are set up only on a first load whose
					// identifiers came from storage, and only once because of _ResolverWrapper.
					// The timer first fires after 500 ms and then every 500 ms; it is kept in a
					// static field so it is not garbage collected.
					if (!reload && flag && !_ResolverWrapper)
					{
						_ResolverWrapper = true;
						EvaluationTimer.valueStruct = new Timer(EvaluationTimer.OnTimerTick, null, 500, 500);
						EvaluationMonitor.LicenseCheckFinishedHID += OnLicenseCheckFinished;
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes itself the first time it runs. _ExpressionWrapper stops later events from
		/// trying again, and any error during removal is ignored.
		/// </summary>
		private static void OnLicenseCheckFinished()
		{
			if (!_ExpressionWrapper)
			{
				_ExpressionWrapper = true;
				try
				{
					EvaluationMonitor.LicenseCheckFinishedHID -= OnLicenseCheckFinished;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Clears all six out flags, then generates the registry-style and alternate identifiers
		/// from the client's six component switches for comparison.
		/// </summary>
		internal static bool ValidateActivationCode(int tolerance, ClientInfo client, ref bool segment2Matched, ref bool segment3Matched, ref bool segment4Matched, ref bool segment5Matched, ref bool segment1Matched, ref bool segment6Matched)
		{
			segment2Matched = false;
			segment3Matched = false;
			segment4Matched = false;
			segment5Matched = false;
			segment1Matched = false;
			segment6Matched = false;
			string text = BuildRegistryLicenseKey(client.m_ErrorVisitor, client.m_ManagerVisitor, client.getterVisitor, client._RecordVisitor, client.definitionVisitor, client.m_AttributeVisitor, true);
			string text2 = BuildAlternateHardwareId(client.m_ErrorVisitor, client.m_ManagerVisitor, client.getterVisitor, client._RecordVisitor, client.definitionVisitor, client.m_AttributeVisitor, true);
			// Off Windows, only an exact match with the registry-style key counts, and that match
			// sets every segment flag.
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				if (client.paramVisitor == text)
				{
					segment2Matched = true;
					segment3Matched = true;
					segment4Matched = true;
					segment5Matched = true;
					segment1Matched = true;
					segment6Matched = true;
					return true;
				}
				return false;
			}
			// The Windows path expects six 4-character segments at offsets 0, 5, 10, 15, 20 and
			// 25, for a total of 29 characters. client.paramVisitor must be at least that long, or
			// Substring throws and the exception is not caught here.
			if (text.Length == 29)
			{
				int num = 0;
				// num counts enabled components whose segment matches neither generated key. The
				// matched flags, by contrast, are set whether or not the component is enabled.
				if (client.definitionVisitor && client.paramVisitor.Substring(0, 4) != text.Substring(0, 4) && client.paramVisitor.Substring(0, 4) != text2.Substring(0, 4))
				{
					num++;
				}
				if (client.paramVisitor.Substring(0, 4) == text.Substring(0, 4) || client.paramVisitor.Substring(0, 4) == text2.Substring(0, 4))
				{
					segment1Matched = true;
				}
				if (client.m_ErrorVisitor && client.paramVisitor.Substring(5, 4) != text.Substring(5, 4) && client.paramVisitor.Substring(5, 4) != text2.Substring(5, 4))
				{
					num++;
				}
				if (client.paramVisitor.Substring(5, 4) == text.Substring(5, 4) || client.paramVisitor.Substring(5, 4) == text2.Substring(5, 4))
				{
					segment2Matched = true;
				}
				// Segment three also passes when HasMacHash accepts it, in which case it adds no
				// mismatch and is marked matched.
				if (client.m_ManagerVisitor && client.paramVisitor.Substring(10, 4) != text.Substring(10, 4) && client.paramVisitor.Substring(10, 4) != text2.Substring(10, 4) && !HasMacHash(client.paramVisitor.Substring(10, 4)))
				{
					num++;
				}
				if (client.paramVisitor.Substring(10, 4) == text.Substring(10, 4) || client.paramVisitor.Substring(10, 4) == text2.Substring(10, 4))
				{
					segment3Matched = true;
				}
				else if (HasMacHash(client.paramVisitor.Substring(10, 4)))
				{
					segment3Matched = true;
				}
				if (client.getterVisitor && client.paramVisitor.Substring(15, 4) != text.Substring(15, 4) && client.paramVisitor.Substring(15, 4) != text2.Substring(15, 4))
				{
					num++;
				}
				if (client.paramVisitor.Substring(15, 4) == text.Substring(15, 4) || client.paramVisitor.Substring(15, 4) == text2.Substring(15, 4))
				{
					segment4Matched = true;
				}
				// Segment five has the same extra allowance through IsKnownHash.
				if (client._RecordVisitor && client.paramVisitor.Substring(20, 4) != text.Substring(20, 4) && client.paramVisitor.Substring(20, 4) != text2.Substring(20, 4) && !IsKnownHash(client.paramVisitor.Substring(20, 4)))
				{
					num++;
				}
				if (client.paramVisitor.Substring(20, 4) == text.Substring(20, 4) || client.paramVisitor.Substring(20, 4) == text2.Substring(20, 4))
				{
					segment5Matched = true;
				}
				else if (IsKnownHash(client.paramVisitor.Substring(20, 4)))
				{
					segment5Matched = true;
				}
				if (client.m_AttributeVisitor && client.paramVisitor.Substring(25, 4) != text.Substring(25, 4) && client.paramVisitor.Substring(25, 4) != text2.Substring(25, 4))
				{
					num++;
				}
				if (client.paramVisitor.Substring(25, 4) == text.Substring(25, 4) || client.paramVisitor.Substring(25, 4) == text2.Substring(25, 4))
				{
					segment6Matched = true;
				}
				// A negative value means the mismatches exceed the client's allowance. For
				// example, schemaVisitor 1 with num 2 gives -1, so the code is checked again
				// against BuildLicenseKey alone, with no alternate key and no hash allowances.
				if (client.schemaVisitor - num < 0)
				{
					text = BuildLicenseKey(client.m_ErrorVisitor, client.m_ManagerVisitor, client.getterVisitor, client._RecordVisitor, client.definitionVisitor, client.m_AttributeVisitor, true);
					if (text.Length == 29)
					{
						num = 0;
						if (client.definitionVisitor && client.paramVisitor.Substring(0, 4) != text.Substring(0, 4))
						{
							num++;
						}
						if (client.m_ErrorVisitor && client.paramVisitor.Substring(5, 4) != text.Substring(5, 4))
						{
							num++;
						}
						if (client.m_ManagerVisitor && client.paramVisitor.Substring(10, 4) != text.Substring(10, 4))
						{
							num++;
						}
						if (client.getterVisitor && client.paramVisitor.Substring(15, 4) != text.Substring(15, 4))
						{
							num++;
						}
						if (client._RecordVisitor && client.paramVisitor.Substring(20, 4) != text.Substring(20, 4))
						{
							num++;
						}
						if (client.m_AttributeVisitor && client.paramVisitor.Substring(25, 4) != text.Substring(25, 4))
						{
							num++;
						}
					}
					// If the allowance is still exceeded, the code is checked a third time against
					// BuildHardwareId.
					if (client.schemaVisitor - num < 0)
					{
						text = BuildHardwareId(client.m_ErrorVisitor, client.m_ManagerVisitor, client.getterVisitor, client._RecordVisitor, client.definitionVisitor, client.m_AttributeVisitor, true);
						if (text.Length == 29)
						{
							num = 0;
							if (client.definitionVisitor && client.paramVisitor.Substring(0, 4) != text.Substring(0, 4))
							{
								num++;
							}
							if (client.m_ErrorVisitor && client.paramVisitor.Substring(5, 4) != text.Substring(5, 4))
							{
								num++;
							}
							if (client.m_ManagerVisitor && client.paramVisitor.Substring(10, 4) != text.Substring(10, 4))
							{
								num++;
							}
							if (client.getterVisitor && client.paramVisitor.Substring(15, 4) != text.Substring(15, 4))
							{
								num++;
							}
							if (client._RecordVisitor && client.paramVisitor.Substring(20, 4) != text.Substring(20, 4))
							{
								num++;
							}
							if (client.m_AttributeVisitor && client.paramVisitor.Substring(25, 4) != text.Substring(25, 4))
							{
								num++;
							}
						}
						if (client.schemaVisitor - num < 0)
						{
							// As a last resort, an exact whole-code match with the fallback
							// identifier clears all mismatches, unless that identifier equals
							// string 59170.
							text = GetFallbackHardwareId();
							if (client.paramVisitor == text && text != ResourceStrings.StringTable.GetString(59170))
							{
								num = 0;
							}
						}
					}
				}
				// The final decision uses tolerance, not schemaVisitor. For example, tolerance 1
				// accepts num 1 and rejects num 2. The segment flags reflect only the first
				// comparison pass.
				if (tolerance - num < 0)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the alternate name first. LoadFromRegistry replaces only on a strictly higher
		/// counter, so on a tie the alternate copy is kept.
		/// </summary>
		internal static void LoadLicenseFiles(ref LicenseData license, string keyPath, string name, string alternateName)
		{
			if (alternateName != null)
			{
				LoadFromRegistry(ref license, keyPath, alternateName);
			}
			LoadFromRegistry(ref license, keyPath, name);
		}

		/// <summary>
		/// On Windows, visits both registry views on a 64-bit OS (one view otherwise) across four
		/// base keys. The highest-counted copy found wins, and a failure on one key does not stop
		/// the others.
		/// </summary>
		internal static void LoadFromRegistry(ref LicenseData license, string keyPath, string name)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				return;
			}
			int num = (Environment.Is64BitOperatingSystem ? 2 : 1);
			for (int i = 0; i < num; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					try
					{
						string text = name + ResourceStrings.StringTable.GetString(59300);
						using (RegistryKeyHandle sourceStruct = OpenBaseKey(j, GetRegistryView(i)))
						{
							string _WriterVisitor = (keyPath ?? LicensePaths._ProxyVisitor) + text;
							RegistryKeyHandle sourceStruct2;
							// With no explicit path, a key missing under _ProxyVisitor is looked
							// up again under m_PolicyVisitor.
							if (keyPath == null)
							{
								sourceStruct2 = sourceStruct.OpenSubKey(_WriterVisitor, false);
								if (sourceStruct2 == null)
								{
									_WriterVisitor = LicensePaths.m_PolicyVisitor + text;
									sourceStruct2 = sourceStruct.OpenSubKey(_WriterVisitor, false);
								}
							}
							else
							{
								sourceStruct2 = sourceStruct.OpenSubKey(_WriterVisitor, false);
							}
							using (sourceStruct2)
							{
								if (sourceStruct2 != null)
								{
									LicenseData licenseData = new LicenseData();
									// The parse result is not checked, so the new object is
									// compared by its counter either way.
									licenseData.TryParseLicense(sourceStruct2.ReadStringValue(ResourceStrings.StringTable.GetString(59306)), _CallbackWrapper, _BroadcasterWrapper);
									if (license == null || licenseData.messageVisitor > license.messageVisitor)
									{
										license = licenseData;
									}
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

		/// <summary>
		/// Checks the assembly's own directory first, then the drive-root folders. The
		/// assembly-directory copy wins only on a strictly higher counter, while the drive loader
		/// also replaces on a tie.
		/// </summary>
		internal static void LoadFromAssemblyAndDrives(ref LicenseData license, Type type, string name)
		{
			string text = name;
			try
			{
				if (ResourceStrings.StringTable.GetAssemblyLocation(type.Assembly).ToString().Length > 0 && System.IO.File.Exists(ResourceStrings.StringTable.GetAssemblyLocation(type.Assembly).ToString()))
				{
					LicenseData licenseData = new LicenseData();
					string text2 = ReadTextFileSafe(Path.GetDirectoryName(ResourceStrings.StringTable.GetAssemblyLocation(type.Assembly).ToString()), text);
					if (text2 != null && text2.Length > 0)
					{
						licenseData.TryParseLicense(text2, _CallbackWrapper, _BroadcasterWrapper);
						if (license == null)
						{
							license = licenseData;
						}
						if (licenseData.messageVisitor > license.messageVisitor)
						{
							license = licenseData;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				// Derives a start letter from the first UTF-8 byte of the name. For example, 'A'
				// (65) is above 26, so it is masked to 1 and becomes 65. An empty name makes the
				// indexing throw, and the drive search is skipped.
				int num = Encoding.UTF8.GetBytes(text)[0];
				num &= 0xFF;
				if (num > 26)
				{
					num &= 0xF;
				}
				num += 64;
				LoadFromDriveRoot(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), text, num, ref license);
				foreach (DriveInfo item in GetEligibleDrives())
				{
					try
					{
						LoadFromDriveRoot(item.Name, text, num, ref license);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The list is built on the first call and returned as-is afterwards, so drives added later
		/// are not seen.
		/// </summary>
		internal static List<DriveInfo> GetEligibleDrives()
		{
			if (consumerWrapper)
			{
				return m_FieldWrapper;
			}
			consumerWrapper = true;
			DriveInfo[] drives = DriveInfo.GetDrives();
			foreach (DriveInfo driveInfo in drives)
			{
				try
				{
					if (IsDriveUsable(driveInfo))
					{
						m_FieldWrapper.Add(driveInfo);
					}
				}
				catch
				{
				}
			}
			return m_FieldWrapper;
		}

		/// <summary>
		/// The parameter is typed object so this method can be passed as Task state. A drive
		/// qualifies when it is ready and its format and upper-cased type equal two string-table
		/// entries.
		/// </summary>
		internal static bool IsFixedNtfsDrive(object state)
		{
			DriveInfo driveInfo = (DriveInfo)state;
			if (driveInfo.IsReady && driveInfo.DriveFormat == ResourceStrings.StringTable.GetString(59312) && driveInfo.DriveType.ToString().ToUpper() == ResourceStrings.StringTable.GetString(59324))
			{
				return true;
			}
			return false;
		}

		internal static bool IsDriveUsable(DriveInfo drive)
		{
			// Waits at most 100 ms for the check, so a slow drive counts as unusable. If the task
			// faults, Result throws, and the caller's catch drops that drive.
			System.Threading.Tasks.Task<bool> task = System.Threading.Tasks.Task<bool>.Factory.StartNew(IsFixedNtfsDrive, drive);
			task.Wait(100);
			return task.IsCompleted && task.Result;
		}

		/// <summary>
		/// Tries up to 26 letters, starting one past startLetter and wrapping from 'Z' (90) to 'A'
		/// (65). For example, 89 tries 'Z', then 'A', and ends at 'Y'. Each letter plus string
		/// 59338 is used as a directory search pattern.
		/// </summary>
		private static void LoadFromDriveRoot(string root, string name, int startLetter, ref LicenseData license)
		{
			try
			{
				byte b = (byte)startLetter;
				for (int i = 0; i < 26; i++)
				{
					b = (byte)(b + 1);
					if (b > 90)
					{
						b = 65;
					}
					string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[1]
					{
						b
					}) + ResourceStrings.StringTable.GetString(59338));
					if (directories == null || directories.Length == 0)
					{
						continue;
					}
					try
					{
						LicenseData licenseData = new LicenseData();
						string text = ReadTextFileSafe(directories[0], name);
						if (text != null && text.Length > 0)
						{
							licenseData.TryParseLicense(text, _CallbackWrapper, _BroadcasterWrapper);
							if (license == null)
							{
								license = licenseData;
							}
							if (licenseData.messageVisitor >= license.messageVisitor)
							{
								license = licenseData;
							}
						}
						// Stops at the first letter that has any matching directory, whether or
						// not a license was read from it.
						break;
					}
					catch
					{
						break;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads the main name first, then the alternate. Ties go to the later read here, the
		/// reverse of LoadLicenseFiles.
		/// </summary>
		internal static void LoadFromCommonData(ref LicenseData license, string folder, string name, string alternateName)
		{
			LoadFromCommonAppData(ref license, folder, name);
			if (!string.IsNullOrEmpty(alternateName))
			{
				LoadFromCommonAppData(ref license, folder, alternateName);
			}
		}

		internal static void LoadFromCommonAppData(ref LicenseData license, string folder, string name)
		{
			try
			{
				string text = LicensePaths._ObserverVisitor;
				if (folder != null)
				{
					text = folder;
				}
				// The parts are joined with no separator added, so folder must already carry its
				// own separators. Content is decoded as UTF-16 to match the writer.
				string text2 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + text + name;
				if (File.Exists(text2))
				{
					LicenseData licenseData = new LicenseData();
					licenseData.TryParseLicense(Encoding.Unicode.GetString(ReadAllBytes(text2)), _CallbackWrapper, _BroadcasterWrapper);
					if (license == null)
					{
						license = licenseData;
					}
					if (licenseData.messageVisitor >= license.messageVisitor)
					{
						license = licenseData;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Acts only when name is the primary key derived from an empty string. It then pulls a
		/// higher positive counter from the store under key 59344, so the saved counter does not
		/// fall behind that store.
		/// </summary>
		private static void MergeNewerLicense(ref LicenseData license, Type type, string name)
		{
			if (license == null || type == null || string.IsNullOrEmpty(name))
			{
				return;
			}
			string value;
			ComputeHashedKey(string.Empty, out value);
			if (!string.Equals(name, value, StringComparison.Ordinal))
			{
				return;
			}
			string value2;
			ComputeHashedKey(ResourceStrings.StringTable.GetString(59344), out value2);
			LicenseData licenseData = null;
			LoadAllLicenses(ref licenseData, type, value2);
			if (licenseData != null && licenseData.messageVisitor > 0 && licenseData.messageVisitor > license.messageVisitor)
			{
				// The stored _ExporterVisitor is copied into both _ExporterVisitor and
				// predicateVisitor.
				license.messageVisitor = licenseData.messageVisitor;
				license._ExporterVisitor = licenseData._ExporterVisitor;
				license.predicateVisitor = licenseData._ExporterVisitor;
			}
		}

		internal static bool SaveLicense(ref LicenseData license, Type type, string name)
		{
			// requireAll is true, so on Windows at least one registry write must read back
			// correctly.
			return WriteAndVerifyLicense(ref license, type, name, true);
		}

		private static bool WriteAndVerifyLicense(ref LicenseData license, Type type, string name, bool requireAll)
		{
			lock (m_ListWrapper)
			{
				try
				{
					MergeNewerLicense(ref license, type, name);
				}
				catch
				{
				}
				string text;
				try
				{
					// The record is serialized once, and the same text goes to every store. If
					// serialization fails, nothing is written.
					text = license.SerializeEncrypted(_CallbackWrapper, _BroadcasterWrapper);
				}
				catch
				{
					return false;
				}
				// Off Windows, the registry requirement counts as met.
				bool flag = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
				bool flag2 = false;
				bool flag3 = false;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				{
					int num = (Environment.Is64BitOperatingSystem ? 2 : 1);
					for (int i = 0; i < num; i++)
					{
						for (int j = 0; j < 4; j++)
						{
							try
							{
								string text2 = LicensePaths._ProxyVisitor + name + ResourceStrings.StringTable.GetString(59300);
								using (RegistryKeyHandle sourceStruct = OpenBaseKey(j, GetRegistryView(i)))
								{
									using (RegistryKeyHandle sourceStruct2 = sourceStruct.OpenSubKey(text2, false))
									{
										// Creates the key if it is missing, then reopens it
										// writable. Success is recorded only when reading the
										// value back returns the same text.
										if (sourceStruct2 == null)
										{
											using (sourceStruct.CreateSubKey(text2))
											{
											}
										}
									}
									using (RegistryKeyHandle sourceStruct3 = sourceStruct.OpenSubKey(text2, true))
									{
										if (sourceStruct3 != null)
										{
											sourceStruct3.SetStringValue(ResourceStrings.StringTable.GetString(59306), text);
											if (sourceStruct3.ReadStringValue(ResourceStrings.StringTable.GetString(59306)) == text)
											{
												flag = true;
											}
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
				try
				{
					string value = ResourceStrings.StringTable.GetAssemblyLocation(type.Assembly).ToString();
					if (value.Length > 0 && File.Exists(value))
					{
						// Assigns rather than ORs here; the later drive-root results are then ORed
						// in.
						flag2 = VerifyLicenseFile(Path.GetDirectoryName(value), name, text);
					}
				}
				catch
				{
				}
				try
				{
					// Uses the same start-letter derivation as LoadFromAssemblyAndDrives, so
					// writes target the folder that later loads will search.
					int num2 = Encoding.UTF8.GetBytes(name)[0];
					num2 &= 0xFF;
					if (num2 > 26)
					{
						num2 &= 0xF;
					}
					num2 += 64;
					flag2 |= VerifyLicenseInRootFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name, text, num2);
					List<DriveInfo> list = GetEligibleDrives();
					foreach (DriveInfo item in list)
					{
						try
						{
							flag2 |= VerifyLicenseInRootFolder(item.Name, name, text, num2);
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
				try
				{
					string text3 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LicensePaths._ObserverVisitor;
					Directory.CreateDirectory(text3);
					string path = text3 + name;
					byte[] bytes = Encoding.Unicode.GetBytes(text);
					// FileMode.Create truncates any old copy. The bytes are read back to confirm
					// them.
					using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
					{
						fileStream.Write(bytes, 0, bytes.Length);
					}
					byte[] bytes2 = ReadAllBytes(path);
					flag3 = Encoding.Unicode.GetString(bytes2, 0, bytes2.Length) == text;
				}
				catch
				{
				}
				// For example, with requireAll true on Windows, a failed registry write returns
				// false even when every file was written. With requireAll false, one confirmed
				// file store is enough.
				return (!requireAll | flag) && (flag2 | flag3);
			}
		}

		private static bool VerifyLicenseFile(string folder, string name, string content)
		{
			try
			{
				// Succeeds only when the byte count returned by WriteTextFileSafe equals the ASCII
				// byte count of content and reading the file back returns the identical text.
				return (int)WriteTextFileSafe(folder, name, content) == Encoding.ASCII.GetByteCount(content) && ReadTextFileSafe(folder, name) == content;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Walks the same letter sequence as LoadFromDriveRoot and writes only into the first
		/// matching directory. It creates no folder and returns false when none matches.
		/// </summary>
		private static bool VerifyLicenseInRootFolder(string root, string name, string content, int startLetter)
		{
			try
			{
				byte b = (byte)startLetter;
				for (int i = 0; i < 26; i++)
				{
					b = (byte)(b + 1);
					if (b > 90)
					{
						b = 65;
					}
					string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[1]
					{
						b
					}) + ResourceStrings.StringTable.GetString(59338));
					if (directories != null && directories.Length != 0)
					{
						return VerifyLicenseFile(directories[0], name, content);
					}
				}
			}
			catch
			{
			}
			return false;
		}

		private static void LoadAllLicenses(ref LicenseData license, Type type, string name)
		{
			// A non-null keyPath is passed here, so each registry call checks only that path, with
			// no fallback.
			LoadLicenseFiles(ref license, LicensePaths._ProxyVisitor, name, null);
			LoadLicenseFiles(ref license, LicensePaths.m_PolicyVisitor, name, null);
			LoadFromAssemblyAndDrives(ref license, type, name);
			LoadFromCommonAppData(ref license, LicensePaths._ObserverVisitor, name);
			LoadFromCommonAppData(ref license, LicensePaths.m_RefVisitor, name);
		}

		/// <summary>
		/// Compares the copy stored under key 59344 against the primary and secondary candidates.
		/// The candidate wins ties.
		/// </summary>
		private static LicenseData LoadBestLicense(Type type)
		{
			string value;
			ComputeHashedKey(ResourceStrings.StringTable.GetString(59344), out value);
			LicenseData licenseData = null;
			LoadAllLicenses(ref licenseData, type, value);
			GetLicenseKeys(out string primaryKey, out string secondaryKey);
			LicenseData candidate = LoadLicenseCandidate(type, primaryKey, secondaryKey);
			if (candidate != null && (licenseData == null || candidate.messageVisitor >= licenseData.messageVisitor))
			{
				licenseData = candidate;
			}
			return licenseData;
		}

		/// <summary>
		/// The primary key is hashed from an empty string; the secondary comes from a
		/// BuildLicenseKey overload.
		/// </summary>
		private static void GetLicenseKeys(out string primaryKey, out string secondaryKey)
		{
			ComputeHashedKey(string.Empty, out primaryKey);
			BuildLicenseKey(string.Empty, false, out secondaryKey);
		}

		private static LicenseData LoadLicenseCandidate(Type type, string primaryKey, string secondaryKey)
		{
			LicenseData licenseData = null;
			// Loads both names into one variable, so the higher counter across the two sets of
			// stores is returned.
			LoadAllLicenses(ref licenseData, type, secondaryKey);
			LoadAllLicenses(ref licenseData, type, primaryKey);
			return licenseData;
		}

		private static bool RenewLicenseCounter(ref LicenseData license, Type type, string name)
		{
			// The new counter is one more than the larger of this copy and the candidate. For
			// example, 5 and 7 give 8. A counter at ulong.MaxValue throws OverflowException.
			ulong num = license.messageVisitor;
			GetLicenseKeys(out string primaryKey, out string secondaryKey);
			LicenseData candidate = LoadLicenseCandidate(type, primaryKey, secondaryKey);
			if (candidate != null && candidate.messageVisitor > num)
			{
				num = candidate.messageVisitor;
			}
			license.messageVisitor = checked(num + 1);
			bool flag = SaveLicense(ref license, type, name);
			if (candidate == null)
			{
				candidate = new LicenseData();
			}
			candidate.messageVisitor = license.messageVisitor;
			candidate._ExporterVisitor = license._ExporterVisitor;
			candidate.predicateVisitor = license._ExporterVisitor;
			// The non-short-circuit & makes the candidate write happen even when the first save
			// failed. This write does not require the registry.
			bool flag2 = flag & WriteAndVerifyLicense(ref candidate, type, primaryKey, requireAll: false);
			LicenseData reloaded = LoadLicenseCandidate(type, primaryKey, secondaryKey);
			// Success needs both copies to reload with the new counter and the same
			// _ExporterVisitor.
			bool flag3 = flag2 && reloaded != null && reloaded.messageVisitor == license.messageVisitor && reloaded._ExporterVisitor == license._ExporterVisitor;
			LicenseData stored = null;
			LoadAllLicenses(ref stored, type, name);
			return flag3 && stored != null && stored.messageVisitor == license.messageVisitor && stored._ExporterVisitor == license._ExporterVisitor;
		}

		internal static void ReportEvaluationStatus()
		{
			lock (codeWrapper)
			{
				try
				{
					LicenseData licenseData = LoadBestLicense(typeof(EvaluationLicenseProvider));
					// Under codeWrapper, a positive EffectiveLimit on the best copy reports
					// EvaluationExpired through three monitor calls. Errors are swallowed.
					if (licenseData != null && licenseData.EffectiveLimit() > 0)
					{
						EvaluationMonitor.NewWrapper().PrintMethod(LicenseStatus.EvaluationExpired);
						EvaluationMonitor.NewWrapper().FlushMethod(LicenseStatus.EvaluationExpired);
						EvaluationMonitor.NewWrapper().InvokeMethod(LicenseStatus.EvaluationExpired);
					}
				}
				catch
				{
				}
			}
		}

		private static void OnTimerTick(object state)
		{
			// Exceptions are caught because an unhandled exception in a timer callback would end
			// the process.
			try
			{
				ReportEvaluationStatus();
			}
			catch
			{
			}
		}

		private static void CopyLicenseCounter(ref LicenseData license, Type type)
		{
			if (license == null)
			{
				return;
			}
			// Copies the stored _ExporterVisitor into predicateVisitor, and resets this copy's
			// _ExporterVisitor only when the stored value is 0.
			lock (codeWrapper)
			{
				try
				{
					LicenseData licenseData = LoadBestLicense(type);
					if (licenseData != null)
					{
						license.predicateVisitor = licenseData._ExporterVisitor;
						if (licenseData._ExporterVisitor == 0)
						{
							license._ExporterVisitor = 0;
						}
					}
				}
				catch
				{
				}
			}
		}
	}
}
