/*
 * Derives license keys from machine identity values and reads and writes small secrets stored in
 * named streams beside files. Management queries fill cached static fields through Load methods
 * that run their query once, guarded by a boolean flag, and substitute a fallback string when
 * nothing usable is found; each Get companion prefers the value read through a suffixed property
 * name. BuildKeyCore picks an identity string, salts it, passes it through EncryptString,
 * optionally scrambles the bytes and formats the first 16 into a grouped key. LoadMacAddress also
 * registers a short code per Ethernet adapter, so IsMacRegistered only sees codes once
 * LoadMacAddress has run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using log4net;
using System.Security.Cryptography;
using System.IO;
using Tellevio.Base.MSWord;
using System.Xml.Serialization;
using System.Xml.XPath;
using Tellevio.Language;
using Microsoft.Win32;
using System.Collections;
using System.Net.NetworkInformation;

namespace Licensing {
	internal partial class AdapterInfoProvider : global::System.ComponentModel.LicenseProvider {
		/// <summary>
		/// Builds a key from the salt and a fixed lookup string only, with no machine identity, no
		/// extra suffix and no scrambling, but with the same formatting steps as BuildKeyCore.
		/// EncryptString's result must encode to at least 16 UTF-16 bytes, that is 8 characters, or
		/// the loop below throws.
		/// </summary>
		internal static void BuildPlainKey( string salt, out string key ) {
			string text = StringResources.StringLookup.KqT1ttjTA( 2672 );
			if( salt.Length > 0 ) {
				text = salt + text;
			}
			text = EncryptString( text );
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes( text );
			// The string is restarted here, so only the encrypted bytes carry into the key, not
			// the salted input.
			text = StringResources.StringLookup.KqT1ttjTA( 2672 );
			for( int i = 0; i < 16; i++ ) {
				text += bytes[i].ToString( StringResources.StringLookup.KqT1ttjTA( 2470 ) );
			}
			text = StringResources.StringLookup.KqT1ttjTA( 2756 ) + text + StringResources.StringLookup.KqT1ttjTA( 2762 );
			// Each insert offset is measured in the string already lengthened by earlier inserts,
			// so with a one-character separator the groups after the first hold four characters
			// each (9, then 14 = 9 + 1 + 4, and so on).
			text = text.Insert( 9, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			text = text.Insert( 14, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			text = text.Insert( 19, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			text = text.Insert( 24, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			key = text;
		}


		/// <summary>
		/// Same as BuildKeyCore with scrambling on; there is no public path to the unscrambled
		/// machine key in this part of the class.
		/// </summary>
		internal static void BuildScrambledKey( string salt, out string key ) {
			BuildKeyCore( salt, true, out key );
		}

		/// <summary>
		/// Chooses the identity source in order: _AccountInterceptor when it holds at least 29
		/// characters, then serial info, model name and user info, each later source used only when
		/// the earlier call throws.
		/// </summary>
		private static void BuildKeyCore( string salt, bool scramble, out string key ) {
			string source = "";
			if( _AccountInterceptor != null && _AccountInterceptor.Length >= 29 ) {
				source = _AccountInterceptor;
			} else {
				try {
					source = LoadSerialInfo();
				} catch {
					try {
						source = LoadModelName();
					} catch {
						try {
							source = LoadUserInfo();
						} catch {
							// Reached only when all three loaders throw, so a key can still be
							// produced from the fixed fallback string.
							source = StringResources.StringLookup.KqT1ttjTA( 2672 );
						}
					}
				}
			}
			source += StringResources.StringLookup.KqT1ttjTA( 2768 );
			// The salt is prepended, not appended, so the same identity with different salts
			// changes the hash input from its first character.
			if( salt.Length > 0 ) {
				source = salt + source;
			}
			source = EncryptString( source );
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes( source );
			if( scramble ) {
				// Scrambling happens after EncryptString and before the 16-byte cut, so scrambled
				// and plain keys from the same source differ in every position.
				bytes = ScrambleBytes( bytes );
			}
			source = StringResources.StringLookup.KqT1ttjTA( 2672 );
			for( int i = 0; i < 16; i++ ) {
				source += bytes[i].ToString( StringResources.StringLookup.KqT1ttjTA( 2470 ) );
			}
			source = StringResources.StringLookup.KqT1ttjTA( 2756 ) + source + StringResources.StringLookup.KqT1ttjTA( 2762 );
			source = source.Insert( 9, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			source = source.Insert( 14, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			source = source.Insert( 19, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			source = source.Insert( 24, StringResources.StringLookup.KqT1ttjTA( 480 ) );
			key = source;
		}
		/// <summary>
		/// Returns a same-length copy of data, each byte XORed with a pseudo-random stream seeded
		/// from the whole input, so the same input always yields the same output. Because the seed
		/// depends on the input, applying it again to the output does not restore the original.
		/// </summary>
		private static byte[] ScrambleBytes( byte[] data ) {
			// FNV-1a 64-bit offset basis and prime; the loop folds every input byte into one
			// 64-bit seed, with multiplication wrapping silently in this unchecked context.
			ulong hash = 14695981039346656037;
			byte[] result;
			for( int i = 0; i < data.Length; i++ ) {
				hash ^= data[i];
				hash *= 1099511628211;
			}
			result = new byte[data.Length];
			for( int j = 0; j < data.Length; j++ ) {
				// xorshift64* step: the shifts advance the state and the multiply below mixes it;
				// only the low byte of the product is used.
				hash ^= ( hash >> 12 );
				hash ^= ( hash << 25 );
				hash ^= ( hash >> 27 );

				ulong mixed = ( hash * 2685821657736338717 );
				// The position term keeps its low eight bits, e.g. j = 2 gives 262, which becomes
				// byte 6, so equal input bytes at different positions still get different masks.
				result[j] = ( byte )( data[j] ^ ( ( byte )mixed ) ^ ( ( byte )( j * 131 ) ) );
			}
			return result;
		}

		/// <summary>
		/// Returns the byte count from WriteSecret, or 0 on any exception. Note the argument order
		/// differs: WriteSecret takes the content first.
		/// </summary>
		internal static uint TryWriteSecret( string fileName, string streamName, string content ) {
			try {
				return WriteSecret( content, fileName, streamName );
			} catch {
				return 0;
			}
		}
		/// <summary>
		/// Never throws; a missing stream or any read failure yields the fallback lookup string
		/// instead.
		/// </summary>
		internal static string TryReadSecret( string fileName, string streamName ) {
			try {
				return ReadSecret( fileName, streamName );
			} catch {
				return StringResources.StringLookup.KqT1ttjTA( 2672 );
			}
		}
		/// <summary>
		/// Creates an ImporterSet of the given key size and loads its parameters from the XML
		/// before returning it.
		/// </summary>
		internal static ImporterSet CreateImporterSet( string xml, int keySize ) {
			ImporterSet importer = new ImporterSet( keySize );
			importer.FromXmlString( xml );
			return importer;
		}
		/// <summary>
		/// Passes data and signature to the importer's gWmNdfFgAA and returns its result unchanged.
		/// </summary>
		internal static bool VerifyRsaSignature( ImporterSet importer, byte[] data, byte[] signature ) {
			return importer.gWmNdfFgAA( data, signature );
		}

		internal static byte[] ReadFileBytes( string path ) {
			byte[] buffer;
			using( FileStream stream = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read ) ) {
				// Read may return fewer bytes than asked, so the loop keeps reading until the
				// whole length announced by the stream has been filled.
				int offset = 0, remaining = ( int )stream.Length;
				buffer = new byte[remaining];
				while( remaining > 0 ) {
					int read = stream.Read( buffer, offset, remaining );
					offset += read;
					remaining -= read;
				}
			}
			return buffer;
		}
		public static void WriteFileBytes( string path, byte[] data ) {
			// FileMode.Create truncates an existing file, so the old content is fully replaced by
			// data.
			using( FileStream stream = new FileStream( path, FileMode.Create, FileAccess.Write, FileShare.Read ) ) {
				stream.Write( data, 0, data.Length );
			}
		}
		private static string ReadSecret( string fileName, string streamName ) {
			// The stream path is the file name, a separator and the stream name. An all-ones
			// handle is the failure value and turns into an exception carrying the file name,
			// which TryReadSecret absorbs.
			uint handle = CreateFile( fileName + StringResources.StringLookup.KqT1ttjTA( 2852 ) + streamName, m_ValInterceptor, 1, global::System.IntPtr.Zero, 3, 0, global::System.IntPtr.Zero );
			if( handle != uint.MaxValue ) {
				uint size = GetFileSize( handle, global::System.IntPtr.Zero ), bytesRead = 0;
				byte[] buffer = new byte[size];
				ReadFile( handle, buffer, size, ref bytesRead, global::System.IntPtr.Zero );
				CloseHandle( handle );
				// ASCII decoding over the full size; the stream is expected to hold only ASCII
				// text, as WriteSecret writes it.
				string text = System.Text.ASCIIEncoding.ASCII.GetString( buffer, 0, ( int )size );
				return text;
			}
			throw new Exception( fileName );
		}
		private static uint WriteSecret( string content, string fileName, string streamName ) {
			uint written = 0;
			// ASCII encoding replaces any non-ASCII character with '?', so such content will not
			// read back unchanged.
			byte[] buffer = System.Text.ASCIIEncoding.ASCII.GetBytes( content );
			uint handle = CreateFile( fileName + StringResources.StringLookup.KqT1ttjTA( 2852 ) + streamName, m_SerializerInterceptor, 2, global::System.IntPtr.Zero, 2, 0, global::System.IntPtr.Zero );
			// A failed write reports 0 rather than the partial count, matching the 0 that
			// TryWriteSecret returns on an exception.
			bool ok = WriteFile( handle, buffer, ( uint )buffer.Length, ref written, global::System.IntPtr.Zero );
			CloseHandle( handle );
			if( !ok ) {
				return 0;
			}
			return written;
		}









		/// <summary>
		/// Runs its query once per process; the flag is set after the try, so a failed query is not
		/// retried and the cached name stays as left.
		/// </summary>
		private static string LoadUserInfo() {
			if( !authenticationInterceptor ) {
				try {
					string name = string.Empty;
					IEntryCollection entries = new ManagementSearcher(StringResources.StringLookup.KqT1ttjTA( 2858 ) , StringResources.StringLookup.KqT1ttjTA( 2892 ) ).QueryLicense();
					// Keeps the first non-empty value of the name property; empty values are
					// skipped so a later entry can supply one.
					foreach( IPropertyBag entry in entries ) {
						if( name == string.Empty ) {
							try {
								if( entry[StringResources.StringLookup.KqT1ttjTA( 2892 )] != null ) {
									name = entry[StringResources.StringLookup.KqT1ttjTA( 2892 )].ToString();
									if( name.Length == 0 ) {
										name = string.Empty;
									} else {
										break;
									}
								}
							} catch {
							}
						}
					}
					systemInterceptor = name;
					// Second pass over the same collection, so the collection must support being
					// enumerated more than once.
					foreach( IPropertyBag item in entries ) {
						if( _UtilsInterceptor == string.Empty ) {
							try {
								if( item[StringResources.StringLookup.KqT1ttjTA( 2918 )] != null ) {
									_UtilsInterceptor = item[StringResources.StringLookup.KqT1ttjTA( 2918 )].ToString();
									if( _UtilsInterceptor.Length == 0 ) {
										_UtilsInterceptor = string.Empty;
									} else {
										break;
									}
								}
							} catch {
							}
						}
					}
				} catch {
				}
				authenticationInterceptor = true;
			}
			if( systemInterceptor == string.Empty ) {
				systemInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
			}
			return systemInterceptor;
		}

		/// <summary>
		/// Prefers the value from the second property and falls back to the one LoadUserInfo
		/// returns.
		/// </summary>
		private static string GetUserName() {
			LoadUserInfo();
			if( string.IsNullOrEmpty( _UtilsInterceptor ) ) {
				return systemInterceptor;
			} else {
				return _UtilsInterceptor;
			}
		}

		private static string LoadSerialInfo() {
			// The flag is set before the query, so a query that throws is also never retried.
			if( !m_DicInterceptor ) {
				m_DicInterceptor = true;
				try {
					IEntryCollection entries = RunQuery( StringResources.StringLookup.KqT1ttjTA( 2954 ) );

					// Concatenates the first readable value of three properties; any that cannot
					// be read contributes the fallback string instead.
					_SetterInterceptor =
							GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 2988 ) ) +
							GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3006 ) ) +
							GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3034 ) );

					// Same three properties read through GetFirstValueOrFallback, kept separately
					// so GetSerialNumber can prefer it while key building keeps using
					// _SetterInterceptor.
					m_RecordInterceptor =
							GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 2988 ) ) +
							GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3006 ) ) +
							GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3034 ) );
				} catch {
				}
				if( _SetterInterceptor == string.Empty ) {
					_SetterInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
				}
			}
			return _SetterInterceptor;
		}

		private static string GetSerialNumber() {
			LoadSerialInfo();
			if( string.IsNullOrEmpty( m_RecordInterceptor ) ) {
				return _SetterInterceptor;
			} else {
				return m_RecordInterceptor;
			}
		}

		/// <summary>
		/// Uses GetAdapterAddress first and queries management data only when that returns an empty
		/// string; the outcome is cached behind codeInterceptor.
		/// </summary>
		private static string LoadBoardCode() {
			if( !codeInterceptor ) {
				try {
					string code = GetAdapterAddress();
					if( code.Length == 0 ) {
						code = string.Empty;
						ManagementSearcher searcher = new ManagementSearcher( StringResources.StringLookup.KqT1ttjTA( 3062 ) );
						foreach( IPropertyBag entry in searcher.QueryLicense() ) {
							// Stops at the first entry that produced a code, so later matching
							// entries are ignored.
							if( code != string.Empty ) break;
							try {
								if( entry[ StringResources.StringLookup.KqT1ttjTA( 3132 ) ] != null && entry[ StringResources.StringLookup.KqT1ttjTA( 3132 ) ].ToString().ToLower() == StringResources.StringLookup.KqT1ttjTA( 3154 ) && entry[ StringResources.StringLookup.KqT1ttjTA( 3166 ) ] != null && entry[ StringResources.StringLookup.KqT1ttjTA( 3166 ) ].ToString().Length > 0 ) {
									// Upper-cased with separators removed, so codes from different
									// sources compare in one form.
									code = entry[ StringResources.StringLookup.KqT1ttjTA( 3166 ) ].ToString().ToUpper();
									code = code.Replace( StringResources.StringLookup.KqT1ttjTA( 2852 ), StringResources.StringLookup.KqT1ttjTA( 2672 ) );
								}
							} catch {
							}
						}

					}
					_MerchantInterceptor = code;
				} catch {
				}
				codeInterceptor = true;
			}
			if( _MerchantInterceptor == string.Empty ) {
				_MerchantInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
			}
			return _MerchantInterceptor;
		}
		/// <summary>
		/// Only meaningful after LoadMacAddress has filled m_ThreadInterceptor.
		/// </summary>
		internal static bool IsMacRegistered( string code ) {
			if( m_ThreadInterceptor.Contains( code ) ) {
				return true;
			} else {
				return false;
			}
		}

		private static string LoadMacAddress() {
			if( !_AnnotationInterceptor ) {

				try {
					List<string> connectedMacs = new List<string>();
					// The first pass collects addresses, separators removed, of entries whose
					// status-like property contains the lookup text; only these count as
					// candidates for the main address.
					ManagementSearcher searcher = new ManagementSearcher( StringResources.StringLookup.KqT1ttjTA( 3190 ), StringResources.StringLookup.KqT1ttjTA( 3234 ), StringResources.StringLookup.KqT1ttjTA( 3282 ) );
					foreach( IPropertyBag entry in searcher.QueryLicense() ) {
						if( entry[ StringResources.StringLookup.KqT1ttjTA( 3398 ) ] != null && entry[ StringResources.StringLookup.KqT1ttjTA( 3398 ) ].ToString().Contains( StringResources.StringLookup.KqT1ttjTA( 3424 ) ) && entry[ StringResources.StringLookup.KqT1ttjTA( 3436 ) ] != null ) {
							string mac = entry[ StringResources.StringLookup.KqT1ttjTA( 3436 ) ].ToString().Replace( StringResources.StringLookup.KqT1ttjTA( 2852 ), StringResources.StringLookup.KqT1ttjTA( 2672 ) );
							connectedMacs.Add( mac );
						}
					}

					string bestMac = StringResources.StringLookup.KqT1ttjTA( 2672 );
					int bestIndex = int.MaxValue;
					string formatted = StringResources.StringLookup.KqT1ttjTA( 2672 );
					// .NET formats PhysicalAddress as upper-case hex with no separators, e.g.
					// 001122AABBCC, which is the form matched against the queried list below.
					foreach( NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces() ) {
						if( adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet || adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx || adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT ) {
							if( adapter.Supports( System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4 ) ) {
								string physical = adapter.GetPhysicalAddress().ToString();
								try {
									// 物券チェック用にマシンコードを登録しておく
									if( physical != null && physical.Length > 0 ) {
										formatted = StringResources.StringLookup.KqT1ttjTA( 2672 );
										if( physical.Length > 0 ) {
											// Splits the address into two-character groups joined
											// by the separator, so 001122AABBCC gives six groups.
											for( int i = 0; i < physical.Length / 2; i++ ) {
												if( i > 0 ) {
													formatted += StringResources.StringLookup.KqT1ttjTA( 480 );
												}
												formatted += physical.Substring( i * 2, 2 );
											}
											byte[] hash = StringResources.StringLookup.xUvBH0yf5( System.Text.Encoding.Unicode.GetBytes( formatted ) );
											// The registered code is bytes 3 and 11 of the hash of
											// the grouped address, each formatted the same way;
											// every qualifying adapter is registered, not just the
											// chosen one.
											string code = hash[3].ToString( StringResources.StringLookup.KqT1ttjTA( 2470 ) );
											code += hash[11].ToString( StringResources.StringLookup.KqT1ttjTA( 2470 ) );
											m_ThreadInterceptor.Add( code, code );
										}
									}
								} catch {
								}

								// Among adapters found in the queried list, the one with the
								// lowest IPv4 interface index wins, giving a stable pick when
								// several are present; the comparison is case-sensitive.
								if( connectedMacs.Contains( physical ) ) {
									System.Net.NetworkInformation.IPv4InterfaceProperties properties = adapter.GetIPProperties().GetIPv4Properties();
									if( properties != null ) {
										if( properties.Index < bestIndex ) {
											bestIndex = properties.Index;
											bestMac = physical;
										}
									}
								}
							}
						}
					}

					formatted = StringResources.StringLookup.KqT1ttjTA( 2672 );
					// A non-empty chosen address is grouped the same way as the registered codes;
					// otherwise the board code stands in.
					if( bestMac.Length > 0 ) {
						for( int j = 0; j < bestMac.Length / 2; j++ ) {
							if( j > 0 ) {
								formatted += StringResources.StringLookup.KqT1ttjTA( 480 );
							}
							formatted += bestMac.Substring( j * 2, 2 );
						}
						_RefInterceptor = formatted;
					} else {
						_RefInterceptor = LoadBoardCode();
					}
				} catch {
					_RefInterceptor = LoadBoardCode();
				}
				_AnnotationInterceptor = true;

				if( _RefInterceptor == string.Empty ) {
					_RefInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
				}
			}

			return _RefInterceptor;
		}

		/// <summary>
		/// Returns the property of the first entry whose value can be read and converted; an entry
		/// that throws, for instance on a null value, is skipped and the next one is tried.
		/// </summary>
		internal static string GetFirstValue( IEntryCollection entries, string propertyName ) {
			string value = StringResources.StringLookup.KqT1ttjTA( 2672 );
			try {
				foreach( IPropertyBag entry in entries ) {
					if( value == StringResources.StringLookup.KqT1ttjTA( 2672 ) ) {
						try {
							value = entry[propertyName].ToString();
							break;
						} catch {
							value = StringResources.StringLookup.KqT1ttjTA( 2672 );
						}
					}
				}
			} catch {
				value = StringResources.StringLookup.KqT1ttjTA( 2672 );
			}
			return value;
		}

		internal static string GetFirstValueOrFallback( IEntryCollection entries, string propertyName ) {
			string value = StringResources.StringLookup.KqT1ttjTA( 2672 );
			// Tries the suffixed property name first; entries whose suffixed value is null are
			// passed over rather than ending the search.
			string suffixedName = propertyName + StringResources.StringLookup.KqT1ttjTA( 3460 );
			try {
				foreach( IPropertyBag entry in entries ) {
					if( value == StringResources.StringLookup.KqT1ttjTA( 2672 ) ) {
						try {
							if( entry[suffixedName] != null ) {
								value = entry[suffixedName].ToString();
								break;
							}
						} catch {
							value = StringResources.StringLookup.KqT1ttjTA( 2672 );
						}
					}
				}
			} catch {
				value = StringResources.StringLookup.KqT1ttjTA( 2672 );
			}

			if( !string.IsNullOrEmpty( value ) ) {
				return value;
			}

			// Second pass with the plain name, behaving like GetFirstValue; the collection is
			// enumerated again here.
			try {
				foreach( IPropertyBag item in entries ) {
					if( value == StringResources.StringLookup.KqT1ttjTA( 2672 ) ) {
						try {
							value = item[propertyName].ToString();
							break;
						} catch {
							value = StringResources.StringLookup.KqT1ttjTA( 2672 );
						}
					}
				}
			} catch {
				value = StringResources.StringLookup.KqT1ttjTA( 2672 );
			}

			return value;
		}

		internal static IEntryCollection RunQuery( string query ) {
			ManagementSearcher searcher = new ManagementSearcher( query );
			return searcher.QueryLicense();
		}

		private static string LoadProductInfo() {
			if( !decoratorInterceptor ) {
				try {
					// The flag is set inside the try before the query, so one failure caches the
					// fallback in _CustomerInterceptor and the query is not repeated.
					decoratorInterceptor = true;
					IEntryCollection entries =RunQuery( StringResources.StringLookup.KqT1ttjTA( 3474 ) );

					_CustomerInterceptor =
						GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3006 ) ) +
						GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3498 ) ) +
						GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3536 ) ) +
						GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3562 ) );

					globalInterceptor =
						GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3006 ) ) +
						GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3498 ) ) +
						GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3536 ) ) +
						GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3562 ) );
				}
				catch {
					_CustomerInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
				}
			}
			return _CustomerInterceptor;
		}

		private static string GetProductName() {
			LoadProductInfo();
			// Prefers the suffixed-property result and falls back to the plain concatenation.
			if( string.IsNullOrEmpty( globalInterceptor ) ) {
				return _CustomerInterceptor;
			} else {
				return globalInterceptor;
			}
		}

		/// <summary>
		/// Same pattern as LoadProductInfo for a single property; GetBiosVersion picks between the
		/// two cached results.
		/// </summary>
		private static string LoadBiosInfo() {
			if( !repositoryInterceptor ) {
				try {
					repositoryInterceptor = true;
					IEntryCollection entries = RunQuery( StringResources.StringLookup.KqT1ttjTA( 3580 ) );

					m_ParamInterceptor =
						GetFirstValue( entries, StringResources.StringLookup.KqT1ttjTA( 3034 ) );

					m_ProxyInterceptor =
						GetFirstValueOrFallback( entries, StringResources.StringLookup.KqT1ttjTA( 3034 ) );

				}
				catch {
					m_ParamInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
				}
			}
			return m_ParamInterceptor;
		}

		private static string GetBiosVersion() {
			LoadBiosInfo();
			if( string.IsNullOrEmpty( m_ProxyInterceptor ) ) {
				return m_ParamInterceptor;
			} else {
				return m_ProxyInterceptor;
			}
		}

		/// <summary>
		/// Returns the cached model after the first call, including the fallback string when
		/// nothing was found.
		/// </summary>
		private static string LoadModelName() {
			if( _FilterInterceptor ) {
				return m_ModelInterceptor;
			}
			_FilterInterceptor = true;
			m_ModelInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
			try {
				ArrayList deviceIds = new ArrayList();

				ManagementSearcher deviceSearcher = new ManagementSearcher( StringResources.StringLookup.KqT1ttjTA( 3626 ) );
				foreach( IPropertyBag entry in deviceSearcher.QueryLicense() ) {
					// Collects device ids from entries whose type-like property is present and
					// differs from both excluded values.
					if( entry[ StringResources.StringLookup.KqT1ttjTA( 3688 ) ] != null && entry[ StringResources.StringLookup.KqT1ttjTA( 3708 ) ] != null && entry[ StringResources.StringLookup.KqT1ttjTA( 3708 ) ].ToString() != StringResources.StringLookup.KqT1ttjTA( 3738 ) && entry[ StringResources.StringLookup.KqT1ttjTA( 3708 ) ].ToString() != StringResources.StringLookup.KqT1ttjTA( 3748 ) ) {
						deviceIds.Add( entry[ StringResources.StringLookup.KqT1ttjTA( 3688 ) ].ToString() );
					}
				}

				IEntryCollection details = new ManagementSearcher( StringResources.StringLookup.KqT1ttjTA( 3760 ) ).QueryLicense();

				// For each id in query order, looks up its detail entry; the first usable value
				// ends the search and is cached.
				foreach( string deviceId in deviceIds ) {
					foreach( IPropertyBag detail in details ) {
						if( detail[ StringResources.StringLookup.KqT1ttjTA( 3830 ) ] != null && detail[ StringResources.StringLookup.KqT1ttjTA( 3830 ) ].ToString() == deviceId && detail[ StringResources.StringLookup.KqT1ttjTA( 3034 ) ] != null ) {
							object value = detail[ StringResources.StringLookup.KqT1ttjTA( 3034 ) ];
							// An empty value or one starting with control character 31 is treated
							// as unusable, and the search moves to the next device id.
							if( value == null || value.ToString() == string.Empty || value.ToString()[0] == global::System.Convert.ToChar( 31 ) ) {
								break;
							} else {
								m_ModelInterceptor = value.ToString().Trim();
								return m_ModelInterceptor;
							}
						}
					}
				}
			} catch {
				m_ModelInterceptor = StringResources.StringLookup.KqT1ttjTA( 2672 );
			}
			return StringResources.StringLookup.KqT1ttjTA( 2672 );
		}

		/// <summary>
		/// Membership test against m_StubInterceptor, filled elsewhere in the class.
		/// </summary>
		internal static bool IsBlocked( string code ) {
			if( m_StubInterceptor.Contains( code ) ) {
				return true;
			} else {
				return false;
			}
		}
	}
}
