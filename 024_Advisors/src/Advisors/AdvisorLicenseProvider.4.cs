/*
 * Builds the identifying text the license provider works with: assembly attribute values, the path
 * of the entry executable, and machine keys made from hashes of hardware or platform values.
 * ComputeWindowsKey and the Windows path of GetMachineKey build a key from six segments. Each
 * segment is two bytes of a hash, written with a shared format string. Segments are joined by a
 * looked-up separator. Both lock on _CallbackIssuer. GetMachineKey's non-Windows path caches its
 * key in static fields that later calls return at once. CopyServiceRegistry and GetEntryLocation
 * swallow failures, so callers get the license unchanged or an empty string rather than an
 * exception.
 */
#pragma warning disable IDE1006

using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Advisors
{
	internal partial class AdvisorLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Copies the service registry state of the record resolved for the given type onto the license.
		/// </summary>
		/// <param name="license">License to update.</param>
		/// <param name="type">Type for which the record is resolved.</param>
		private static void CopyServiceRegistry(ref LicenseClock license, Type type)
		{
			// A null license leaves nothing to update, so the method returns before taking the
			// lock.
			if (license == null) return;

			// Resolving the record and writing the license happen under m_AnnotationIssuer, so
			// other code locking the same object never sees one field written and the other not
			// yet.
			lock (m_AnnotationIssuer)
			{
				try
				{

					LicenseClock r = ResolveRecord(type);
					if (r != null)
					{
						// The record's value always goes to m_ErrorRegistry. The license's own
						// serviceRegistry is touched only when that value is zero, and then it is
						// cleared as well; a nonzero value leaves it as it was.
						license.m_ErrorRegistry = r.serviceRegistry;
						if (r.serviceRegistry == 0)
						{
							license.serviceRegistry = 0;
						}
					}

				}
				catch
				{
					// Any exception, from ResolveRecord or the writes, is dropped. The license
					// keeps whatever was written before the failure.
					return;
				}
			}
		}


		/// <summary>
		/// Gets the value of the requested assembly attribute as text.
		/// </summary>
		/// <param name="assembly">Instance of <see cref="Assembly"/> to consider.</param>
		/// <param name="type">Provided type for which to get information.</param>
		private string GetAssemblyAttribute(Assembly assembly, Type type)
		{
			// Each branch reads the first attribute of exactly that type, with inherit false. When
			// the assembly lacks it, the [0] index throws, and the catch turns that into an empty
			// string.
			try
			{
				if (type == typeof(AssemblyCompanyAttribute))
				{
					return ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(type, false)[0]).Company.ToString();
				}

				if (type == typeof(AssemblyCopyrightAttribute))
				{
					return ((AssemblyCopyrightAttribute)assembly.GetCustomAttributes(type, false)[0]).Copyright.ToString();
				}

				if (type == typeof(AssemblyDescriptionAttribute))
				{
					return ((AssemblyDescriptionAttribute)assembly.GetCustomAttributes(type, false)[0]).Description.ToString();
				}

				if (type == typeof(AssemblyProductAttribute))
				{
					return ((AssemblyProductAttribute)assembly.GetCustomAttributes(type, false)[0]).Product.ToString();
				}

				if (type == typeof(AssemblyTitleAttribute))
				{
					return ((AssemblyTitleAttribute)assembly.GetCustomAttributes(type, false)[0]).Title.ToString();
				}

				if (type == typeof(AssemblyTrademarkAttribute))
				{
					return ((AssemblyTrademarkAttribute)assembly.GetCustomAttributes(type, false)[0]).Trademark.ToString();
				}

				if (type == typeof(AssemblyFileVersionAttribute))
				{
					if (!(assembly.GetCustomAttributes(type, false)[0] is AssemblyFileVersionAttribute attribute))
						return GetAssemblyAttribute(assembly, typeof(AssemblyFileVersionAttribute));
					// Both looked-up substrings are removed from the version text before it is
					// returned, so the attribute form and the AssemblyVersion form below come out
					// the same way.
					return attribute.Version.ToString().Replace(Resources2.StringLookup.GetString(2038), "").Replace(Resources2.StringLookup.GetString(2046), "");
				}

				if (type == typeof(AssemblyVersionAttribute))
				{
					// This version comes from the assembly name, not from an attribute, so it
					// exists even when no version attribute is declared.
					return assembly.GetName().Version.ToString().Replace(Resources2.StringLookup.GetString(2038), "").Replace(Resources2.StringLookup.GetString(2046), "");
				}

				if (type == typeof(AssemblyName))
				{
					return assembly.GetName().Name;
				}
			}
			catch
			{
				return "";
			}

			// A type not listed above falls through to an empty string, the same result as a
			// failure.
			return "";
		}


		internal static void ShowWindowsMessage(string message)
		{
			// On other platforms nothing is shown. On Windows the box has no owner window, an
			// empty caption and style 0, which is a plain OK box.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				MessageBox(System.IntPtr.Zero, message, "", 0);
			}
		}

		internal static void ShowMessage(string message)
		{
		}


		/// <summary>
		/// Gets the location of the entry executable.
		/// </summary>
		/// <returns>A string representing the location of the executable.</returns>
		private static string GetEntryLocation()
		{
			try
			{
				// The path is computed once and kept in _WatcherAdvisor. If computing it throws,
				// the catch returns an empty string and the field stays null, so the next call
				// tries again.
				if (_WatcherAdvisor == null)
				{
					Assembly entryAssembly = Assembly.GetEntryAssembly();

					// GetEntryAssembly returns null when the process was started by unmanaged
					// code, so the path is asked of the operating system instead.
					if (entryAssembly == null)
					{
						try
						{
							const int MaximumFileNameLength = 260;
							StringBuilder builder = new StringBuilder(MaximumFileNameLength);
							// A null module handle asks for the file of the current process's
							// executable, into a buffer of 260 characters. GetFullPath then
							// normalizes the result.
							GetModuleFileName(IntPtr.Zero, builder, builder.Capacity);
							_WatcherAdvisor = System.IO.Path.GetFullPath(builder.ToString());
						}
						catch
						{
							string modulePath = entryAssembly.EscapedCodeBase;
							Uri url = new Uri(modulePath);
							if (url.Scheme == Resources2.StringLookup.GetString(2062))
							{
								_WatcherAdvisor = UriToLocalPath(modulePath);
							}
							else
							{
								_WatcherAdvisor = url.ToString();
							}
						}
					}
					else
					{
						// The escaped code base is a URI. When its scheme equals the looked-up
						// string it is turned into a local path; otherwise the URI text itself is
						// kept.
						string modulePath = entryAssembly.EscapedCodeBase;
						Uri url = new Uri(modulePath);
						if (url.Scheme == Resources2.StringLookup.GetString(2062))
						{
							_WatcherAdvisor = UriToLocalPath(modulePath);
						}
						else
						{
							_WatcherAdvisor = url.ToString();
						}

					}

				}

				return _WatcherAdvisor;
			}
			catch
			{
				return "";
			}
		}

		internal static string UriToLocalPath(string modulePath)
		{
			var uri = new Uri(modulePath);
			return uri.LocalPath + uri.Fragment;
		}



		/// <summary>
		/// Generates a license key.
		/// </summary>
		/// <returns>The license key.</returns>
		internal static string ComputeWindowsKey(bool isNameLicensed, bool isLastNameLicensed, bool isEmailLicensed, bool isUrlLicensed, bool isIpLicensed, bool containsMacAddress, bool ignoreOS)
		{
			// Off Windows the whole computation is handed to BuildImportedLicenseKey with the same
			// arguments.
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				return BuildImportedLicenseKey(isNameLicensed, isLastNameLicensed, isEmailLicensed, isUrlLicensed, isIpLicensed, containsMacAddress, ignoreOS);
			}
			else
			{
				// _CallbackIssuer is also taken by GetMachineKey's Windows path, so the two key
				// builds never run at the same time.
				lock (_CallbackIssuer)
				{
					string key = "";

					// isIpLicensed chooses the GetUuid hash for the first segment, using bytes 3
					// and 11, followed by the separator.
					if (isIpLicensed)
					{
						byte[] macBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetUuid()));
						key = macBytes[3].ToString(Resources2.StringLookup.GetString(2074));
						key += macBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}
					else
					{
						// When the flag is off, the first segment is a fixed looked-up string.
						// Every filler segment after it is hashed from the key so far, so it
						// starts from this constant.
						key = Resources2.StringLookup.GetString(2082);
					}

					// isNameLicensed feeds GetSerialNumber, isLastNameLicensed feeds
					// LoadMacAddress, isEmailLicensed feeds GetCpuId and isUrlLicensed feeds
					// GetKey. A source that is switched on always uses bytes 3 and 11.
					if (isNameLicensed)
					{
						byte[] nameBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetSerialNumber()));
						key += nameBytes[3].ToString(Resources2.StringLookup.GetString(2074));
						key += nameBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}
					else
					{
						// A source that is switched off still adds a segment, hashed from the key
						// built so far. The segment count stays at six, and this filler changes
						// whenever an earlier segment does. Each position picks its own byte pair:
						// 6/7, 15/7, 2/14, 1/9 and 6/8.
						byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
						key += skipBytes[6].ToString(Resources2.StringLookup.GetString(2074));
						key += skipBytes[7].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}

					if (isLastNameLicensed)
					{
						byte[] lastNameBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadMacAddress()));
						key += lastNameBytes[3].ToString(Resources2.StringLookup.GetString(2074));
						key += lastNameBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}
					else
					{
						byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
						key += skipBytes[15].ToString(Resources2.StringLookup.GetString(2074));
						key += skipBytes[7].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}

					if (isEmailLicensed)
					{
						byte[] emailBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetCpuId()));
						key += emailBytes[3].ToString(Resources2.StringLookup.GetString(2074));
						key += emailBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}
					else
					{
						byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
						key += skipBytes[2].ToString(Resources2.StringLookup.GetString(2074));
						key += skipBytes[14].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}

					if (isUrlLicensed)
					{
						byte[] urlBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetKey()));
						key += urlBytes[3].ToString(Resources2.StringLookup.GetString(2074));
						key += urlBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}
					else
					{
						byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
						key += skipBytes[1].ToString(Resources2.StringLookup.GetString(2074));
						key += skipBytes[9].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
					}

					// containsMacAddress chooses the GetDiskSerial hash. This last segment gets no
					// separator, so the key is six segments joined by five separators.
					if (containsMacAddress)
					{
						byte[] ipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetDiskSerial()));
						key += ipBytes[3].ToString(Resources2.StringLookup.GetString(2074));
						key += ipBytes[11].ToString(Resources2.StringLookup.GetString(2074));
					}
					else
					{
						byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
						key += skipBytes[6].ToString(Resources2.StringLookup.GetString(2074));
						key += skipBytes[8].ToString(Resources2.StringLookup.GetString(2074));
					}

					return key;
				}
			}
		}


		internal static string GetMachineKey(bool isNameLicensed, bool isLastNameLicensed, bool isEmailLicensed, bool isUrlLicensed, bool isIpLicensed, bool containsMacAddress, bool ignoreOS)
		{
			// Once m_ManagerAdvisor is set, the stored key is returned at once and every argument
			// is ignored.
			if (m_ManagerAdvisor)
			{
				return m_TemplateAdvisor;
			}

			string text = "";
			// The source text depends on the platform: the macOS serial number; on Linux, the
			// first of two looked-up files that has content; on other non-Windows systems, one
			// file. On Windows the text stays empty and is not used.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				text = MacPlatformInfo.GetSerialNumber();
			}
			else
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
				{
					var path = Resources2.StringLookup.GetString(2096);
					if (File.Exists(path))
						text = File.ReadAllText(path);

					// ReadAllText on an empty file also gives length 0, so an empty first file
					// falls through to the second file. If both are missing or empty, a looked-up
					// constant is used, so the hash input is never empty.
					if (text.Length == 0)
					{
						path = Resources2.StringLookup.GetString(2148);
						if (File.Exists(path))
							text = File.ReadAllText(path);
					}

					if (text.Length == 0)
					{
						text = Resources2.StringLookup.GetString(2182);
					}

				}
				else
				{
					if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						var path = Resources2.StringLookup.GetString(2204);
						if (System.IO.File.Exists(path))
							text = File.ReadAllText(path);

						if (text.Length == 0)
						{
							text = Resources2.StringLookup.GetString(2182);
						}
					}

				}

			}

			// On non-Windows systems the flags are ignored. All six segments come from the one
			// source text, so the key depends only on that text.
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{

				// The first segment uses bytes 3 and 11 of the hash of the bare text. Each later
				// segment uses bytes 6 and 8 of the hash of the text plus its own looked-up
				// suffix, so no two segments hash the same input.
				byte[] winIDPartBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				string winIDPart = winIDPartBytes[3].ToString(Resources2.StringLookup.GetString(2074)) + winIDPartBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);

				byte[] nameBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + Resources2.StringLookup.GetString(2230)));
				string namePart = winIDPart + nameBytes[6].ToString(Resources2.StringLookup.GetString(2074)) + nameBytes[8].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);

				byte[] urlBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + Resources2.StringLookup.GetString(2236)));
				string urlPart = namePart + urlBytes[6].ToString(Resources2.StringLookup.GetString(2074)) + urlBytes[8].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);

				byte[] lastNameBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + Resources2.StringLookup.GetString(2242)));
				string lastNamePart = urlPart + lastNameBytes[6].ToString(Resources2.StringLookup.GetString(2074)) + lastNameBytes[8].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);

				byte[] emailBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + Resources2.StringLookup.GetString(2248)));
				string emailPart = lastNamePart + emailBytes[6].ToString(Resources2.StringLookup.GetString(2074)) + emailBytes[8].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				byte[] ipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + Resources2.StringLookup.GetString(2254)));
				m_TemplateAdvisor = emailPart + ipBytes[6].ToString(Resources2.StringLookup.GetString(2074)) + ipBytes[8].ToString(Resources2.StringLookup.GetString(2074));
				// The suffixed source strings are stored in static fields, each set together with
				// a flag set to true. m_ManagerAdvisor is set last, after m_TemplateAdvisor holds
				// the key, so the cache check at the top never returns before the value is ready.
				connectionAdvisor = true;
				m_MessageAdvisor = text + Resources2.StringLookup.GetString(2230);
				m_AttributeAdvisor = true;
				_RegAdvisor = text + Resources2.StringLookup.GetString(2254);
				_IdentifierAdvisor = true;
				exceptionAdvisor = text + Resources2.StringLookup.GetString(2236);
				parserAdvisor = true;
				serverAdvisor = exceptionAdvisor;
				m_ProcessAdvisor = true;
				_DatabaseAdvisor = exceptionAdvisor;
				m_WorkerAdvisor = true;
				m_InterceptorAdvisor = exceptionAdvisor;
				m_ValAdvisor = true;
				tokenAdvisor = text + Resources2.StringLookup.GetString(2242);
				m_WrapperAdvisor = true;
				m_ContextAdvisor = tokenAdvisor;
				m_ParamAdvisor = true;
				m_SingletonAdvisor = text + Resources2.StringLookup.GetString(2248);
				m_ManagerAdvisor = true;
				return m_TemplateAdvisor;
			}

			lock (_CallbackIssuer)
			{
				// With ignoreOS set and a stored m_RefAdvisor of at least 29 characters, the key
				// is made by FormatLicenseKey from that text, and no hardware value is read.
				if (ignoreOS && m_RefAdvisor != null && m_RefAdvisor.Length >= 29)
				{
					return FormatLicenseKey(m_RefAdvisor, isNameLicensed, isLastNameLicensed, isEmailLicensed, isUrlLicensed, isIpLicensed, containsMacAddress);
				}
				string key = "";

				// This follows ComputeWindowsKey step for step: the same flag order, byte
				// positions and filler pairs. Only the sources differ, here LoadUuid,
				// LoadPrimarySerial, LoadBoardId, LoadCpuId, GetServerName and LoadDiskSerial. A
				// change to one layout therefore has to be mirrored in the other.
				if (isIpLicensed)
				{
					byte[] macBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadUuid()));
					key = macBytes[3].ToString(Resources2.StringLookup.GetString(2074));
					key += macBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}
				else
				{
					key = Resources2.StringLookup.GetString(2082);
				}

				if (isNameLicensed)
				{
					byte[] nameBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadPrimarySerial()));
					key += nameBytes[3].ToString(Resources2.StringLookup.GetString(2074));
					key += nameBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}
				else
				{
					// A source that is switched off again adds a filler segment hashed from the
					// key so far, which keeps the count at six.
					byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += skipBytes[6].ToString(Resources2.StringLookup.GetString(2074));
					key += skipBytes[7].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}

				if (isLastNameLicensed)
				{
					byte[] lastNameBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadBoardId()));
					key += lastNameBytes[3].ToString(Resources2.StringLookup.GetString(2074));
					key += lastNameBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}
				else
				{
					byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += skipBytes[15].ToString(Resources2.StringLookup.GetString(2074));
					key += skipBytes[7].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}

				if (isEmailLicensed)
				{
					byte[] emailBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadCpuId()));
					key += emailBytes[3].ToString(Resources2.StringLookup.GetString(2074));
					key += emailBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}
				else
				{
					byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += skipBytes[2].ToString(Resources2.StringLookup.GetString(2074));
					key += skipBytes[14].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}

				if (isUrlLicensed)
				{
					byte[] urlBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetServerName()));
					key += urlBytes[3].ToString(Resources2.StringLookup.GetString(2074));
					key += urlBytes[11].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}
				else
				{
					byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += skipBytes[1].ToString(Resources2.StringLookup.GetString(2074));
					key += skipBytes[9].ToString(Resources2.StringLookup.GetString(2074)) + Resources2.StringLookup.GetString(104);
				}

				// The final segment has no trailing separator, the same as in ComputeWindowsKey.
				if (containsMacAddress)
				{
					byte[] ipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadDiskSerial()));
					key += ipBytes[3].ToString(Resources2.StringLookup.GetString(2074));
					key += ipBytes[11].ToString(Resources2.StringLookup.GetString(2074));
				}
				else
				{
					byte[] skipBytes = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += skipBytes[6].ToString(Resources2.StringLookup.GetString(2074));
					key += skipBytes[8].ToString(Resources2.StringLookup.GetString(2074));
				}

				// This Windows result is not stored in m_TemplateAdvisor, so every call recomputes
				// it from the current sources.
				return key;
			}
		}


		/// <summary>
		/// Gets the application identifier.
		/// </summary>
		/// <returns>The identifier text.</returns>
		internal static string GetAppIdentifier()
		{
			return Resources2.StringLookup.GetString(576);
		}



		/// <summary>
		/// Gets the platform tag.
		/// </summary>
		/// <returns>The platform tag text.</returns>
		internal static string GetPlatformTag()
		{
			return Resources2.StringLookup.GetString(2260);
		}

		/// <summary>
		/// Gets a license key computed for the current platform.
		/// </summary>
		/// <returns>The license key.</returns>		
		internal static string ComputeLicenseKey(bool isNameLicensed, bool isLastNameLicensed, bool isEmailLicensed, bool isUrlLicensed, bool isIpLicensed, bool containsMacAddress)
		{
			// The looked-up platform tag chooses the builder. Either way the final argument is
			// true, and the other flags are passed through in order.
			if (GetPlatformTag() == Resources2.StringLookup.GetString(2268))
			{
				return BuildLicenseKey(isNameLicensed, isLastNameLicensed, isEmailLicensed, isUrlLicensed, isIpLicensed, containsMacAddress, true);
			}
			else
			{
				return BuildImportedLicenseKey(isNameLicensed, isLastNameLicensed, isEmailLicensed, isUrlLicensed, isIpLicensed, containsMacAddress, true);
			}
		}

	}

}
