/*
 * Builds the machine-bound code strings used for licensing, plus helpers that read assembly
 * metadata, find the running program's location and show messages. The code builders feed the
 * Unicode bytes of identifying strings through ResourceCrypto.JWOqDI1ZM, pick two bytes from each
 * result, format them with a catalog format string and join the pairs with a catalog separator.
 * Results are kept in shared static fields: _FieldAccount holds the location, and _BridgeAccount
 * with specificationAccount holds the non-Windows machine code once it is built. The Windows-style
 * builders run under a lock on mapAccount.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
	internal partial class DiscoveryLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Returns one metadata value of assembly a, chosen by comparing b with known attribute
		/// types. If the attribute is missing, indexing [0] throws and the catch returns "". A type
		/// not listed also gives "". For AssemblyVersionAttribute the value comes from the assembly
		/// name's Version, with two catalog substrings removed, not from the attribute itself.
		/// </summary>
		private string GetAssemblyAttribute(Assembly a, Type b)
		{
			try
			{
				if (b == typeof(AssemblyCompanyAttribute))
				{
					return ((AssemblyCompanyAttribute)a.GetCustomAttributes(b, inherit: false)[0]).Company.ToString();
				}
				if (b == typeof(AssemblyCopyrightAttribute))
				{
					return ((AssemblyCopyrightAttribute)a.GetCustomAttributes(b, inherit: false)[0]).Copyright.ToString();
				}
				if (b == typeof(AssemblyDescriptionAttribute))
				{
					return ((AssemblyDescriptionAttribute)a.GetCustomAttributes(b, inherit: false)[0]).Description.ToString();
				}
				if (b == typeof(AssemblyProductAttribute))
				{
					return ((AssemblyProductAttribute)a.GetCustomAttributes(b, inherit: false)[0]).Product.ToString();
				}
				if (b == typeof(AssemblyTitleAttribute))
				{
					return ((AssemblyTitleAttribute)a.GetCustomAttributes(b, inherit: false)[0]).Title.ToString();
				}
				if (b == typeof(AssemblyTrademarkAttribute))
				{
					return ((AssemblyTrademarkAttribute)a.GetCustomAttributes(b, inherit: false)[0]).Trademark.ToString();
				}
				if (b == typeof(AssemblyVersionAttribute))
				{
					return a.GetName().Version.ToString().Replace(MessageCatalog.ResourceCrypto.V4A8Uws69(2718), "")
						.Replace(MessageCatalog.ResourceCrypto.V4A8Uws69(2726), "");
				}
				if (b == typeof(AssemblyName))
				{
					return a.GetName().Name;
				}
			}
			catch
			{
				return "";
			}
			return "";
		}

		/// <summary>
		/// Shows a native message box only on Windows, with no owner window, an empty caption and
		/// type 0. On other platforms the call does nothing.
		/// </summary>
		internal static void ShowNativeMessage(string a)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				MessageBox(IntPtr.Zero, a, "", 0);
			}
		}

		/// <summary>
		/// Looks for a type in this assembly that carries an attribute with the given full name and
		/// invokes a static method on it, named by a catalog string, passing the message. It stops
		/// after the first match. If no type matches, or the scan or the call throws, the native
		/// box is used instead. Any failure there is also swallowed, so this method never throws.
		/// </summary>
		internal static void ShowMessage(string message)
		{
			try
			{
				Type[] types = typeof(DiscoveryLicenseProvider).Assembly.GetTypes();
				for (int i = 0; i < types.Length; i++)
				{
					object[] customAttributes = types[i].GetCustomAttributes(inherit: false);
					foreach (object attribute in customAttributes)
					{
						if (attribute.GetType().FullName == "IntelliLock.DialogBoxAttribute")
						{
							types[i].InvokeMember(MessageCatalog.ResourceCrypto.V4A8Uws69(2742), BindingFlags.InvokeMethod, null, null, new object[1] { message });
							return;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			try
			{
				ShowNativeMessage(message);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Finds and caches the location of the entry assembly in _FieldAccount, so later calls
		/// return the cached value. A failure returns "" without caching, so the next call tries
		/// again.
		/// </summary>
		private static string GetAssemblyLocation()
		{
			try
			{
				if (_FieldAccount == null)
				{
					Assembly entryAssembly = Assembly.GetEntryAssembly();
					// With no managed entry assembly, the path is read through the native call
					// WmdeRU5EOc into a 260-character buffer and turned into a full path.
					if (entryAssembly == null)
					{
						try
						{
							StringBuilder stringBuilder = new StringBuilder(260);
							WmdeRU5EOc(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
							_FieldAccount = Path.GetFullPath(stringBuilder.ToString());
						}
						catch
						{
							string escapedCodeBase = entryAssembly.EscapedCodeBase;
							Uri uri = new Uri(escapedCodeBase);
							// A code base whose scheme matches the catalog string becomes a local
							// path. Any other scheme keeps the whole URI text.
							if (uri.Scheme == MessageCatalog.ResourceCrypto.V4A8Uws69(2768))
							{
								_FieldAccount = ToLocalFilePath(escapedCodeBase);
							}
							else
							{
								_FieldAccount = uri.ToString();
							}
						}
					}
					else
					{
						string escapedCodeBase2 = entryAssembly.EscapedCodeBase;
						Uri uri2 = new Uri(escapedCodeBase2);
						if (uri2.Scheme == MessageCatalog.ResourceCrypto.V4A8Uws69(2768))
						{
							_FieldAccount = ToLocalFilePath(escapedCodeBase2);
						}
						else
						{
							_FieldAccount = uri2.ToString();
						}
					}
				}
				return _FieldAccount;
			}
			catch
			{
				return "";
			}
		}

		internal static string ToLocalFilePath(string a)
		{
			Uri uri = new Uri(a);
			return uri.LocalPath + uri.Fragment;
		}

		/// <summary>
		/// Builds the machine code. Off Windows it is derived from a single platform identifier
		/// string. On Windows it is built from up to six hardware or system sources chosen by the
		/// flags. Once the non-Windows result exists, specificationAccount makes every later call
		/// return it unchanged, whatever the flags are.
		/// </summary>
		internal static string BuildMachineCode(bool a, bool b, bool e, bool l, bool s, bool u, bool x)
		{
			if (specificationAccount)
			{
				return _BridgeAccount;
			}
			string format = MessageCatalog.ResourceCrypto.V4A8Uws69(2914);
			string separator = MessageCatalog.ResourceCrypto.V4A8Uws69(1232);
			string param = "";
			// Sets param, the identifier string, per platform. macOS takes it from
			// MacAddressSource. Linux reads a first file, then a second file if the first gave
			// nothing, then falls back to a catalog constant. Other non-Windows systems read one
			// file, with the same fallback. On Windows param stays "".
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				param = MacAddressSource.KFMmtw39RV();
			}
			else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				string path = MessageCatalog.ResourceCrypto.V4A8Uws69(2780);
				if (File.Exists(path))
				{
					param = File.ReadAllText(path);
				}
				if (param.Length == 0)
				{
					path = MessageCatalog.ResourceCrypto.V4A8Uws69(2832);
					if (File.Exists(path))
					{
						param = File.ReadAllText(path);
					}
				}
				if (param.Length == 0)
				{
					param = MessageCatalog.ResourceCrypto.V4A8Uws69(2866);
				}
			}
			else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				string path2 = MessageCatalog.ResourceCrypto.V4A8Uws69(2888);
				if (File.Exists(path2))
				{
					param = File.ReadAllText(path2);
				}
				if (param.Length == 0)
				{
					param = MessageCatalog.ResourceCrypto.V4A8Uws69(2866);
				}
			}
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				// Gives six two-byte groups. The first group comes from bytes 3 and 11 of param.
				// Each later group comes from bytes 6 and 8 of param plus a different catalog
				// suffix. Only the last group has no separator after it.
				byte[] bytes = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(param));
				string text = bytes[3].ToString(format) + bytes[11].ToString(format) + separator;
				byte[] bytes2 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(param + MessageCatalog.ResourceCrypto.V4A8Uws69(2922)));
				string text2 = text + bytes2[6].ToString(format) + bytes2[8].ToString(format) + separator;
				byte[] bytes3 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(param + MessageCatalog.ResourceCrypto.V4A8Uws69(2928)));
				string text3 = text2 + bytes3[6].ToString(format) + bytes3[8].ToString(format) + separator;
				byte[] bytes4 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(param + MessageCatalog.ResourceCrypto.V4A8Uws69(2934)));
				string text4 = text3 + bytes4[6].ToString(format) + bytes4[8].ToString(format) + separator;
				byte[] bytes5 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(param + MessageCatalog.ResourceCrypto.V4A8Uws69(2940)));
				string text5 = text4 + bytes5[6].ToString(format) + bytes5[8].ToString(format) + separator;
				byte[] bytes6 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(param + MessageCatalog.ResourceCrypto.V4A8Uws69(2946)));
				_BridgeAccount = text5 + bytes6[6].ToString(format) + bytes6[8].ToString(format);
				// Stores the suffixed param strings in shared fields and sets their flags, then
				// caches the finished code.
				iteratorAccount = true;
				annotationAccount = param + MessageCatalog.ResourceCrypto.V4A8Uws69(2922);
				m_IdentifierAccount = true;
				_PrototypeAccount = param + MessageCatalog.ResourceCrypto.V4A8Uws69(2946);
				_ExpressionAccount = true;
				paramAccount = param + MessageCatalog.ResourceCrypto.V4A8Uws69(2928);
				parameterAccount = true;
				m_ConnectionAccount = paramAccount;
				m_TestAccount = true;
				m_CandidateAccount = paramAccount;
				configurationAccount = true;
				_CreatorAccount = paramAccount;
				_CallbackAccount = true;
				_SerializerAccount = param + MessageCatalog.ResourceCrypto.V4A8Uws69(2934);
				m_ThreadAccount = true;
				m_PageAccount = _SerializerAccount;
				_TemplateAccount = true;
				dispatcherAccount = param + MessageCatalog.ResourceCrypto.V4A8Uws69(2940);
				specificationAccount = true;
				return _BridgeAccount;
			}
			lock (mapAccount)
			{
				// With x set, a stored value in managerAccount that is at least 29 characters long
				// is handed to Um7eWpC37g instead of rebuilding the code.
				if (x && managerAccount != null && managerAccount.Length >= 29)
				{
					return Um7eWpC37g(managerAccount, a, b, e, l, s, u);
				}
				string text6 = "";
				// Each flag picks the source of one group. When s is off, the first group is a
				// catalog constant. When any later flag is off, its group is derived from the text
				// built so far, so it depends on every earlier group.
				if (s)
				{
					byte[] bytes7 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(KxfyIOGHPj()));
					text6 = bytes7[3].ToString(format);
					text6 = text6 + bytes7[11].ToString(format) + separator;
				}
				else
				{
					text6 = MessageCatalog.ResourceCrypto.V4A8Uws69(2952);
				}
				if (a)
				{
					byte[] bytes8 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(guQyqsEr9L()));
					text6 += bytes8[3].ToString(format);
					text6 = text6 + bytes8[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes9 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text6));
					text6 += bytes9[6].ToString(format);
					text6 = text6 + bytes9[7].ToString(format) + separator;
				}
				if (b)
				{
					byte[] bytes10 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(QMPyYJc4kS()));
					text6 += bytes10[3].ToString(format);
					text6 = text6 + bytes10[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes11 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text6));
					text6 += bytes11[15].ToString(format);
					text6 = text6 + bytes11[7].ToString(format) + separator;
				}
				if (e)
				{
					byte[] bytes12 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(p7eyQ3l0Rm()));
					text6 += bytes12[3].ToString(format);
					text6 = text6 + bytes12[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes13 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text6));
					text6 += bytes13[2].ToString(format);
					text6 = text6 + bytes13[14].ToString(format) + separator;
				}
				if (l)
				{
					byte[] bytes14 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(SdyySPwkVL()));
					text6 += bytes14[3].ToString(format);
					text6 = text6 + bytes14[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes15 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text6));
					text6 += bytes15[1].ToString(format);
					text6 = text6 + bytes15[9].ToString(format) + separator;
				}
				// The sixth group ends the code with no trailing separator, whichever branch is
				// taken.
				if (u)
				{
					byte[] bytes16 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(rCmyn8OARU()));
					text6 += bytes16[3].ToString(format);
					text6 += bytes16[11].ToString(format);
					return text6;
				}
				byte[] bytes17 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text6));
				text6 += bytes17[6].ToString(format);
				text6 += bytes17[8].ToString(format);
				return text6;
			}
		}

		/// <summary>
		/// Returns a fixed catalog string.
		/// </summary>
		internal static string GetPrefixText()
		{
			return MessageCatalog.ResourceCrypto.V4A8Uws69(1402);
		}

		/// <summary>
		/// Returns a fixed catalog string, so the branch in BuildCode is the same on every call for
		/// a given catalog.
		/// </summary>
		internal static string GetPlatformTag()
		{
			return MessageCatalog.ResourceCrypto.V4A8Uws69(2966);
		}

		/// <summary>
		/// Sends the call to BuildWindowsCode when the platform tag equals the catalog value, and
		/// to l0ve1quevZ otherwise. Both are called with x set, so stored values can short-circuit
		/// the build.
		/// </summary>
		internal static string BuildCode(bool a, bool b, bool e, bool l, bool s, bool u)
		{
			if (GetPlatformTag() == MessageCatalog.ResourceCrypto.V4A8Uws69(2974))
			{
				return BuildWindowsCode(a, b, e, l, s, u, x: true);
			}
			return l0ve1quevZ(a, b, e, l, s, u, x: true);
		}

		/// <summary>
		/// Works like the Windows path of BuildMachineCode, but uses m_WriterAccount as its stored
		/// value and La0yu2lXjn as the source for the l group. On macOS it returns BuildMachineCode
		/// instead, called with x set.
		/// </summary>
		internal static string BuildWindowsCode(bool a, bool b, bool e, bool l, bool s, bool u, bool x)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildMachineCode(a, b, e, l, s, u, x: true);
			}
			lock (mapAccount)
			{
				// Stored values shorter than 29 characters are ignored and the code is rebuilt.
				if (x && m_WriterAccount != null && m_WriterAccount.Length >= 29)
				{
					return Um7eWpC37g(m_WriterAccount, a, b, e, l, s, u);
				}
				string format = MessageCatalog.ResourceCrypto.V4A8Uws69(2914);
				string separator = MessageCatalog.ResourceCrypto.V4A8Uws69(1232);
				string text = "";
				if (s)
				{
					byte[] bytes = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(KxfyIOGHPj()));
					text = bytes[3].ToString(format);
					text = text + bytes[11].ToString(format) + separator;
				}
				else
				{
					text = MessageCatalog.ResourceCrypto.V4A8Uws69(2952);
				}
				if (a)
				{
					byte[] bytes2 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(guQyqsEr9L()));
					text += bytes2[3].ToString(format);
					text = text + bytes2[11].ToString(format) + separator;
				}
				else
				{
					// An off flag reads fixed byte positions of the text built so far. For
					// example, a cleared a takes bytes 6 and 7, and a cleared b takes bytes 15 and
					// 7.
					byte[] bytes3 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text));
					text += bytes3[6].ToString(format);
					text = text + bytes3[7].ToString(format) + separator;
				}
				if (b)
				{
					byte[] bytes4 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(QMPyYJc4kS()));
					text += bytes4[3].ToString(format);
					text = text + bytes4[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes5 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text));
					text += bytes5[15].ToString(format);
					text = text + bytes5[7].ToString(format) + separator;
				}
				if (e)
				{
					byte[] bytes6 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(p7eyQ3l0Rm()));
					text += bytes6[3].ToString(format);
					text = text + bytes6[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes7 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text));
					text += bytes7[2].ToString(format);
					text = text + bytes7[14].ToString(format) + separator;
				}
				if (l)
				{
					byte[] bytes8 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(La0yu2lXjn()));
					text += bytes8[3].ToString(format);
					text = text + bytes8[11].ToString(format) + separator;
				}
				else
				{
					byte[] bytes9 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text));
					text += bytes9[1].ToString(format);
					text = text + bytes9[9].ToString(format) + separator;
				}
				// Like the other builders, the u group closes the code with no separator. Every
				// path yields six groups and five separators.
				if (u)
				{
					byte[] bytes10 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(rCmyn8OARU()));
					text += bytes10[3].ToString(format);
					text += bytes10[11].ToString(format);
					return text;
				}
				byte[] bytes11 = MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Unicode.GetBytes(text));
				text += bytes11[6].ToString(format);
				text += bytes11[8].ToString(format);
				return text;
			}
		}
	}
}
