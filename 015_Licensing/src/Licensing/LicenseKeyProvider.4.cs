/*
 * Derives license and machine keys from identifier strings, and supplies the file, signature and
 * WMI helpers those keys rely on. BuildPrimaryKey and BuildAlternateKey either slice a cached
 * schema string of 29 or more characters through BuildKeyFromSegments, or assemble six segments
 * from bytes of lazily loaded identifiers; when a flag is cleared, the segment comes from bytes of
 * the partial key instead. On macOS, all three key builders hand off to gpTQD1Jhmi. GetMachineKey
 * goes through ComputeMachineKey, which picks a cached schema or the first identifier source that
 * does not throw, transforms it, scrambles it with ScrambleBytes and formats sixteen bytes with
 * inserted separators. LoadIdentifiers and LoadHardwareFingerprint query WMI behind static flags
 * and cache the results in static fields that their Get counterparts read.
 */
namespace Licensing
{
	internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider
	{
		#region Internal Code
		/// <summary>
		/// Builds six segments in the order u, a, b, e, l, x. A set flag takes bytes 3 and 11 of
		/// xUvBH0yf5 applied to the UTF-16 bytes of its own source string. A cleared flag takes two
		/// bytes of xUvBH0yf5 applied to the key built so far, so that segment depends on every
		/// earlier one. The indices used need at least 16 bytes back from xUvBH0yf5.
		/// </summary>
		internal static string BuildPrimaryKey(
			bool a,
			bool b,
			bool e,
			bool l,
			bool u,
			bool x,
			bool y)
		{
			// On macOS the build is delegated to gpTQD1Jhmi with y replaced by true, so
			// resolverSchema and the lock are not touched.
			if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(
				System.Runtime.InteropServices.OSPlatform.OSX))
			{
				return gpTQD1Jhmi(
					a,
					b,
					e,
					l,
					u,
					x,
					true);
			}
			// Holding _RequestSchema serializes this method and BuildAlternateKey while they read
			// their cached schema strings and trigger the lazy loaders.
			lock (_RequestSchema)
			{
				#region #standard
				#region begin standard
				// With y set and a cached string of at least 29 characters, the key is cut from
				// that string; 29 is the shortest length that holds the last slice at 25..28.
				// Arguments shift by one place, so BuildKeyFromSegments' x receives u and its y
				// receives x, keeping the segment order u, a, b, e, l, x.
				if (y
					&& resolverSchema != null
					&& resolverSchema.Length >= 29)
				{
					return BuildKeyFromSegments(
						resolverSchema,
						a,
						b,
						e,
						l,
						u,
						x);
				}
				System.String key = "";
				if (u)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(RJ3GtfFU19()));
					key = key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					// When u is cleared, the first segment is KqT1ttjTA(3234) alone, with no
					// KqT1ttjTA(1230) separator appended here.
					key = Resources.StringLookup.KqT1ttjTA(3234);
				}
				if (a)
				{
					byte[] key2 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadIdentifiers()));
					key += key2[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key2[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					// A cleared flag feeds the key so far back in. This branch uses bytes 6 and 7;
					// the later cleared branches use 15/7, 2/14, 1/9 and 6/8.
					byte[] key3 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key3[6].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key3[7].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (b)
				{
					byte[] key4 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(qyDGh3adni()));
					key += key4[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key4[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key5 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key5[15].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key5[7].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (e)
				{
					byte[] key6 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadHardwareFingerprint()));
					key += key6[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key6[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key7 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key7[2].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key7[14].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (l)
				{
					byte[] key8 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(M5sGp1Oc4A()));
					key += key8[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key8[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key9 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key9[1].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key9[9].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				// The last segment gets no trailing separator, so the key ends with its two
				// formatted bytes.
				if (x)
				{
					byte[] key10 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MSBGKJFcph()));
					key += key10[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key10[11].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				}
				else
				{
					byte[] key11 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key11[6].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key11[8].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				}
				return key;
				#endregion end standard
				#endregion
			}
		}
		/// <summary>
		/// Cuts a key from the preformatted string a. Each set flag copies the 4 characters at 0,
		/// 5, 10, 15, 20 or 25, skipping the character between slices; each cleared flag derives
		/// two bytes from the key so far, as in BuildPrimaryKey. Example: with only x and y set,
		/// the result is a[0..3], then hashed bytes for b, e, l and u, then a[25..28]. Substring
		/// throws if a is too short for a set slice; 29 characters cover all six.
		/// </summary>
		internal static string BuildKeyFromSegments(
			string a,
			bool b,
			bool e,
			bool l,
			bool u,
			bool x,
			bool y)
		{
			// On macOS, a is ignored and the six flags go to gpTQD1Jhmi with true as the last
			// argument.
			if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(
				System.Runtime.InteropServices.OSPlatform.OSX))
			{
				return gpTQD1Jhmi(
					b,
					e,
					l,
					u,
					x,
					y,
					true);
			}
			#region #standard
			#region begin standard
			System.String key = "";
			if (x)
			{
				key = a.Substring(
					0,
					4) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			else
			{
				// As in BuildPrimaryKey, a cleared x leaves KqT1ttjTA(3234) as the first segment
				// without an appended separator.
				key = Resources.StringLookup.KqT1ttjTA(3234);
			}
			if (b)
			{
				key += a.Substring(
					5,
					4) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			else
			{
				byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
				key += key1[6].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				key += key1[7].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			if (e)
			{
				key += a.Substring(
					10,
					4) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			else
			{
				byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
				key += key1[15].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				key += key1[7].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			if (l)
			{
				key += a.Substring(
					15,
					4) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			else
			{
				byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
				key += key1[2].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				key += key1[14].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			if (u)
			{
				key += a.Substring(
					20,
					4) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			else
			{
				byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
				key += key1[1].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				key += key1[9].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
			}
			// The final slice is copied without a separator, matching the ending of
			// BuildPrimaryKey.
			if (y)
			{
				key += a.Substring(
					25,
					4);
			}
			else
			{
				byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
				key += key1[6].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				key += key1[8].ToString(Resources.StringLookup.KqT1ttjTA(3226));
			}
			return key;
			#endregion end standard
			#endregion
		}
		/// <summary>
		/// Builds the key the same way as BuildPrimaryKey, but reads the _CandidateSchema cache. It
		/// takes the b and l segments from UfMGxhyRN2 and OQwGu0e3yj instead of qyDGh3adni and
		/// M5sGp1Oc4A. The u, a, e and x sources and every fallback index pair are the same.
		/// </summary>
		internal static string BuildAlternateKey(
			bool a,
			bool b,
			bool e,
			bool l,
			bool u,
			bool x,
			bool y)
		{
			if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(
				System.Runtime.InteropServices.OSPlatform.OSX))
			{
				return gpTQD1Jhmi(
					a,
					b,
					e,
					l,
					u,
					x,
					true);
			}
			lock (_RequestSchema)
			{
				#region #standard
				#region begin standard
				// Same short cut and the same one-place argument shift as in BuildPrimaryKey,
				// applied to _CandidateSchema.
				if (y
					&& _CandidateSchema != null
					&& _CandidateSchema.Length >= 29)
				{
					return BuildKeyFromSegments(
						_CandidateSchema,
						a,
						b,
						e,
						l,
						u,
						x);
				}
				System.String key = "";
				if (u)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(RJ3GtfFU19()));
					key = key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					key = Resources.StringLookup.KqT1ttjTA(3234);
				}
				if (a)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadIdentifiers()));
					key += key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key1[6].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[7].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (b)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(UfMGxhyRN2()));
					key += key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key1[15].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[7].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (e)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadHardwareFingerprint()));
					key += key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key1[2].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[14].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (l)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OQwGu0e3yj()));
					key += key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				else
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key1[1].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[9].ToString(Resources.StringLookup.KqT1ttjTA(3226)) + Resources.StringLookup.KqT1ttjTA(1230);
				}
				if (x)
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MSBGKJFcph()));
					key += key1[3].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[11].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				}
				else
				{
					byte[] key1 = Resources.StringLookup.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(key));
					key += key1[6].ToString(Resources.StringLookup.KqT1ttjTA(3226));
					key += key1[8].ToString(Resources.StringLookup.KqT1ttjTA(3226));
				}
				return key;
				#endregion end standard
				#endregion
			}
		}
		/// <summary>
		/// Starts from KqT1ttjTA(3428), prefixed with a when a is non-empty, and passes the text
		/// through H4WG9xLYDJ. The first 16 bytes of its UTF-16 encoding are formatted with
		/// KqT1ttjTA(3226) and wrapped between KqT1ttjTA(3512) and KqT1ttjTA(3518). a must not be
		/// null, and H4WG9xLYDJ must return at least 8 characters, since UTF-16 gives two bytes per
		/// character here.
		/// </summary>
		internal static void BuildMachineKey(
			string a,
			out string b)
		{
			System.String c = Resources.StringLookup.KqT1ttjTA(3428);
			if (a.Length > 0)
			{
				c = a + c;
			}
			c = H4WG9xLYDJ(c);
			byte[] key = System.Text.Encoding.Unicode.GetBytes(c);
			c = "";
			for (int i = 0; i < 16; i++)
			{
				c += key[i].ToString(Resources.StringLookup.KqT1ttjTA(3226));
			}
			c = Resources.StringLookup.KqT1ttjTA(3512) + c + Resources.StringLookup.KqT1ttjTA(3518);
			// Each insert offset counts the prefix and the separators already inserted, so the
			// four inserts must run in ascending order; reordering them moves the separators.
			c = c.Insert(
				9,
				Resources.StringLookup.KqT1ttjTA(1230));
			c = c.Insert(
				14,
				Resources.StringLookup.KqT1ttjTA(1230));
			c = c.Insert(
				19,
				Resources.StringLookup.KqT1ttjTA(1230));
			c = c.Insert(
				24,
				Resources.StringLookup.KqT1ttjTA(1230));
			b = c;
		}
		/// <summary>
		/// Always requests scrambling from ComputeMachineKey, so callers of this entry never get
		/// the unscrambled form.
		/// </summary>
		internal static void GetMachineKey(
			string a,
			out string b)
		{
			ComputeMachineKey(
				a,
				true,
				out b);
		}
		/// <summary>
		/// Chooses the identity source: _StructSchema if it has at least 29 characters; otherwise
		/// the first of LoadHardwareFingerprint, M5sGp1Oc4A and LoadIdentifiers that does not
		/// throw; otherwise an empty string. It appends KqT1ttjTA(3524), prefixes a when non-empty,
		/// and passes the text through H4WG9xLYDJ. ScrambleBytes is applied only when b is set, and
		/// 16 bytes are formatted as in BuildMachineKey.
		/// </summary>
		static void ComputeMachineKey(
			string a,
			bool b,
			out string e)
		{
			string l = "";
			if (_StructSchema != null && _StructSchema.Length >= 29)
			{
				l = _StructSchema;
			}
			else
			{
				// Each nested catch falls back only on an exception from the source before it. A
				// source that returns an empty string is kept, not skipped.
				try
				{
					l = LoadHardwareFingerprint();
				}
				catch
				{
					try
					{
						l = M5sGp1Oc4A();
					}
					catch
					{
						try
						{
							l = LoadIdentifiers();
						}
						catch
						{
							l = "";
						}
					}
				}
			}
			l += Resources.StringLookup.KqT1ttjTA(3524);
			if (a.Length > 0)
			{
				l = a + l;
			}
			l = H4WG9xLYDJ(l);
			byte[] u = System.Text.Encoding.Unicode.GetBytes(l);
			// ScrambleBytes keeps the array length, so the 16-byte read below needs the same
			// minimum input with or without scrambling.
			if (b)
			{
				u = ScrambleBytes(u);
			}

			l = "";
			for (int i = 0; i < 16; i++)
			{
				l += u[i].ToString(Resources.StringLookup.KqT1ttjTA(3226));
			}
			l = Resources.StringLookup.KqT1ttjTA(3512) + l + Resources.StringLookup.KqT1ttjTA(3518);
			l = l.Insert(
				9,
				Resources.StringLookup.KqT1ttjTA(1230));
			l = l.Insert(
				14,
				Resources.StringLookup.KqT1ttjTA(1230));
			l = l.Insert(
				19,
				Resources.StringLookup.KqT1ttjTA(1230));
			l = l.Insert(
				24,
				Resources.StringLookup.KqT1ttjTA(1230));
			e = l;
		}

		/// <summary>
		/// Returns a same-length array in which each byte is XORed with a keystream seeded from the
		/// whole input. The first loop folds every byte into a 64-bit FNV-1a hash using that
		/// standard's offset basis and prime; ulong arithmetic wraps on overflow. An empty input
		/// gives an empty result.
		/// </summary>
		static byte[] ScrambleBytes(byte[] a)
		{
			ulong b = 14695981039346656037UL;
			for (int i = 0; i < a.Length; i++)
			{
				b ^= a[i];
				b *= 1099511628211UL;
			}
			byte[] c = new byte[a.Length];
			for (int i = 0; i < a.Length; i++)
			{
				// Each byte advances the state by one xorshift64* step: three shifts update the
				// state, and the low byte of the state times the multiplier becomes the key byte.
				// The term (byte)(i * 131) adds a position-dependent byte; for i = 2, 262
				// truncates to 6.
				b ^= b >> 12;
				b ^= b << 25;
				b ^= b >> 27;
				ulong key = b * 2685821657736338717UL;
				c[i] = (byte)(a[i] ^ (byte)key ^ (byte)(i * 131));
			}
			return c;
		}

		/// <summary>
		/// The content e is written to the path built from a and b, since the arguments are
		/// reordered for WritePolicyBytes. The result is the count of bytes written, or 0 when
		/// WritePolicyBytes reports failure or any exception is thrown.
		/// </summary>
		internal static uint WritePolicyFile(
			string a,
			string b,
			string e)
		{
			try
			{
				return WritePolicyBytes(
					e,
					a,
					b);
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// Returns the ASCII text of the file named by a and b, or "" on any exception, including
		/// the one ReadFileAsText throws when the open fails.
		/// </summary>
		internal static string TryReadFileText(
			string a,
			string b)
		{
			try
			{
				return ReadFileAsText(
					a,
					b);
			}
			catch
			{
				return "";
			}
		}
	/// <summary>
	/// Constructs an AdapterState from b, then loads the XML text a through FromXmlString.
	/// Exceptions from either call reach the caller.
	/// </summary>
	internal static LicenseKeyProvider.AdapterState CreateRsaFromXml(
		string a,
		int b)
	{
		LicenseKeyProvider.AdapterState c = new LicenseKeyProvider.AdapterState(
			b);
		c.FromXmlString(
			a);
		return c;
	}
	/// <summary>
	/// Passes both buffers to gWmNdfFgAA in the same order and returns its result unchanged.
	/// </summary>
	internal static bool VerifySignature(
			LicenseKeyProvider.AdapterState a,
			byte[] b,
			byte[] e)
		{
			return a.gWmNdfFgAA(
				b,
				e);
		}
		/// <summary>
		/// Sizes the buffer from the stream length. The loop is needed because FileStream.Read may
		/// return fewer bytes than requested; c tracks the write offset and d the bytes still
		/// missing. FileShare.Read lets other readers open the file meanwhile.
		/// </summary>
		internal static byte[] ReadFileBytes(
			string a)
		{
			byte[] e;
			using (System.IO.FileStream b = new System.IO.FileStream(
				a,
				System.IO.FileMode.Open,
				System.IO.FileAccess.Read,
				System.IO.FileShare.Read))
			{
				int c = 0;
				int d = (int)b.Length;
				e = new byte[d];
				while (d > 0)
				{
					int i = b.Read(
						e,
						c,
						d);
					c += i;
					d -= i;
				}
			}
			return e;
		}
		/// <summary>
		/// FileMode.Create creates the file or truncates an existing one. While it is open, other
		/// handles may read but not write.
		/// </summary>
		public static void SaveFileBytes(
			string a,
			byte[] b)
		{
			using (System.IO.FileStream c = new System.IO.FileStream(
				a,
				System.IO.FileMode.Create,
				System.IO.FileAccess.Write,
				System.IO.FileShare.Read))
			{
				c.Write(
					b,
					0,
					b.Length);
			}
		}
		/// <summary>
		/// Opens a + KqT1ttjTA(3608) + b through CreateFile with issuerSchema as the access value.
		/// It then reads GetFileSize bytes in one ReadFile call and decodes them as ASCII. A handle
		/// equal to 0xffffffff is treated as an open failure and raises an Exception whose message
		/// is a.
		/// </summary>
		static string ReadFileAsText(
			string a,
			string b)
		{
			System.IntPtr c = new System.IntPtr(
				0);
			System.UInt32 d = CreateFile(
				a + Resources.StringLookup.KqT1ttjTA(3608) + b,
				issuerSchema,
				1,
				c,
				3,
				0,
				c);
			if (d != 0xffffffff)
			{
				System.UInt32 size = GetFileSize(
					d,
					c);
				byte[] e = new byte[(int)size];
				System.UInt32 f = 0;
				ReadFile(
					d,
					e,
					size,
					ref f,
					c);
				CloseHandle(
					d);
				return System.Text.Encoding.ASCII.GetString(
					e,
					0,
					e.Length);
			}
			else
			{
				throw new System.Exception(a);
			}
		}

		/// <summary>
		/// Encodes a as ASCII, so characters outside that range are replaced. The file b +
		/// KqT1ttjTA(3608) + e is created with policySchema as the access value, and the bytes go
		/// out in one WriteFile call. The handle is closed before the result is checked; the
		/// written count is returned only when WriteFile succeeded, otherwise 0.
		/// </summary>
		static System.UInt32 WritePolicyBytes(
			string a,
			string b,
			string e)
		{
			System.UInt32 c = 0;
			byte[] d = System.Text.Encoding.ASCII.GetBytes(
				a);
			System.UInt32 f = CreateFile(
				b + Resources.StringLookup.KqT1ttjTA(3608) + e,
				policySchema,
				2,
				System.IntPtr.Zero,
				2,
				0,
				System.IntPtr.Zero);
			System.Boolean g = WriteFile(
				f,
				d,
				(System.UInt32)d.Length,
				ref c,
				System.IntPtr.Zero);
			CloseHandle(f);
			if (!g)
			{
				return 0;
			}
			return c;
		}

	/// <summary>
	/// While getterSchema is false, runs one WMI query and caches the first non-empty
	/// KqT1ttjTA(3648) value in watcherSchema and the first non-empty KqT1ttjTA(3674) value in
	/// m_ContextSchema. getterSchema is set even after an exception, so a failed query is not
	/// retried.
	/// </summary>
	static string LoadIdentifiers()
		{
			if (getterSchema == false)
			{
				try
				{
					System.String licensee = System.String.Empty;
					LicenseKeyProvider.WmiResultSet lic =
						new LicenseKeyProvider.WmiConnection(
							Resources.StringLookup.KqT1ttjTA(3614),
							Resources.StringLookup.KqT1ttjTA(3648)).Query();
					// Rows are scanned in order until one yields a non-empty value. A row whose
					// indexer throws is passed over by the empty catch.
					foreach (LicenseKeyProvider.WmiRecord dm in lic)
					{
						if (licensee == System.String.Empty)
						{
							try
							{
								if (dm[Resources.StringLookup.KqT1ttjTA(3648)] != null)
								{
									licensee = dm[Resources.StringLookup.KqT1ttjTA(3648)].ToString();
									if (licensee.Length == 0)
									{
										licensee = System.String.Empty;
									}
									else
									{
										break;
									}
								}
							}
							catch
							{
							}
						}
					}
					watcherSchema = licensee;
					// The same result set is enumerated again from its first row to find the
					// second property.
					foreach (LicenseKeyProvider.WmiRecord dm in lic)
					{
						if (m_ContextSchema == System.String.Empty)
						{
							try
							{
								if (dm[Resources.StringLookup.KqT1ttjTA(3674)] != null)
								{
									m_ContextSchema = dm[Resources.StringLookup.KqT1ttjTA(3674)].ToString();
									if (m_ContextSchema.Length == 0)
									{
										m_ContextSchema = System.String.Empty;
									}
									else
									{
										break;
									}
								}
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
				getterSchema = true;
			}
			if (watcherSchema == System.String.Empty)
			{
				watcherSchema = "";
			}
			return watcherSchema;
		}

		/// <summary>
		/// Ensures the cache is loaded, then returns m_ContextSchema, falling back to watcherSchema
		/// when it is null or empty.
		/// </summary>
		static string GetPrimaryIdentifier()
		{
			LoadIdentifiers();
			if (System.String.IsNullOrEmpty(m_ContextSchema))
			{
				return watcherSchema;
			}
			return m_ContextSchema;
		}

		/// <summary>
		/// Builds two parallel strings from one WMI result: _ExpressionSchema through MuhG5DYER9
		/// and clientSchema through PoQGIDaR6u. Each concatenates the same three properties in the
		/// same order. An exception leaves both fields with whatever they held before the throw.
		/// </summary>
		static string LoadHardwareFingerprint()
		{
			if (m_FieldSchema == false)
			{
				// The flag is set before the query, so neither a failure nor a reentrant call
				// queries again.
				m_FieldSchema = true;
				try
				{
					LicenseKeyProvider.WmiResultSet results = tZqGqxP98E(Resources.StringLookup.KqT1ttjTA(3710));

					_ExpressionSchema = MuhG5DYER9(results, Resources.StringLookup.KqT1ttjTA(3744)) +
						MuhG5DYER9(results, Resources.StringLookup.KqT1ttjTA(3762)) +
						MuhG5DYER9(results, Resources.StringLookup.KqT1ttjTA(3790));

					clientSchema = PoQGIDaR6u(results, Resources.StringLookup.KqT1ttjTA(3744)) +
						PoQGIDaR6u(results, Resources.StringLookup.KqT1ttjTA(3762)) +
						PoQGIDaR6u(results, Resources.StringLookup.KqT1ttjTA(3790));
				}
				catch
				{
				}
				if (_ExpressionSchema == System.String.Empty)
				{
					_ExpressionSchema = "";
				}
			}
			return _ExpressionSchema;
		}

		/// <summary>
		/// Ensures the load has run, then returns clientSchema, falling back to _ExpressionSchema
		/// when clientSchema is null or empty.
		/// </summary>
		static string GetHardwareFingerprint()
		{
			LoadHardwareFingerprint();

			if (System.String.IsNullOrEmpty(clientSchema))
			{
				return _ExpressionSchema;
			}
			return clientSchema;
		}
		#endregion
	}
}
