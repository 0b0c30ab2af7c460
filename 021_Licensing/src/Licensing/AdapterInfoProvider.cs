/*
 * Stores one license record in several places and reads it back by keeping the copy with the
 * highest _TagBase counter. On Windows these places are a key under each of four roots per
 * registry view; everywhere they are a directory beside the assembly, a lettered directory under
 * Documents and under each ready fixed drive, and a file under the common application data folder.
 * Initialize runs once under _PredicateInterceptor. It takes four key strings and an account value
 * from the stored record or rebuilds them, saves them back to every store and may start a 500 ms
 * timer. ValidateActivationKey compares a 29-character key group by group against the same
 * builders, and IncrementAndSaveRecord raises the counter and checks each store by reading it
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IntelliLock.Licensing;

namespace Licensing
{
	internal partial class AdapterInfoProvider : LicenseProvider
	{
		internal static void Initialize(bool force)
		{
			// The unlocked test is only a fast path. The real guard is the recheck of
			// listInterceptor inside the lock, so a call with force set still returns early once
			// initialization has already run.
			bool flag = !AdapterInfoProvider.listInterceptor || force;
			if (flag)
			{
				lock (AdapterInfoProvider._PredicateInterceptor)
				{
					flag = AdapterInfoProvider.listInterceptor;
					if (flag)
					{
						return;
					}
					// Set before any loading so that a failure further down still leaves
					// initialization marked as done and it is not retried.
					AdapterInfoProvider.listInterceptor = true;
					string name = StringResources.StringLookup.GetString(1012);
					string text = "";
					bool flag2 = false;
					AdapterInfoProvider.LicenseRecord record = null;
					try
					{
						// BuildPlainKey turns the looked-up name into the storage name used by
						// every store below. If it comes back empty, nothing after the try block
						// runs.
						AdapterInfoProvider.BuildPlainKey(name, out text);
						// The three loaders share one ref record. Each replaces it only with a
						// copy whose _TagBase is higher (or, for some stores, equal), so the
						// newest copy across registry, file system and ProgramData survives.
						AdapterInfoProvider.LoadFromRegistry(ref record, null, text);
						AdapterInfoProvider.LoadFromFileSystem(ref record, typeof(AdapterInfoProvider), text);
						AdapterInfoProvider.LoadFromProgramData(ref record, null, text);
						// The stored values are reused only on a non-forced call whose record has
						// a non-empty m_TokenizerBase. Otherwise every value is rebuilt from the
						// Build* methods below.
						bool flag3 = !force && record != null && record.m_TokenizerBase != null && record.m_TokenizerBase.Length > 0;
						if (flag3)
						{
							// Splitting on '\\' with empty entries removed gives three or four
							// parts in save order. Too few parts or bad Base64 in _ExporterBase
							// throws, the empty catch swallows it, and flag2 stays false, so the
							// values are rebuilt.
							string[] array = record.m_TokenizerBase.Split(new char[]
							{
								'\\'
							}, StringSplitOptions.RemoveEmptyEntries);
							AdapterInfoProvider.comparatorInterceptor = array[0].Trim();
							AdapterInfoProvider.m_BroadcasterInterceptor = array[1].Trim();
							AdapterInfoProvider.m_WriterInterceptor = array[2].Trim();
							bool flag4 = array.Length > 3;
							if (flag4)
							{
								AdapterInfoProvider.identifierInterceptor = array[3].Trim();
							}
							// _ExporterBase holds the account value as Base64 over UTF-16 bytes,
							// the same encoding used when it is written further down.
							AdapterInfoProvider._AccountInterceptor = Encoding.Unicode.GetString(Convert.FromBase64String(record._ExporterBase));
							flag2 = true;
						}
					}
					catch
					{
					}
					flag = string.IsNullOrEmpty(text);
					if (!flag)
					{
						// When the issuer token equals _IssuerInterceptor, any values just read
						// from the record are thrown away and the rebuild branch runs.
						bool flag5 = AdapterInfoProvider.GetIssuerToken() == AdapterInfoProvider._IssuerInterceptor;
						if (flag5)
						{
							flag2 = false;
						}
						bool flag6 = !flag2;
						if (flag6)
						{
							// All four keys are built with the same six component flags set and
							// the last argument false. ValidateActivationKey passes true for that
							// argument when it builds its comparison keys.
							AdapterInfoProvider.comparatorInterceptor = AdapterInfoProvider.BuildLicenseKeyForComparator(true, true, true, true, true, true, false);
							AdapterInfoProvider.m_BroadcasterInterceptor = AdapterInfoProvider.BuildLicenseKey(true, true, true, true, true, true, false);
							AdapterInfoProvider.m_WriterInterceptor = AdapterInfoProvider.BuildLicenseKeyForWriter(true, true, true, true, true, true, false);
							AdapterInfoProvider.identifierInterceptor = AdapterInfoProvider.BuildLicenseKeyForIdentifier(true, true, true, true, true, true, false);
							// The account value comes from the first non-empty source among
							// _SetterInterceptor, m_ModelInterceptor and systemInterceptor. If all
							// three are empty, whatever _AccountInterceptor already held is saved.
							bool flag7 = AdapterInfoProvider._SetterInterceptor != null && AdapterInfoProvider._SetterInterceptor.Length > 0;
							if (flag7)
							{
								AdapterInfoProvider._AccountInterceptor = AdapterInfoProvider._SetterInterceptor;
							}
							else
							{
								flag7 = (AdapterInfoProvider.m_ModelInterceptor != null && AdapterInfoProvider.m_ModelInterceptor.Length > 0);
								if (flag7)
								{
									AdapterInfoProvider._AccountInterceptor = AdapterInfoProvider.m_ModelInterceptor;
								}
								else
								{
									flag7 = (AdapterInfoProvider.systemInterceptor != null && AdapterInfoProvider.systemInterceptor.Length > 0);
									if (flag7)
									{
										AdapterInfoProvider._AccountInterceptor = AdapterInfoProvider.systemInterceptor;
									}
								}
							}
							bool flag8 = record == null;
							if (flag8)
							{
								record = new AdapterInfoProvider.LicenseRecord();
							}
							// This is the mirror of the split above. The saved value only parses
							// back into its four parts if the separator from entry 140 contains a
							// backslash.
							record.m_TokenizerBase = string.Concat(new string[]
							{
								AdapterInfoProvider.comparatorInterceptor,
								StringResources.StringLookup.GetString(140),
								AdapterInfoProvider.m_BroadcasterInterceptor,
								StringResources.StringLookup.GetString(140),
								AdapterInfoProvider.m_WriterInterceptor,
								StringResources.StringLookup.GetString(140),
								AdapterInfoProvider.identifierInterceptor
							});
							record._ExporterBase = Convert.ToBase64String(Encoding.Unicode.GetBytes(AdapterInfoProvider._AccountInterceptor));
							// The rebuilt values are persisted to every store at once. This call
							// re-enters _PredicateInterceptor, which works because C# lock is
							// reentrant on the same thread.
							AdapterInfoProvider.SaveRecord(ref record, typeof(AdapterInfoProvider), text);
						}
						lock (AdapterInfoProvider._PrototypeInterceptor)
						{
							// The timer and the event handler are installed at most once
							// (_MockInterceptor), and only on a non-forced call whose values came
							// from the stored record. A run that had to rebuild them does not
							// start the timer.
							bool flag9 = !force & flag2 & !AdapterInfoProvider._MockInterceptor;
							if (flag9)
							{
								AdapterInfoProvider._MockInterceptor = true;
								// The first tick comes after 500 ms and later ticks follow every
								// 500 ms. The Timer is kept in a static field so it stays
								// referenced.
								AdapterInfoProvider.CheckScheduler._GlobalContainer = new Timer(new TimerCallback(AdapterInfoProvider.CheckScheduler.OnCheckTimer), null, 500, 500);
								EvaluationMonitor.LicenseCheckFinishedHID += AdapterInfoProvider.OnLicenseCheckFinished;
							}
						}
					}
				}
			}
		}

		private static void OnLicenseCheckFinished()
		{
			// m_SingletonInterceptor makes the unsubscribe happen once, even if the event fires
			// again before removal takes effect. A failure while removing the handler is ignored.
			bool flag = !AdapterInfoProvider.m_SingletonInterceptor;
			if (flag)
			{
				AdapterInfoProvider.m_SingletonInterceptor = true;
				try
				{
					EvaluationMonitor.LicenseCheckFinishedHID -= AdapterInfoProvider.OnLicenseCheckFinished;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The result is true when the activation key is accepted. Whatever the result, the six ref
		/// flags report which component groups matched either comparison key.
		/// </summary>
		internal static bool ValidateActivationKey(int allowedMismatches, AdapterInfoProvider.ActivationRequest request, ref bool proxyMatch, ref bool repositoryMatch, ref bool processMatch, ref bool paramMatch, ref bool modelMatch, ref bool filterMatch)
		{
			proxyMatch = (repositoryMatch = (processMatch = (paramMatch = (modelMatch = (filterMatch = false)))));
			// These are built with the request's own component flags and the last argument true.
			// The writer key is the main reference, and the identifier key is accepted as an
			// alternative for each group.
			string text = AdapterInfoProvider.BuildLicenseKeyForWriter(request.proxyBase, request.repositoryBase, request.processBase, request._ParamBase, request._ModelBase, request._FilterBase, true);
			string text2 = AdapterInfoProvider.BuildLicenseKeyForIdentifier(request.proxyBase, request.repositoryBase, request.processBase, request._ParamBase, request._ModelBase, request._FilterBase, true);
			bool flag = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
			bool result;
			if (flag)
			{
				// Off Windows there is no group-by-group tolerance: the whole key must equal the
				// writer key, and then all six match flags are set together.
				result = (request.definitionBase == text);
				if (result)
				{
					proxyMatch = true;
					repositoryMatch = true;
					processMatch = true;
					paramMatch = true;
					modelMatch = true;
					filterMatch = true;
				}
			}
			else
			{
				// The layout is six 4-character groups at offsets 0, 5, 10, 15, 20 and 25, with
				// one separator between groups, giving 6×4+5 = 29. definitionBase also needs at
				// least 29 characters, or Substring throws out of this method.
				bool flag2 = text.Length == 29;
				if (flag2)
				{
					// num counts the requested components whose group matches neither key. A
					// component the request does not ask for never adds to num, but its match flag
					// is still set when its group happens to agree.
					int num = 0;
					bool flag3 = request._ModelBase;
					if (flag3)
					{
						bool flag4 = request.definitionBase.Substring(0, 4) != text.Substring(0, 4) && request.definitionBase.Substring(0, 4) != text2.Substring(0, 4);
						if (flag4)
						{
							num++;
						}
					}
					bool flag5 = request.definitionBase.Substring(0, 4) == text.Substring(0, 4) || request.definitionBase.Substring(0, 4) == text2.Substring(0, 4);
					if (flag5)
					{
						modelMatch = true;
					}
					flag3 = request.proxyBase;
					if (flag3)
					{
						bool flag4 = request.definitionBase.Substring(5, 4) != text.Substring(5, 4) && request.definitionBase.Substring(5, 4) != text2.Substring(5, 4);
						if (flag4)
						{
							num++;
						}
					}
					flag5 = (request.definitionBase.Substring(5, 4) == text.Substring(5, 4) || request.definitionBase.Substring(5, 4) == text2.Substring(5, 4));
					if (flag5)
					{
						proxyMatch = true;
					}
					flag3 = request.repositoryBase;
					if (flag3)
					{
						// The repository group at offset 10 is also accepted when IsMacRegistered
						// accepts it. Such a group neither counts as a mismatch nor leaves
						// repositoryMatch false.
						bool flag4 = request.definitionBase.Substring(10, 4) != text.Substring(10, 4) && request.definitionBase.Substring(10, 4) != text2.Substring(10, 4) && !AdapterInfoProvider.IsMacRegistered(request.definitionBase.Substring(10, 4));
						if (flag4)
						{
							num++;
						}
					}
					flag5 = (request.definitionBase.Substring(10, 4) == text.Substring(10, 4) || request.definitionBase.Substring(10, 4) == text2.Substring(10, 4));
					if (flag5)
					{
						repositoryMatch = true;
					}
					else
					{
						flag5 = AdapterInfoProvider.IsMacRegistered(request.definitionBase.Substring(10, 4));
						if (flag5)
						{
							repositoryMatch = true;
						}
					}
					flag3 = request.processBase;
					if (flag3)
					{
						bool flag4 = request.definitionBase.Substring(15, 4) != text.Substring(15, 4) && request.definitionBase.Substring(15, 4) != text2.Substring(15, 4);
						if (flag4)
						{
							num++;
						}
					}
					flag5 = (request.definitionBase.Substring(15, 4) == text.Substring(15, 4) || request.definitionBase.Substring(15, 4) == text2.Substring(15, 4));
					if (flag5)
					{
						processMatch = true;
					}
					flag3 = request._ParamBase;
					if (flag3)
					{
						// The param group at offset 20 has the same extra acceptance, through
						// IsBlocked.
						bool flag4 = request.definitionBase.Substring(20, 4) != text.Substring(20, 4) && request.definitionBase.Substring(20, 4) != text2.Substring(20, 4) && !AdapterInfoProvider.IsBlocked(request.definitionBase.Substring(20, 4));
						if (flag4)
						{
							num++;
						}
					}
					flag5 = (request.definitionBase.Substring(20, 4) == text.Substring(20, 4) || request.definitionBase.Substring(20, 4) == text2.Substring(20, 4));
					if (flag5)
					{
						paramMatch = true;
					}
					else
					{
						flag5 = AdapterInfoProvider.IsBlocked(request.definitionBase.Substring(20, 4));
						if (flag5)
						{
							paramMatch = true;
						}
					}
					flag3 = request._FilterBase;
					if (flag3)
					{
						bool flag4 = request.definitionBase.Substring(25, 4) != text.Substring(25, 4) && request.definitionBase.Substring(25, 4) != text2.Substring(25, 4);
						if (flag4)
						{
							num++;
						}
					}
					flag5 = (request.definitionBase.Substring(25, 4) == text.Substring(25, 4) || request.definitionBase.Substring(25, 4) == text2.Substring(25, 4));
					if (flag5)
					{
						filterMatch = true;
					}
					// When the mismatches exceed the request's own tolerance _ExceptionBase, the
					// count is redone against BuildLicenseKey, then against
					// BuildLicenseKeyForComparator. The retries do not change the match flags. If
					// a retry key is not 29 characters, the previous count is kept.
					flag5 = (request._ExceptionBase - num < 0);
					if (flag5)
					{
						text = AdapterInfoProvider.BuildLicenseKey(request.proxyBase, request.repositoryBase, request.processBase, request._ParamBase, request._ModelBase, request._FilterBase, true);
						flag5 = (text.Length == 29);
						if (flag5)
						{
							num = 0;
							flag3 = request._ModelBase;
							if (flag3)
							{
								bool flag4 = request.definitionBase.Substring(0, 4) != text.Substring(0, 4);
								if (flag4)
								{
									num++;
								}
							}
							flag3 = request.proxyBase;
							if (flag3)
							{
								bool flag4 = request.definitionBase.Substring(5, 4) != text.Substring(5, 4);
								if (flag4)
								{
									num++;
								}
							}
							flag3 = request.repositoryBase;
							if (flag3)
							{
								bool flag4 = request.definitionBase.Substring(10, 4) != text.Substring(10, 4);
								if (flag4)
								{
									num++;
								}
							}
							flag3 = request.processBase;
							if (flag3)
							{
								bool flag4 = request.definitionBase.Substring(15, 4) != text.Substring(15, 4);
								if (flag4)
								{
									num++;
								}
							}
							flag3 = request._ParamBase;
							if (flag3)
							{
								bool flag4 = request.definitionBase.Substring(20, 4) != text.Substring(20, 4);
								if (flag4)
								{
									num++;
								}
							}
							flag3 = request._FilterBase;
							if (flag3)
							{
								bool flag4 = request.definitionBase.Substring(25, 4) != text.Substring(25, 4);
								if (flag4)
								{
									num++;
								}
							}
						}
						flag5 = (request._ExceptionBase - num < 0);
						if (flag5)
						{
							text = AdapterInfoProvider.BuildLicenseKeyForComparator(request.proxyBase, request.repositoryBase, request.processBase, request._ParamBase, request._ModelBase, request._FilterBase, true);
							flag5 = (text.Length == 29);
							if (flag5)
							{
								num = 0;
								flag3 = request._ModelBase;
								if (flag3)
								{
									bool flag4 = request.definitionBase.Substring(0, 4) != text.Substring(0, 4);
									if (flag4)
									{
										num++;
									}
								}
								flag3 = request.proxyBase;
								if (flag3)
								{
									bool flag4 = request.definitionBase.Substring(5, 4) != text.Substring(5, 4);
									if (flag4)
									{
										num++;
									}
								}
								flag3 = request.repositoryBase;
								if (flag3)
								{
									bool flag4 = request.definitionBase.Substring(10, 4) != text.Substring(10, 4);
									if (flag4)
									{
										num++;
									}
								}
								flag3 = request.processBase;
								if (flag3)
								{
									bool flag4 = request.definitionBase.Substring(15, 4) != text.Substring(15, 4);
									if (flag4)
									{
										num++;
									}
								}
								flag3 = request._ParamBase;
								if (flag3)
								{
									bool flag4 = request.definitionBase.Substring(20, 4) != text.Substring(20, 4);
									if (flag4)
									{
										num++;
									}
								}
								flag3 = request._FilterBase;
								if (flag3)
								{
									bool flag4 = request.definitionBase.Substring(25, 4) != text.Substring(25, 4);
									if (flag4)
									{
										num++;
									}
								}
							}
							flag5 = (request._ExceptionBase - num < 0);
							if (flag5)
							{
								// As a last resort, an exact match with the fallback key clears
								// the count, unless that key equals the string from entry 952.
								text = AdapterInfoProvider.GetFallbackKey();
								bool flag4 = request.definitionBase == text && text != StringResources.StringLookup.GetString(952);
								if (flag4)
								{
									num = 0;
								}
							}
						}
					}
					// The final decision uses allowedMismatches, not _ExceptionBase. For example,
					// allowedMismatches 1 with two differing requested groups gives 1 − 2 < 0, so
					// the method returns false.
					flag5 = (allowedMismatches - num < 0);
					if (flag5)
					{
						result = false;
						return result;
					}
				}
				else
				{
					// On Windows, a writer key of the wrong length rejects the activation key
					// outright.
					result = false;
					return result;
				}
				result = true;
			}
			return result;
		}

		internal static void LoadRecordsFromRegistry(ref AdapterInfoProvider.LicenseRecord record, string basePath, string name, string alternateName)
		{
			// The alternate name is loaded first. Because LoadFromRegistry replaces only on a
			// strictly higher _TagBase, the alternate's copy wins a tie with the main name's copy.
			bool flag = alternateName != null;
			if (flag)
			{
				AdapterInfoProvider.LoadFromRegistry(ref record, basePath, alternateName);
			}
			AdapterInfoProvider.LoadFromRegistry(ref record, basePath, name);
		}

		internal static void LoadFromRegistry(ref AdapterInfoProvider.LicenseRecord record, string basePath, string name)
		{
			bool flag = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
			if (!flag)
			{
				// A 64-bit system gets two passes, one for each value GetBlockSize returns, and
				// each pass tries four roots from CreateChecker. That is up to eight places to
				// read.
				int num = Environment.Is64BitOperatingSystem ? 2 : 1;
				for (int i = 0; i < num; i++)
				{
					for (int j = 0; j < 4; j++)
					{
						try
						{
							string connectionBase = name + StringResources.StringLookup.GetString(140);
							using (AdapterInfoProvider.LicenseChecker2 rootKey = AdapterInfoProvider.CreateChecker(j, AdapterInfoProvider.GetBlockSize(i)))
							{
								// The subkey path is the base path plus the name plus the
								// separator from entry 140. With no base path, connectionBase is
								// tried first and advisorBase second. With an explicit base path
								// there is no fallback.
								string registryPathBase = (basePath ?? AdapterInfoProvider.ConfigStrings.connectionBase) + connectionBase;
								AdapterInfoProvider.LicenseChecker2 subKey;
								if (basePath == null)
								{
									subKey = rootKey.OpenSubKey(registryPathBase, false);
									bool flag2 = subKey == null;
									if (flag2)
									{
										registryPathBase = AdapterInfoProvider.ConfigStrings.advisorBase + connectionBase;
										subKey = rootKey.OpenSubKey(registryPathBase, false);
									}
								}
								else
								{
									subKey = rootKey.OpenSubKey(registryPathBase, false);
								}
								using (subKey)
								{
									bool flag2 = subKey != null;
									if (flag2)
									{
										AdapterInfoProvider.LicenseRecord loaded = new AdapterInfoProvider.LicenseRecord();
										// The stored text is read from the value named by entry
										// 1082 and decrypted with the same two values that
										// WriteRecordToAllStores encrypts with.
										loaded.DecryptLicense(subKey.ReadStringValue(StringResources.StringLookup.GetString(1082)), AdapterInfoProvider._ComposerInterceptor, AdapterInfoProvider.m_ErrorInterceptor);
										// Only a strictly newer copy replaces the current record.
										// Any exception for a root is swallowed, so the next root
										// is still tried.
										bool flag3 = record == null || loaded._TagBase > record._TagBase;
										if (flag3)
										{
											record = loaded;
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
		}

		internal static void LoadFromFileSystem(ref AdapterInfoProvider.LicenseRecord record, Type type, string name)
		{
			string text = name;
			try
			{
				// The first place checked is the directory that holds the assembly of the given
				// type. It is used only when that path is non-empty and the file exists.
				bool flag = StringResources.StringLookup.GetAssemblyPath(type.Assembly).ToString().Length > 0 && global::System.IO.File.Exists(StringResources.StringLookup.GetAssemblyPath(type.Assembly).ToString());
				if (flag)
				{
					AdapterInfoProvider.LicenseRecord loaded = new AdapterInfoProvider.LicenseRecord();
					string text2 = AdapterInfoProvider.TryReadSecret(Path.GetDirectoryName(StringResources.StringLookup.GetAssemblyPath(type.Assembly).ToString()), text);
					bool flag2 = text2 != null && text2.Length > 0;
					if (flag2)
					{
						loaded.DecryptLicense(text2, AdapterInfoProvider._ComposerInterceptor, AdapterInfoProvider.m_ErrorInterceptor);
						bool flag3 = record == null;
						if (flag3)
						{
							record = loaded;
						}
						// After the null case above, this compares the loaded record with itself,
						// so it only matters when a record already existed. There a strictly newer
						// copy wins.
						flag3 = (loaded._TagBase > record._TagBase);
						if (flag3)
						{
							record = loaded;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				// Derives a starting byte from the first UTF-8 byte of the name. A byte above 26
				// keeps only its low four bits, and then 64 is added. For a name starting with 'A'
				// (65): 65 & 15 = 1, and 1 + 64 = 65. An empty name throws here and the drive
				// search is skipped.
				int num = (int)Encoding.UTF8.GetBytes(text)[0];
				num &= 255;
				bool flag = num > 26;
				if (flag)
				{
					num &= 15;
				}
				num += 64;
				// Documents is searched first, then the root of every drive GetFixedDrives
				// returns. A failure on one drive does not stop the others.
				AdapterInfoProvider.LoadFromDriveRoot(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), text, num, ref record);
				foreach (DriveInfo current in AdapterInfoProvider.GetFixedDrives())
				{
					try
					{
						AdapterInfoProvider.LoadFromDriveRoot(current.Name, text, num, ref record);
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

		internal static List<DriveInfo> GetFixedDrives()
		{
			// The drive list is built once and cached in m_InitializerInterceptor. Later calls
			// return that same list, even if drives are added or removed afterwards.
			bool flag = AdapterInfoProvider.ruleInterceptor;
			List<DriveInfo> result;
			if (flag)
			{
				result = AdapterInfoProvider.m_InitializerInterceptor;
			}
			else
			{
				AdapterInfoProvider.ruleInterceptor = true;
				DriveInfo[] drives = DriveInfo.GetDrives();
				for (int i = 0; i < drives.Length; i++)
				{
					DriveInfo drive = drives[i];
					try
					{
						// A drive is kept only if its readiness check finishes within the timeout
						// and returns true. A drive that throws is skipped.
						bool flag2 = AdapterInfoProvider.IsDriveReadyWithTimeout(drive);
						if (flag2)
						{
							AdapterInfoProvider.m_InitializerInterceptor.Add(drive);
						}
					}
					catch
					{
					}
				}
				result = AdapterInfoProvider.m_InitializerInterceptor;
			}
			return result;
		}

		internal static bool IsReadyFixedDrive(object state)
		{
			DriveInfo driveInfo = (DriveInfo)state;
			// The format and the upper-cased DriveType must both equal looked-up strings (1088 and
			// 1100). IsReady is checked first, so the format of a drive that is not ready is never
			// queried.
			bool flag = driveInfo.IsReady && driveInfo.DriveFormat == StringResources.StringLookup.GetString(1088);
			if (flag)
			{
				flag = (driveInfo.DriveType.ToString().ToUpper() == StringResources.StringLookup.GetString(1100));
				if (flag)
				{
					return true;
				}
			}
			return false;
		}

		internal static bool IsDriveReadyWithTimeout(DriveInfo drive)
		{
			Task<bool> task = Task<bool>.Factory.StartNew((object state) => AdapterInfoProvider.IsReadyFixedDrive(state), drive);
			// Waits at most 100 ms, so a slow drive cannot stall the scan. A drive that takes
			// longer counts as not ready, and its task keeps running in the background.
			task.Wait(100);
			return task.IsCompleted && task.Result;
		}

		private static void LoadFromDriveRoot(string root, string name, int seed, ref AdapterInfoProvider.LicenseRecord record)
		{
			try
			{
				// Each pass adds one before use, so the letters tried begin just after the seed.
				// Above 90 ('Z') the letter wraps to 65 ('A'). For a seed of 65, 'B' through 'Z'
				// are tried, then 'A': 26 letters in all.
				byte b = (byte)seed;
				for (int i = 0; i < 26; i++)
				{
					b += 1;
					bool flag = b > 90;
					if (flag)
					{
						b = 65;
					}
					// The pattern is the letter followed by the suffix from entry 1114. Only
					// directories[0] of the first letter with any match is read.
					string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[]
					{
						b
					}) + StringResources.StringLookup.GetString(1114));
					bool flag2 = directories != null && directories.Length != 0;
					if (flag2)
					{
						try
						{
							AdapterInfoProvider.LicenseRecord loaded = new AdapterInfoProvider.LicenseRecord();
							string text = AdapterInfoProvider.TryReadSecret(directories[0], name);
							bool flag3 = text != null && text.Length > 0;
							if (flag3)
							{
								loaded.DecryptLicense(text, AdapterInfoProvider._ComposerInterceptor, AdapterInfoProvider.m_ErrorInterceptor);
								bool flag4 = record == null;
								if (flag4)
								{
									record = loaded;
								}
								// Here a tie goes to the copy just loaded (>=), unlike the
								// registry and assembly-directory loaders, which need a strictly
								// higher _TagBase.
								flag4 = (loaded._TagBase >= record._TagBase);
								if (flag4)
								{
									record = loaded;
								}
							}
						}
						catch
						{
						}
						// The search stops at the first letter with a matching directory, whether
						// or not its read succeeded.
						break;
					}
				}
			}
			catch
			{
			}
		}

		internal static void LoadFromProgramDataFiles(ref AdapterInfoProvider.LicenseRecord record, string folder, string name, string alternateName)
		{
			// The primary name is read before the alternate, the reverse of
			// LoadRecordsFromRegistry. With ties going to the later copy here, the alternate wins
			// a tie.
			AdapterInfoProvider.LoadFromProgramData(ref record, folder, name);
			bool flag = !string.IsNullOrEmpty(alternateName);
			if (flag)
			{
				AdapterInfoProvider.LoadFromProgramData(ref record, folder, alternateName);
			}
		}

		internal static void LoadFromProgramData(ref AdapterInfoProvider.LicenseRecord record, string folder, string name)
		{
			try
			{
				string text = AdapterInfoProvider.ConfigStrings._MappingBase;
				bool flag = folder != null;
				if (flag)
				{
					text = folder;
				}
				// The parts are joined by plain concatenation, so the folder strings must carry
				// their own path separators. _MappingBase is used when no folder is passed.
				string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + text + name;
				bool flag2 = File.Exists(path);
				if (flag2)
				{
					AdapterInfoProvider.LicenseRecord loaded = new AdapterInfoProvider.LicenseRecord();
					// The file holds UTF-16 text, matching what WriteRecordToAllStores writes.
					loaded.DecryptLicense(Encoding.Unicode.GetString(AdapterInfoProvider.ReadFileBytes(path)), AdapterInfoProvider._ComposerInterceptor, AdapterInfoProvider.m_ErrorInterceptor);
					bool flag3 = record == null;
					if (flag3)
					{
						record = loaded;
					}
					flag3 = (loaded._TagBase >= record._TagBase);
					if (flag3)
					{
						record = loaded;
					}
				}
			}
			catch
			{
			}
		}

		private static void SyncRecordFromRegistry(ref AdapterInfoProvider.LicenseRecord record, Type type, string name)
		{
			bool flag;
			// Runs only for a non-null record and type, and only when the name equals the storage
			// name built from an empty string, as GetStorageNames returns it for its primary name.
			if (record != null && !(type == null))
			{
				flag = string.IsNullOrEmpty(name);
				if (!flag)
				{
					string text;
					AdapterInfoProvider.BuildPlainKey(string.Empty, out text);
					flag = string.Equals(name, text, StringComparison.Ordinal);
					if (flag)
					{
						string text2;
						AdapterInfoProvider.BuildPlainKey(StringResources.StringLookup.GetString(1120), out text2);
						AdapterInfoProvider.LicenseRecord stored = null;
						AdapterInfoProvider.LoadAllRecords(ref stored, type, text2);
						// Only the counter and the _GetterBase value move across. They are taken
						// from the record stored under the entry-1120 name, and only when its
						// counter is positive and ahead of this record's. Both _GetterBase and
						// m_SystemBase receive the stored _GetterBase.
						bool flag2 = stored != null && stored._TagBase > 0uL && stored._TagBase > record._TagBase;
						if (flag2)
						{
							record._TagBase = stored._TagBase;
							record._GetterBase = stored._GetterBase;
							record.m_SystemBase = stored._GetterBase;
						}
					}
				}
			}
		}

		internal static bool SaveRecord(ref AdapterInfoProvider.LicenseRecord record, Type type, string name)
		{
			return AdapterInfoProvider.WriteRecordToAllStores(ref record, type, name, true);
		}

		private static bool WriteRecordToAllStores(ref AdapterInfoProvider.LicenseRecord record, Type type, string name, bool requireAll)
		{
			bool result;
			// This is the same lock Initialize holds, so writes never interleave with
			// initialization. Reentrancy lets Initialize call in here while it holds the lock.
			lock (AdapterInfoProvider._PredicateInterceptor)
			{
				try
				{
					AdapterInfoProvider.SyncRecordFromRegistry(ref record, type, name);
				}
				catch
				{
				}
				string text;
				try
				{
					// If encryption fails, nothing is written to any store and the method returns
					// false.
					text = record.EncryptLicense(AdapterInfoProvider._ComposerInterceptor, AdapterInfoProvider.m_ErrorInterceptor);
				}
				catch
				{
					result = false;
					return result;
				}
				// Off Windows, the registry requirement is treated as met from the start, since
				// there is no registry pass.
				bool flag = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
				bool flag2 = false;
				bool flag3 = false;
				bool flag4 = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
				if (flag4)
				{
					int num = Environment.Is64BitOperatingSystem ? 2 : 1;
					for (int i = 0; i < num; i++)
					{
						for (int j = 0; j < 4; j++)
						{
							try
							{
								// Writes always go under connectionBase, never advisorBase, even
								// though the readers fall back to advisorBase.
								string connectionBase = AdapterInfoProvider.ConfigStrings.connectionBase + name + StringResources.StringLookup.GetString(140);
								using (AdapterInfoProvider.LicenseChecker2 rootKey = AdapterInfoProvider.CreateChecker(j, AdapterInfoProvider.GetBlockSize(i)))
								{
									using (AdapterInfoProvider.LicenseChecker2 existingKey = rootKey.OpenSubKey(connectionBase, false))
									{
										bool flag5 = existingKey == null;
										if (flag5)
										{
											// Creates the key only when it is missing. The
											// writable open below then succeeds for both new and
											// existing keys.
											using (rootKey.CreateSubKey(connectionBase))
											{
											}
										}
									}
									using (AdapterInfoProvider.LicenseChecker2 writableKey = rootKey.OpenSubKey(connectionBase, true))
									{
										bool flag5 = writableKey != null;
										if (flag5)
										{
											writableKey.WriteStringValue(StringResources.StringLookup.GetString(1082), text);
											// A registry store counts as written only if reading
											// the value back returns the same text. One successful
											// root is enough.
											bool flag6 = writableKey.ReadStringValue(StringResources.StringLookup.GetString(1082)) == text;
											if (flag6)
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
					string text2 = StringResources.StringLookup.GetAssemblyPath(type.Assembly).ToString();
					bool flag7 = text2.Length > 0 && global::System.IO.File.Exists(text2);
					if (flag7)
					{
						flag2 = AdapterInfoProvider.VerifyRegistryValue(Path.GetDirectoryName(text2), name, text);
					}
				}
				catch
				{
				}
				try
				{
					// Uses the same starting-letter derivation as LoadFromFileSystem, so writes
					// land in the directories the readers search.
					int num2 = (int)Encoding.UTF8.GetBytes(name)[0];
					num2 &= 255;
					bool flag7 = num2 > 26;
					if (flag7)
					{
						num2 &= 15;
					}
					num2 += 64;
					// Only lettered directories that already exist receive a copy, because the
					// drive path never creates one.
					flag2 |= AdapterInfoProvider.VerifyDriveValue(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name, text, num2);
					foreach (DriveInfo current in AdapterInfoProvider.GetFixedDrives())
					{
						try
						{
							flag2 |= AdapterInfoProvider.VerifyDriveValue(current.Name, name, text, num2);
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
					string text3 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + AdapterInfoProvider.ConfigStrings._MappingBase;
					// Unlike the drive stores, the ProgramData folder is created on demand, and
					// the file is overwritten each time.
					Directory.CreateDirectory(text3);
					string path = text3 + name;
					byte[] bytes = Encoding.Unicode.GetBytes(text);
					using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
					{
						fileStream.Write(bytes, 0, bytes.Length);
					}
					byte[] bytes2 = AdapterInfoProvider.ReadFileBytes(path);
					flag3 = (Encoding.Unicode.GetString(bytes2, 0, bytes2.Length) == text);
				}
				catch
				{
				}
				// The result needs the registry (when requireAll is set) and at least one of the
				// file stores. For example, with requireAll false and only the ProgramData write
				// verified, the result is true.
				result = ((!requireAll | flag) && (flag2 | flag3));
			}
			return result;
		}

		private static bool VerifyRegistryValue(string directory, string name, string value)
		{
			try
			{
				// Succeeds when TryWriteSecret reports the ASCII byte count of the value and the
				// secret then reads back unchanged.
				return (int)AdapterInfoProvider.TryWriteSecret(directory, name, value) == Encoding.ASCII.GetByteCount(value) && AdapterInfoProvider.TryReadSecret(directory, name) == value;
			}
			catch
			{
			}
			return false;
		}

		private static bool VerifyDriveValue(string root, string name, string value, int seed)
		{
			try
			{
				byte b = (byte)seed;
				for (int i = 0; i < 26; i++)
				{
					b += 1;
					bool flag = b > 90;
					if (flag)
					{
						b = 65;
					}
					string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[]
					{
						b
					}) + StringResources.StringLookup.GetString(1114));
					bool flag2 = directories != null && directories.Length != 0;
					if (flag2)
					{
						// Only the first matching directory of the first letter that has one is
						// tried. The outcome there is the result.
						return AdapterInfoProvider.VerifyRegistryValue(directories[0], name, value);
					}
				}
			}
			catch
			{
			}
			return false;
		}

		private static void LoadAllRecords(ref AdapterInfoProvider.LicenseRecord record, Type type, string name)
		{
			// Searches the same stores as Initialize, plus advisorBase in the registry and the
			// m_IssuerBase folder in ProgramData, all feeding one running newest-wins record.
			AdapterInfoProvider.LoadRecordsFromRegistry(ref record, AdapterInfoProvider.ConfigStrings.connectionBase, name, null);
			AdapterInfoProvider.LoadRecordsFromRegistry(ref record, AdapterInfoProvider.ConfigStrings.advisorBase, name, null);
			AdapterInfoProvider.LoadFromFileSystem(ref record, type, name);
			AdapterInfoProvider.LoadFromProgramData(ref record, AdapterInfoProvider.ConfigStrings._MappingBase, name);
			AdapterInfoProvider.LoadFromProgramData(ref record, AdapterInfoProvider.ConfigStrings.m_IssuerBase, name);
		}

		private static AdapterInfoProvider.LicenseRecord LoadCurrentRecord(Type type)
		{
			string text;
			AdapterInfoProvider.BuildPlainKey(StringResources.StringLookup.GetString(1120), out text);
			AdapterInfoProvider.LicenseRecord record = null;
			AdapterInfoProvider.LoadAllRecords(ref record, type, text);
			string text2;
			string text3;
			AdapterInfoProvider.GetStorageNames(out text2, out text3);
			// The newest copy under the two storage names replaces the entry-1120 record when its
			// counter is equal or higher.
			AdapterInfoProvider.LicenseRecord newest = AdapterInfoProvider.LoadNewestRecord(type, text2, text3);
			bool flag = newest != null;
			if (flag)
			{
				bool flag2 = record == null || newest._TagBase >= record._TagBase;
				if (flag2)
				{
					record = newest;
				}
			}
			return record;
		}

		private static void GetStorageNames(out string primaryName, out string secondaryName)
		{
			AdapterInfoProvider.BuildPlainKey(string.Empty, out primaryName);
			AdapterInfoProvider.BuildKeyCore(string.Empty, false, out secondaryName);
		}

		private static AdapterInfoProvider.LicenseRecord LoadNewestRecord(Type type, string primaryName, string secondaryName)
		{
			AdapterInfoProvider.LicenseRecord record = null;
			// The secondary name is loaded before the primary, so each loader's tie rule decides
			// between the two.
			AdapterInfoProvider.LoadAllRecords(ref record, type, secondaryName);
			AdapterInfoProvider.LoadAllRecords(ref record, type, primaryName);
			return record;
		}

		private static bool IncrementAndSaveRecord(ref AdapterInfoProvider.LicenseRecord record, Type type, string name)
		{
			// The new counter is one past the larger of this record's counter and the shared
			// record's. For example, 4 and 7 give 8. A counter at ulong.MaxValue throws
			// OverflowException instead of wrapping.
			ulong num = record._TagBase;
			string text;
			string text2;
			AdapterInfoProvider.GetStorageNames(out text, out text2);
			AdapterInfoProvider.LicenseRecord shared = AdapterInfoProvider.LoadNewestRecord(type, text, text2);
			bool flag = shared != null && shared._TagBase > num;
			if (flag)
			{
				num = shared._TagBase;
			}
			record._TagBase = checked(num + 1uL);
			bool flag2 = AdapterInfoProvider.SaveRecord(ref record, type, name);
			bool flag3 = shared == null;
			if (flag3)
			{
				shared = new AdapterInfoProvider.LicenseRecord();
			}
			// The shared record under the primary name is given the same counter and _GetterBase.
			// Its write uses requireAll false, so the registry may fail as long as a file store
			// succeeds.
			shared._TagBase = record._TagBase;
			shared._GetterBase = record._GetterBase;
			shared.m_SystemBase = record._GetterBase;
			bool flag4 = flag2 & AdapterInfoProvider.WriteRecordToAllStores(ref shared, type, text, false);
			AdapterInfoProvider.LicenseRecord reloadedShared = AdapterInfoProvider.LoadNewestRecord(type, text, text2);
			// Both the shared record and this name's record are reloaded from the stores. Success
			// requires that both report the new counter and _GetterBase.
			bool flag5 = flag4 & (reloadedShared != null && reloadedShared._TagBase == record._TagBase && reloadedShared._GetterBase == record._GetterBase);
			AdapterInfoProvider.LicenseRecord reloaded = null;
			AdapterInfoProvider.LoadAllRecords(ref reloaded, type, name);
			return flag5 && reloaded != null && reloaded._TagBase == record._TagBase && reloaded._GetterBase == record._GetterBase;
		}

		internal static void CheckLicenseStatus()
		{
			lock (AdapterInfoProvider.stateInterceptor)
			{
				try
				{
					AdapterInfoProvider.LicenseRecord record = AdapterInfoProvider.LoadCurrentRecord(typeof(AdapterInfoProvider));
					// Whenever the current record's EffectiveLevel is positive, Deactivated is
					// reported to each of three targets on EvaluationMonitor.CallInterceptor().
					// Any failure is swallowed.
					bool flag = record != null && record.EffectiveLevel() > 0;
					if (flag)
					{
						EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.Deactivated);
						EvaluationMonitor.CallInterceptor().ConnectCreator(LicenseStatus.Deactivated);
						EvaluationMonitor.CallInterceptor().ComputeCreator(LicenseStatus.Deactivated);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Wraps CheckLicenseStatus in a TimerCallback shape and swallows exceptions, so a timer
		/// thread never sees one.
		/// </summary>
		private static void OnTimerTick(object state)
		{
			try
			{
				AdapterInfoProvider.CheckLicenseStatus();
			}
			catch
			{
			}
		}

		private static void RefreshRecordState(ref AdapterInfoProvider.LicenseRecord record, Type type)
		{
			bool flag = record == null;
			if (!flag)
			{
				lock (AdapterInfoProvider.stateInterceptor)
				{
					try
					{
						AdapterInfoProvider.LicenseRecord current = AdapterInfoProvider.LoadCurrentRecord(type);
						bool flag2 = current != null;
						if (flag2)
						{
							// m_SystemBase always takes the stored _GetterBase. _GetterBase itself
							// is only cleared to zero when the stored value is zero, and is
							// otherwise left as it was.
							record.m_SystemBase = current._GetterBase;
							bool flag3 = current._GetterBase == 0;
							if (flag3)
							{
								record._GetterBase = 0;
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
}
