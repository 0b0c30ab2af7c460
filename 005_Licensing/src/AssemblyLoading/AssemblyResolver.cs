/*
 * Resolves assembly load requests the runtime cannot satisfy itself by looking for a matching
 * resource embedded in this assembly and loading its bytes. RegisterResolver must be called before
 * anything happens, because it attaches ResolveAssembly to the current AppDomain's AssemblyResolve
 * event. Results are cached in a shared Hashtable keyed by the trimmed requested name, and access
 * to it is serialized by a lock. When loading from memory throws FileLoadException or
 * BadImageFormatException, the bytes are written to a file under the temp directory and loaded
 * from that file instead.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;

using Startup;


namespace AssemblyLoading {
	internal class AssemblyResolver {
		/// <summary>
		/// Maps each trimmed requested name to its loaded Assembly, and also serves as the lock
		/// object for ResolveAssembly.
		/// </summary>
		static private Hashtable m_LoadedAssemblies = new Hashtable();

		static private bool m_Registered = false;

		static AssemblyResolver() {
			AssemblyBootstrap.EnsureInitialized();
		}

		public AssemblyResolver() {
			AssemblyBootstrap.EnsureInitialized();
		}

		 internal static void RegisterResolver() {
			// Keeps the handler from being attached more than once when this method is called
			// repeatedly.
			if (m_Registered == false) {
				m_Registered = true;
				AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
			}
		}

		static private Assembly ResolveAssembly(Object sender, ResolveEventArgs args) {
			lock (m_LoadedAssemblies) {
				String requestedName = args.Name.Trim();
				Object cachedAssembly = m_LoadedAssemblies[requestedName];
				if (cachedAssembly == null) {
					try {
						RSACryptoServiceProvider.UseMachineKeyStore = true;

						String simpleName = GetSimpleName(requestedName);
						byte[] nameBytes = System.Text.Encoding.Unicode.GetBytes(simpleName);

						string manifestFilename = StringHelpers.LicenseHelpers.iBev22u43(0) + Convert.ToBase64String(StringHelpers.LicenseHelpers.LbbGQi8sc(nameBytes));

						Stream stream = (typeof(AssemblyResolver).Assembly.GetManifestResourceStream(manifestFilename));
						// A null stream means no matching resource exists, so the code falls
						// through to return null and the load fails normally.
						if (stream != null) {
							try {
								BinaryReader manifestResourceStream = new BinaryReader(stream);
								manifestResourceStream.BaseStream.Position = 0;

								byte[] buffer = new byte[stream.Length];

								manifestResourceStream.Read(buffer, 0, buffer.Length);
								manifestResourceStream.Close();

								bool needTempFile = false;
								Assembly assembly = null;

								try {
									assembly = Assembly.Load(buffer);
								}
								catch (System.IO.FileLoadException) {
									needTempFile = true;
								}
								catch (BadImageFormatException) {
									needTempFile = true;
								}


								if (needTempFile) {
									// The path is built as the temp directory, then the resource
									// name as a folder, then the simple name plus the suffix from
									// iBev22u43(32).
									string tempDllfullPath = Path.Combine(Path.Combine(Path.GetTempPath(), manifestFilename), simpleName + StringHelpers.LicenseHelpers.iBev22u43(32));

									// An existing file at this path is reused only when its
									// contents match.
									if (!File.Exists(tempDllfullPath) || !BytesEqual(File.ReadAllBytes(tempDllfullPath), buffer)) {
										System.IO.Directory.CreateDirectory(Path.GetDirectoryName(tempDllfullPath));

										FileStream fileStream = new FileStream(tempDllfullPath, FileMode.Create, FileAccess.Write);

										fileStream.Write(buffer, 0, buffer.Length);

										fileStream.Close();
									}
									assembly = Assembly.LoadFile(tempDllfullPath);

									m_LoadedAssemblies.Add(requestedName, assembly);
								}
								else {
									m_LoadedAssemblies.Add(requestedName, assembly);
								}
								return assembly;
							}
							catch {
							}
						}
					}
					catch {
					}
					// Exceptions are swallowed and nothing is cached, so a later request for the
					// same name tries again.
					return null;
				}
				else {
					return (Assembly)cachedAssembly;
				}
			}
		}

		/// <summary>
		/// Compares the existing temp file's bytes with the resource's bytes to decide whether the
		/// file must be rewritten.
		/// </summary>
		static private bool BytesEqual(byte[] a, byte[] b) {
			if (a.Length != b.Length) {
				return false;
			}
			for (int i = 0; i < a.Length; i++) {
				if (a[i] != b[i]) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Trims the name and cuts it at the first comma; a name with no comma is returned trimmed
		/// but otherwise unchanged.
		/// </summary>
		static private String GetSimpleName(String assemblyName) {
			String simpleName = assemblyName.Trim();
			int commaIndex;
			commaIndex = simpleName.IndexOf(',');
			if (0 <= commaIndex) {
				simpleName = simpleName.Substring(0, commaIndex);
			}
			return simpleName;
		}
	}
}
