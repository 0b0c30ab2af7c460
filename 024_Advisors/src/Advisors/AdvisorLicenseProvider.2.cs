/*
 * Issues and checks licenses for this partial provider and supplies the helpers the checks rely
 * on. GetLicense, EnsureInitialized and the background-worker handlers all lock on
 * m_AnnotationIssuer and route into Y9aQJ2rdx8, either inline or on a BackgroundWorker. A
 * four-word shift-and-xor random generator keeps its state in instance fields that SeedRandom
 * resets and every Next* method advances. ValidateLicenseBlock and TryActivateLicense send
 * nonce-tagged requests to a license server, check that the reply echoes the nonce, and start
 * periodic timers. Failures go through ShowLicenseFailure or ReportRevoked, which may show a
 * message, disable the main window and end the process.
 */
namespace Advisors {
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
partial class AdvisorLicenseProvider : LicenseProvider
{
	/// <summary>
	/// Runs CoInitializeSecurity only when the process is on Windows; on other platforms it does
	/// nothing.
	/// </summary>
	static internal void InitializeSecurity()
	{
		if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
		{
			CoInitializeSecurity(System.IntPtr.Zero, -1, System.IntPtr.Zero, System.IntPtr.Zero, 0, 3, System.IntPtr.Zero, 0, System.IntPtr.Zero);
		}
	}

	/// <summary>
	/// Maps hive selector 1, 2 or 3 to a fixed key constant, and any other value, including 0 and
	/// negatives, to the default constant. Selector 1 reads m_TaskAdvisor, the field NextBool also
	/// uses as its starting mask, so the two stay coupled. The chosen key and the access value are
	/// then passed unchanged to RegistryKeyHandle.YFyBItmGQi.
	/// </summary>
	private static AdvisorLicenseProvider.RegistryKeyHandle CreateSecurityHandle(int hive, int access)
	{
		uint hiveKey;
		switch (hive)
		{
			case 1: hiveKey = m_TaskAdvisor; break;
			case 2: hiveKey = 2147483651u; break;
			case 3: hiveKey = 2147483650u; break;
			default: hiveKey = 2147483649u; break;
		}
		return AdvisorLicenseProvider.RegistryKeyHandle.YFyBItmGQi(hiveKey, access);
	}

	/// <summary>
	/// Returns 0 for a count of 0 and otherwise a fixed size that depends only on process bitness:
	/// 256 for a 32-bit process and 512 for a 64-bit one. The actual count value is ignored beyond
	/// the zero test.
	/// </summary>
	private static int GetBufferSize(int count)
	{
		if (count == 0) { return 0; }
		if (!System.Environment.Is64BitProcess) { return 256; }
		return 512;
	}

	/// <summary>
	/// Compared with filterIssuer in GetLicense: the background path is taken only when
	/// filterIssuer is not 0.
	/// </summary>
	private static int GetFilterValue()
	{
		return 0;
	}

	/// <summary>
	/// Unpacks the four-element array that GetLicense passes to RunWorkerAsync, in the same order:
	/// context, type, instance, allowExceptions. The check runs under the same lock as GetLicense,
	/// so it cannot overlap a foreground check.
	/// </summary>
	private void OnBackgroundWork(object sender, System.ComponentModel.DoWorkEventArgs e)
	{
		object[] arguments = (object[])e.Argument;
		System.ComponentModel.LicenseContext context = arguments[0] as System.ComponentModel.LicenseContext;
		System.Type type = arguments[1] as System.Type;
		object instance = arguments[2];
		bool allowExceptions = (bool)arguments[3];
		lock (m_AnnotationIssuer)
		{
			e.Result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
		}
	}

	/// <summary>
	/// Signals EvaluationMonitor that the background check has finished, under the shared lock so
	/// the signal waits for any check still holding it.
	/// </summary>
	private void OnBackgroundWorkCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
	{
		lock (m_AnnotationIssuer)
		{
			IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
		}
	}

	/// <summary>
	/// Uses globalIssuer as a re-entrancy gate: any call that arrives while it is set gets an
	/// immediate PendingLicense. Otherwise the check runs in the background when filterIssuer is
	/// nonzero and the context is not design time. Design-time checks, or all checks when
	/// filterIssuer is 0, run inline; the flag is then cleared and CheckFinished is called before
	/// the license is returned.
	/// </summary>
	public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions)
	{
		lock (m_AnnotationIssuer)
		{
			IntelliLock.Licensing.EvaluationMonitor._ContainerGetter = true;
			if (globalIssuer)
			{
				return new AdvisorLicenseProvider.PendingLicense(this, "");
			}
			globalIssuer = true;
			bool runInBackground = true;
			if (context != null && context.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
			{
				runInBackground = false;
			}
			// The non-short-circuit & evaluates both operands, so a design-time context forces the
			// inline path even when filterIssuer is nonzero.
			if (!(GetFilterValue() == filterIssuer) & runInBackground)
			{
				System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
				worker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnBackgroundWork);
				worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnBackgroundWorkCompleted);
				worker.RunWorkerAsync(new object[] { context, type, instance, allowExceptions });
				// The caller gets a PendingLicense at once; the real result ends up in the
				// worker's e.Result and is not returned from here.
				return new AdvisorLicenseProvider.PendingLicense(this, "");
			}
			System.ComponentModel.License license = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
			globalIssuer = false;
			IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
			return license;
		}
	}

	/// <summary>
	/// Runs the license check at most once per process, using helperIssuer as a one-shot flag. The
	/// flag is tested and set before the lock is taken, and the check runs on a fresh provider
	/// instance with no context and true in the instance position.
	/// </summary>
	static internal void EnsureInitialized()
	{
		if (!helperIssuer)
		{
			helperIssuer = true;
			lock (m_AnnotationIssuer)
			{
				new AdvisorLicenseProvider().Y9aQJ2rdx8(null, typeof(AdvisorLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
				IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
			}
		}
	}

	/// <summary>
	/// Joins the license directory with "&lt;assembly name&gt;&lt;separator&gt;&lt;fileName&gt;"
	/// using the format string looked up at 44. GetTempLicensePath uses the same format with the
	/// temp directory, and GetLicenseCachePath uses a different format (76).
	/// </summary>
	static internal string GetLicenseFilePath(string fileName)
	{
		string directory = GetLicenseDirectory(System.ComponentModel.LicenseManager.CurrentContext);
		return string.Format(Resources2.StringLookup.KqT1ttjTA(44), directory, typeof(ILLicenseModule).Assembly.GetName().Name + Resources2.StringLookup.KqT1ttjTA(70) + fileName);
	}

	static internal string GetLicenseCachePath(string fileName)
	{
		string directory = GetLicenseDirectory(System.ComponentModel.LicenseManager.CurrentContext);
		return string.Format(Resources2.StringLookup.KqT1ttjTA(76), directory, typeof(ILLicenseModule).Assembly.GetName().Name + Resources2.StringLookup.KqT1ttjTA(70) + fileName);
	}

	static internal string GetTempLicensePath(string fileName)
	{
		return string.Format(Resources2.StringLookup.KqT1ttjTA(44), System.IO.Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + Resources2.StringLookup.KqT1ttjTA(70) + fileName);
	}

	/// <summary>
	/// Returns an empty string for null or empty input. Otherwise it encodes the text with the
	/// system default encoding and passes the bytes through xUvBH0yf5. BitConverter.ToString
	/// renders the result as hyphen-separated hex pairs, and every occurrence of the looked-up
	/// string is then removed. Because Encoding.Default is used, the same text can yield different
	/// bytes on machines with different default encodings.
	/// </summary>
	static internal string HashToHex(string text)
	{
		if (text == null || text.Length == 0) { return string.Empty; }
		return System.BitConverter.ToString(Resources2.StringLookup.xUvBH0yf5(System.Text.Encoding.Default.GetBytes(text))).Replace(Resources2.StringLookup.KqT1ttjTA(104), "");
	}

	/// <summary>
	/// Prefers the directory the design-time type resolution service reports for the module's
	/// assembly. If no context or no service is available, it falls back to the assembly CodeBase
	/// with the looked-up prefix removed. If CodeBase does not start with that prefix, it uses the
	/// module's fully qualified file name instead.
	/// </summary>
	static internal string GetLicenseDirectory(System.ComponentModel.LicenseContext context)
	{
		string path = null;
		if (context != null)
		{
			System.ComponentModel.Design.ITypeResolutionService resolver = (System.ComponentModel.Design.ITypeResolutionService)context.GetService(typeof(System.ComponentModel.Design.ITypeResolutionService));
			if (resolver != null)
			{
				path = System.IO.Path.GetDirectoryName(resolver.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
			}
		}
		if (path != null) { return path; }
		path = typeof(ILLicenseModule).Assembly.CodeBase;
		if (path.StartsWith(Resources2.StringLookup.KqT1ttjTA(110)))
		{
			path = path.Replace(Resources2.StringLookup.KqT1ttjTA(110), "");
		}
		else
		{
			path = typeof(ILLicenseModule).Module.FullyQualifiedName;
		}
		return System.IO.Path.GetDirectoryName(path);
	}

	/// <summary>
	/// Only the first state word depends on the seed; the other three are reset from the fixed
	/// fields _IssuerAdvisor, _VisitorAdvisor and m_ServiceAdvisor. So equal seeds always replay
	/// the same sequence.
	/// </summary>
	internal void SeedRandom(int seed)
	{
		m_AdvisorAdvisor = (uint)(seed); _MethodAdvisor = _IssuerAdvisor; _ProxyAdvisor = _VisitorAdvisor; registryAdvisor = m_ServiceAdvisor;
	}

	/// <summary>
	/// Advances the four-word state one step: the oldest word is shifted and xored, the words
	/// rotate down, and the newest word is rebuilt from itself and the mixed value. The low 31 bits
	/// become the result, so it lies in 0..2147483647. The single value 2147483647 is rejected by
	/// drawing again, which narrows the range to 0..2147483646.
	/// </summary>
	internal int NextInt()
	{
		uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
		m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
		registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8));
		uint value = registryAdvisor & 2147483647u;
		if (value == 2147483647u) { return NextInt(); }
		return (int)(value);
	}

	/// <summary>
	/// Throws for a negative bound. Otherwise it scales a fresh 31-bit value by the factor
	/// procIssuer and by maxValue, truncating toward zero. A bound of 0 therefore always yields 0.
	/// </summary>
	internal int NextIntBelow(int maxValue)
	{
		if (maxValue < 0)
		{
			throw new System.Exception(Resources2.StringLookup.KqT1ttjTA(130) + maxValue.ToString() + Resources2.StringLookup.KqT1ttjTA(156));
		}
		uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
		m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
		return (int)(procIssuer * ((2147483647) & (int)(registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8)))) * maxValue);
	}

	/// <summary>
	/// Any result from the core that falls outside [minValue, maxValue] is replaced by maxValue, so
	/// callers always get a value within the inclusive bounds.
	/// </summary>
	internal int NextIntRange(int minValue, int maxValue)
	{
		int value = NextIntRangeCore(minValue, maxValue);
		if (value < minValue || value > maxValue) { return maxValue; }
		return value;
	}

	/// <summary>
	/// Throws when minValue exceeds maxValue. The int subtraction can wrap: for -2000000000 and
	/// 2000000000 the true span of 4000000000 exceeds int.MaxValue and becomes -294967296. That
	/// negative range selects the branch that uses the full unsigned word, the long difference and
	/// the factor mapAdvisor instead of procIssuer.
	/// </summary>
	private int NextIntRangeCore(int minValue, int maxValue)
	{
		if (minValue > maxValue)
		{
			throw new System.Exception(Resources2.StringLookup.KqT1ttjTA(208));
		}
		uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
		m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
		int range = maxValue - minValue;
		if (range < 0)
		{
			return minValue + (int)(mapAdvisor * ((registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8))) * ((long)maxValue - (long)minValue)));
		}
		return minValue + (int)(procIssuer * ((2147483647) & (int)(registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8)))) * range);
	}

	/// <summary>
	/// Returns procIssuer times a fresh 31-bit value; the range of the result depends entirely on
	/// that field.
	/// </summary>
	internal double NextDouble()
	{
		uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
		m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
		return procIssuer * ((2147483647) & (int)(registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8))));
	}

	/// <summary>
	/// Works on local copies of the four state words and writes them back only at the end. Each
	/// step emits its new word as four little-endian bytes while at least four bytes remain; limit
	/// is Length - 3 so the loop stops before a partial word. For a 6-byte buffer, one loop step
	/// fills bytes 0 to 3. One further step then fills bytes 4 and 5 from its two low bytes and
	/// discards the rest of that word. An empty buffer leaves the state unchanged.
	/// </summary>
	internal void FillRandomBytes(byte[] buffer)
	{
		uint state0 = m_AdvisorAdvisor;
		uint state1 = _MethodAdvisor;
		uint state2 = _ProxyAdvisor;
		uint state3 = registryAdvisor;
		int index = 0;
		uint mixed;
		int limit = buffer.Length - 3;
		while (index < limit)
		{
			mixed = state0 ^ (state0 << 11); state0 = state1; state1 = state2; state2 = state3;
			state3 = (state3 ^ (state3 >> 19)) ^ (mixed ^ (mixed >> 8));
			buffer[index++] = (byte)(state3);
			buffer[index++] = (byte)(state3 >> 8);
			buffer[index++] = (byte)(state3 >> 16);
			buffer[index++] = (byte)(state3 >> 24);
		}
		if (index < buffer.Length)
		{
			mixed = state0 ^ (state0 << 11); state0 = state1; state1 = state2; state2 = state3;
			state3 = (state3 ^ (state3 >> 19)) ^ (mixed ^ (mixed >> 8));
			buffer[index++] = (byte)(state3);
			if (index < buffer.Length)
			{
				buffer[index++] = (byte)(state3 >> 8);
				if (index < buffer.Length)
				{
					buffer[index++] = (byte)(state3 >> 16);
					if (index < buffer.Length)
					{
						buffer[index] = (byte)(state3 >> 24);
					}
				}
			}
		}
		m_AdvisorAdvisor = state0; _MethodAdvisor = state1; _ProxyAdvisor = state2; registryAdvisor = state3;
	}

	/// <summary>
	/// Returns the full 32-bit new state word. It is the only draw here that can return values with
	/// the top bit set.
	/// </summary>
	internal uint NextUInt()
	{
		uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
		m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
		return registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8));
	}

	/// <summary>
	/// Masks the new word to 31 bits without the retry NextInt uses, so 2147483647 can be returned
	/// here.
	/// </summary>
	internal int NextNonNegativeInt()
	{
		uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
		m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
		return (2147483647) & (int)(registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8)));
	}

	/// <summary>
	/// Serves booleans one bit at a time from the cached word _ErrorAdvisor, using
	/// m_PrototypeAdvisor as a moving single-bit mask. While the mask is above 1 it shifts right
	/// and tests the next bit without advancing the generator. When it reaches 1, a fresh word is
	/// drawn and the mask restarts from m_TaskAdvisor. The result is true when the tested bit is
	/// clear.
	/// </summary>
	internal bool NextBool()
	{
		if (m_PrototypeAdvisor == 1u)
		{
			uint mixed = m_AdvisorAdvisor ^ (m_AdvisorAdvisor << 11);
			m_AdvisorAdvisor = _MethodAdvisor; _MethodAdvisor = _ProxyAdvisor; _ProxyAdvisor = registryAdvisor;
			_ErrorAdvisor = registryAdvisor = (registryAdvisor ^ (registryAdvisor >> 19)) ^ (mixed ^ (mixed >> 8));
			m_PrototypeAdvisor = m_TaskAdvisor;
			return ((_ErrorAdvisor & m_PrototypeAdvisor) == 0u);
		}
		return ((_ErrorAdvisor & (m_PrototypeAdvisor = m_PrototypeAdvisor >> 1)) == 0u);
	}

	private void EmptyHandler()
	{
	}

	/// <summary>
	/// Compares the current time with the time recorded at the previous tick, in FILETIME units of
	/// 100 ns, so 10000000 is one second. If the two readings are less than one second apart in
	/// either direction, the process is terminated with exit code 1. Otherwise the current time is
	/// stored for the next tick.
	/// </summary>
	private static void CheckClockRollback(object sender, System.Timers.ElapsedEventArgs e)
	{
		if (System.Math.Abs(System.DateTime.Now.ToFileTimeUtc() - decoratorAdvisor.ToFileTimeUtc()) < 10000000)
		{
			TerminateProcess(GetCurrentProcess(), 1);
		}
		decoratorAdvisor = System.DateTime.Now;
	}

	/// <summary>
	/// Returns false rather than throwing when either span would run past its array end. A count of
	/// 0 with in-range offsets returns true.
	/// </summary>
	private static bool MatchesAt(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
	{
		if (firstOffset + count > first.Length || secondOffset + count > second.Length) { return false; }
		for (int index = 0; index < count; index++)
		{
			if (first[firstOffset + index] != second[secondOffset + index]) { return false; }
		}
		return true;
	}

	/// <summary>
	/// Reports an unlicensed state using the settings' own message, creatorRegistry.
	/// </summary>
	private static void ReportUnlicensed(AdvisorLicenseProvider.LicenseSettings settings)
	{
		ShowLicenseFailure(settings, settings.creatorRegistry);
	}

	/// <summary>
	/// Reports with a fixed looked-up message rather than one from settings.
	/// </summary>
	private static void ReportExpired(AdvisorLicenseProvider.LicenseSettings settings)
	{
		ShowLicenseFailure(settings, Resources2.StringLookup.KqT1ttjTA(274));
	}

	/// <summary>
	/// m_ProcessRegistry decides whether the message is shown at all. m_ContextRegistry decides
	/// whether the main window is disabled first and whether the process is terminated afterwards.
	/// When proccesorAdvisor is also set, a reminder timer starts after _RoleAdvisor ms and repeats
	/// every 30 seconds. EvaluationMonitor.LicenseExpiredCall runs in every case, before any
	/// termination.
	/// </summary>
	private static void ShowLicenseFailure(AdvisorLicenseProvider.LicenseSettings settings, string message)
	{
		if (settings.m_ProcessRegistry)
		{
			if (settings.m_ContextRegistry)
			{
				if (proccesorAdvisor)
				{
					// Storing the timer in the static composerPolicy keeps a reference to it and
					// replaces any reminder timer started earlier.
					AdvisorLicenseProvider.ExpirationWatcher.composerPolicy = new System.Threading.Timer(new System.Threading.TimerCallback(new AdvisorLicenseProvider.ExpirationWatcher().OnReminder), null, _RoleAdvisor, 30000);
				}
				try
				{
					if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
					{
						// MainWindowHandle can be zero for a process without a main window. Any
						// failure here is swallowed so the message is still shown.
						EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
					}
				}
				catch { }
			}
			ShowMessage(message);
		}
		IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
		if (settings.m_ContextRegistry)
		{
			try { TerminateProcess(GetCurrentProcess(), 1); } catch { }
		}
	}

	/// <summary>
	/// Follows the same sequence as ShowLicenseFailure, but the message display is gated by
	/// m_InterceptorRegistry and the text comes from adapterRegistry.
	/// </summary>
	private static void ReportRevoked(AdvisorLicenseProvider.LicenseSettings settings)
	{
		if (settings.m_InterceptorRegistry)
		{
			string message = settings.adapterRegistry;
			if (settings.m_ContextRegistry)
			{
				if (proccesorAdvisor)
				{
					AdvisorLicenseProvider.ExpirationWatcher.composerPolicy = new System.Threading.Timer(new System.Threading.TimerCallback(new AdvisorLicenseProvider.ExpirationWatcher().OnReminder), null, _RoleAdvisor, 30000);
				}
				try
				{
					if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
					{
						EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
					}
				}
				catch { }
			}
			ShowMessage(message);
		}
		IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
		if (settings.m_ContextRegistry)
		{
			try { TerminateProcess(GetCurrentProcess(), 1); } catch { }
		}
	}

	/// <summary>
	/// Writes a tag byte, a two-byte little-endian byte count and the UTF-8 bytes. Null, empty or
	/// whitespace-only values write nothing, and values are trimmed and cut to 128 characters
	/// first. For "abc" with tag 1 the output is 1, 3, 0, then the three bytes.
	/// </summary>
	private static void WriteStringField(System.IO.Stream stream, byte tag, string value)
	{
		if (string.IsNullOrEmpty(value)) { return; }
		value = value.Trim();
		if (value.Length == 0) { return; }
		if (value.Length > 128) { value = value.Substring(0, 128); }
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
		stream.WriteByte(tag);
		stream.WriteByte((byte)(bytes.Length & 255));
		stream.WriteByte((byte)((bytes.Length >> 8) & 255));
		stream.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Returns data unchanged unless settings.m_PageRegistry is set. Otherwise it appends a 7-byte
	/// header and the tagged machine-name and user-name fields. The header is four fixed marker
	/// bytes, a version byte of 1 and the two-byte little-endian length of the fields. If neither
	/// name can be read, or any step throws, the original array is returned, so the caller always
	/// gets a usable request.
	/// </summary>
	private static byte[] AppendMachineInfo(byte[] data, AdvisorLicenseProvider.LicenseSettings settings)
	{
		if (data == null || settings == null || !settings.m_PageRegistry) { return data; }
		try
		{
			string machineName = string.Empty;
			string userName = string.Empty;
			try { machineName = System.Environment.MachineName; } catch { }
			try { userName = System.Environment.UserName; } catch { }
			byte[] info;
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				WriteStringField(stream, 1, machineName);
				WriteStringField(stream, 2, userName);
				info = stream.ToArray();
			}
			if (info.Length == 0 || info.Length > 65535) { return data; }
			byte[] result = new byte[data.Length + 7 + info.Length];
			System.Array.Copy(data, 0, result, 0, data.Length);
			int position = data.Length;
			result[position++] = (byte)(73);
			result[position++] = (byte)(76);
			result[position++] = (byte)(70);
			result[position++] = (byte)(77);
			result[position++] = (byte)(1);
			result[position++] = (byte)(info.Length & 255);
			result[position++] = (byte)((info.Length >> 8) & 255);
			System.Array.Copy(info, 0, result, position, info.Length);
			return result;
		}
		catch
		{
			return data;
		}
	}

	/// <summary>
	/// Builds a request and sends it to one server or, when the looked-up separator appears past
	/// index 0, to each ';'-separated server in turn. It then classifies the reply, decrypts it
	/// with key and iv in CBC mode and checks the embedded record. On success it starts a new
	/// LicenseRenewer. Each failure path sets status and, unless silent is true, reports through
	/// ReportUnlicensed, ReportRevoked or ReportExpired.
	/// </summary>
	internal static bool ValidateLicenseBlock(byte[] key, byte[] iv, byte[] payload, AdvisorLicenseProvider.LicenseSettings keySettings, AdvisorLicenseProvider.LicenseSettings settings, ref IntelliLock.Licensing.LicenseStatus status, bool silent)
	{
		bool answered = false;
		try
		{
			byte[] nonce = new byte[8];
			System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
			ulong sessionId = System.BitConverter.ToUInt64(nonce, 0);
			// Uses the application identifier instead of the built key when one is available and
			// differs from the looked-up default.
			byte[] appId = System.Text.Encoding.Unicode.GetBytes(BuildImportedLicenseKey(true, true, true, true, true, true, true));
			string appIdentifier = GetAppIdentifier();
			if (appIdentifier != null && appIdentifier.Length > 0 && appIdentifier != Resources2.StringLookup.KqT1ttjTA(576))
			{
				appId = System.Text.Encoding.Unicode.GetBytes(appIdentifier);
			}
			byte[] payloadLength = System.BitConverter.GetBytes(payload.Length);
			// Request layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 holds the appId
			// length, and bytes 10 to 13 hold the payload length. The appId and the payload follow
			// from byte 14. A 20-byte appId and a 100-byte payload give 134 bytes. Convert.ToByte
			// throws for an appId longer than 255 bytes, which the outer catch treats as no
			// answer.
			byte[] request = new byte[14 + appId.Length + payload.Length];
			request[0] = (byte)(0);
			System.Array.Copy(nonce, 0, request, 1, 8);
			request[9] = System.Convert.ToByte(appId.Length);
			System.Array.Copy(payloadLength, 0, request, 10, 4);
			System.Array.Copy(appId, 0, request, 14, appId.Length);
			System.Array.Copy(payload, 0, request, 14 + appId.Length, payload.Length);
			request = AppendMachineInfo(request, keySettings);
			byte[] response = null;
			string server = keySettings._RefRegistry;
			if (keySettings._RefRegistry.IndexOf(Resources2.StringLookup.KqT1ttjTA(630)) > 0)
			{
				string[] servers = keySettings._RefRegistry.Split(';');
				foreach (string entry in servers)
				{
					string candidate = entry.Trim();
					AdvisorLicenseProvider.LicenseKeyReader reader = new AdvisorLicenseProvider.LicenseKeyReader(candidate);
					byte[] candidateResponse;
					// Any successful send sets answered, even when the reply is empty. The loop
					// keeps trying later servers until one returns data, and server remembers that
					// server for the renewer.
					if (reader.TrySend(request, out candidateResponse))
					{
						answered = true;
						response = candidateResponse;
						if (response != null && response.Length != 0)
						{
							server = candidate;
							break;
						}
					}
				}
			}
			else
			{
				AdvisorLicenseProvider.LicenseKeyReader reader = new AdvisorLicenseProvider.LicenseKeyReader(keySettings._RefRegistry);
				answered = reader.TrySend(request, out response);
			}
			if (!answered)
			{
				status = IntelliLock.Licensing.LicenseStatus.INVALID_KEY;
				if (!silent) { ReportUnlicensed(settings); }
				return false;
			}
			// A one-byte reply of 1 is reported as revoked with status Expired, and a one-byte
			// reply of 2 as OVERFLOW. An empty reply is also treated as OVERFLOW, because the
			// server did answer.
			if (response != null && response.Length == 1 && response[0] == 1)
			{
				status = IntelliLock.Licensing.LicenseStatus.Expired;
				if (!silent) { ReportRevoked(settings); }
				return false;
			}
			if (response != null && response.Length == 1 && response[0] == 2)
			{
				status = IntelliLock.Licensing.LicenseStatus.OVERFLOW;
				if (!silent) { ReportExpired(settings); }
				return false;
			}
			if (response == null || response.Length == 0)
			{
				status = IntelliLock.Licensing.LicenseStatus.OVERFLOW;
				if (!silent) { ReportExpired(settings); }
				return false;
			}
			System.Security.Cryptography.SymmetricAlgorithm cipher = Resources2.StringLookup.TyTXRgSF4();
			cipher.Mode = System.Security.Cryptography.CipherMode.CBC;
			System.Security.Cryptography.ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
			System.IO.MemoryStream plainStream = new System.IO.MemoryStream();
			System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(plainStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
			cryptoStream.Write(response, 0, response.Length);
			cryptoStream.FlushFinalBlock();
			byte[] plain = plainStream.ToArray();
			plainStream.Close();
			cryptoStream.Close();
			// After decryption the block must be accepted by settings.vgZiXkhnWN. Its layout is an
			// Int32 length, that many leading bytes, then the record. Record byte 0 must be 0 and
			// bytes 1 to 8 must echo this request's nonce. Bytes 9 to 24 hold the license GUID,
			// and bytes 25 and 29 hold two Int32 values: a count and an interval in seconds.
			if (settings.vgZiXkhnWN(plain))
			{
				System.IO.MemoryStream blockStream = new System.IO.MemoryStream(plain);
				System.IO.BinaryReader blockReader = new System.IO.BinaryReader(blockStream);
				blockStream.Position = 0;
				byte[] signature = blockReader.ReadBytes(blockReader.ReadInt32());
				byte[] record = blockReader.ReadBytes((int)(blockStream.Length - 4 - signature.Length));
				blockReader.Close();
				if (record.Length != 0 && record[0] == 0)
				{
					if (MatchesAt(nonce, record, 0, 1, 8))
					{
						byte[] licenseBytes = new byte[16];
						System.Array.Copy(record, 9, licenseBytes, 0, 16);
						System.Guid licenseGuid = new System.Guid(licenseBytes);
						int licenseCount = System.BitConverter.ToInt32(record, 25);
						int interval = System.BitConverter.ToInt32(record, 29);
						if (AdvisorLicenseProvider.LicenseRenewer.m_RulesPolicy != null)
						{
							// Stops the previous renewer before replacing the static reference, so
							// only one renewal timer stays active.
							AdvisorLicenseProvider.LicenseRenewer.m_RulesPolicy.Stop();
						}
						AdvisorLicenseProvider.LicenseRenewer.m_RulesPolicy = new AdvisorLicenseProvider.LicenseRenewer(sessionId, appId, licenseGuid, licenseCount, server, interval, settings);
						// The interval is in seconds; the timer first fires after one interval and
						// then repeats at that period.
						AdvisorLicenseProvider.LicenseRenewer.m_RulesPolicy._PropertyPolicy = new System.Threading.Timer(new System.Threading.TimerCallback(AdvisorLicenseProvider.LicenseRenewer.m_RulesPolicy.OnCheck), null, interval * 1000, interval * 1000);
						return true;
					}
					status = IntelliLock.Licensing.LicenseStatus.OVERFLOW;
					if (!silent) { ReportExpired(settings); }
					return false;
				}
				else
				{
					status = IntelliLock.Licensing.LicenseStatus.Expired;
					if (!silent) { ReportRevoked(settings); }
					return false;
				}
			}
			status = IntelliLock.Licensing.LicenseStatus.OVERFLOW;
			if (!silent) { ReportExpired(settings); }
			return false;
		}
		catch (System.Exception)
		{
			// When a failure happens after a server answered, such as a decryption error, the
			// status is OVERFLOW; when no server was reached, it is INVALID_KEY.
			status = answered ? IntelliLock.Licensing.LicenseStatus.OVERFLOW : IntelliLock.Licensing.LicenseStatus.INVALID_KEY;
			if (!silent)
			{
				if (answered) { ReportExpired(settings); }
				else { ReportUnlicensed(settings); }
			}
			return false;
		}
	}

	/// <summary>
	/// Calls ActivationLicense.H1Obia1MDC(true) as the process exits and swallows any exception so
	/// shutdown is not interrupted.
	/// </summary>
	private static void OnProcessExit(object sender, System.EventArgs e)
	{
		try
		{
			AdvisorLicenseProvider.ActivationLicense.H1Obia1MDC(true);
		}
		catch { }
	}

	/// <summary>
	/// Subscribes OnProcessExit the first time it runs, guarded by _PageAdvisor. It then sends a
	/// nonce-tagged request with the machine name to the host and port parsed from
	/// serverSettings.collectionRegistry. The reply is checked unencrypted by
	/// LicenseSettings.ITIiiptKSb. On success it registers a new ActivationLicense and returns its
	/// regPolicy id through licenseId. licenseId is empty on every failure path.
	/// </summary>
	internal static bool TryActivateLicense(byte[] key, byte[] iv, AdvisorLicenseProvider.LicenseSettings serverSettings, AdvisorLicenseProvider.LicenseSettings settings, ref IntelliLock.Licensing.LicenseStatus status, bool silent, bool renewExisting, out string licenseId, System.Net.NetworkCredential credential)
	{
		licenseId = "";
		try
		{
			if (!_PageAdvisor)
			{
				_PageAdvisor = true;
				System.AppDomain.CurrentDomain.ProcessExit += new System.EventHandler(OnProcessExit);
			}
			byte[] nonce = new byte[8];
			System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
			ulong sessionId = System.BitConverter.ToUInt64(nonce, 0);
			byte[] appId = System.Text.Encoding.Unicode.GetBytes(BuildImportedLicenseKey(true, true, true, true, true, true, true));
			string appIdentifier = GetAppIdentifier();
			if (appIdentifier != null && appIdentifier.Length > 0 && appIdentifier != Resources2.StringLookup.KqT1ttjTA(576))
			{
				appId = System.Text.Encoding.Unicode.GetBytes(appIdentifier);
			}
			byte[] machineName = System.Text.Encoding.Unicode.GetBytes(System.Environment.MachineName);
			// Layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 holds the appId length, and
			// the appId starts at byte 10. It is followed by a one-byte machine-name length and
			// the UTF-16 machine name, which is why the fixed overhead is 11 bytes.
			byte[] request = new byte[11 + appId.Length + machineName.Length];
			request[0] = (byte)(0);
			System.Array.Copy(nonce, 0, request, 1, 8);
			request[9] = System.Convert.ToByte(appId.Length);
			System.Array.Copy(appId, 0, request, 10, appId.Length);
			request[10 + appId.Length] = System.Convert.ToByte(machineName.Length);
			System.Array.Copy(machineName, 0, request, 11 + appId.Length, machineName.Length);
			AdvisorLicenseProvider.CipherEngine connection = new AdvisorLicenseProvider.CipherEngine(AdvisorLicenseProvider.EventWatcherHandle.ExtractHostName(serverSettings.collectionRegistry), AdvisorLicenseProvider.EventWatcherHandle.ParsePort(serverSettings.collectionRegistry));
			connection.Connect();
			byte[] response = connection.SendRequest(request, 13);
			// Unlike ValidateLicenseBlock, any reply whose first byte is 1 counts as revoked,
			// whatever its length.
			if (response != null && response.Length != 0 && response[0] == 1)
			{
				status = IntelliLock.Licensing.LicenseStatus.Expired;
				if (!silent) { ReportRevoked(settings); }
				return false;
			}
			else if (response == null || response.Length == 0)
			{
				status = IntelliLock.Licensing.LicenseStatus.INVALID_KEY;
				if (!silent) { ReportUnlicensed(settings); }
				return false;
			}
			byte[] block = response;
			if (AdvisorLicenseProvider.LicenseSettings.ITIiiptKSb(block))
			{
				System.IO.MemoryStream blockStream = new System.IO.MemoryStream(block);
				System.IO.BinaryReader blockReader = new System.IO.BinaryReader(blockStream);
				blockStream.Position = 0;
				byte[] signature = blockReader.ReadBytes(blockReader.ReadInt32());
				byte[] record = blockReader.ReadBytes((int)(blockStream.Length - 4 - signature.Length));
				blockReader.Close();
				if (record.Length != 0 && record[0] == 0)
				{
					// The record layout matches ValidateLicenseBlock. Here, however, a nonce
					// mismatch is reported as INVALID_KEY rather than OVERFLOW.
					if (MatchesAt(nonce, record, 0, 1, 8))
					{
						byte[] licenseBytes = new byte[16];
						System.Array.Copy(record, 9, licenseBytes, 0, 16);
						System.Guid licenseGuid = new System.Guid(licenseBytes);
						int licenseCount = System.BitConverter.ToInt32(record, 25);
						int interval = System.BitConverter.ToInt32(record, 29);
						// When renewExisting is set, ActivationLicense.RenewAll runs before the
						// new license is created and registered.
						if (renewExisting)
						{
							AdvisorLicenseProvider.ActivationLicense.RenewAll();
						}
						AdvisorLicenseProvider.ActivationLicense license = new AdvisorLicenseProvider.ActivationLicense(sessionId, appId, licenseGuid, licenseCount, serverSettings.collectionRegistry, interval, settings, connection);
						license.m_MappingPolicy = serverSettings.collectionRegistry;
						license.m_ValPolicy = credential;
						AdvisorLicenseProvider.ActivationLicense.Register(license.regPolicy, license);
						// The check timer starts only after the license is registered under
						// regPolicy, so CheckLicense always runs on a registered license.
						license._TestPolicy = new System.Threading.Timer(new System.Threading.TimerCallback(license.CheckLicense), null, interval * 1000, interval * 1000);
						licenseId = license.regPolicy;
						return true;
					}
					status = IntelliLock.Licensing.LicenseStatus.INVALID_KEY;
					if (!silent) { ReportUnlicensed(settings); }
					return false;
				}
				else
				{
					status = IntelliLock.Licensing.LicenseStatus.Expired;
					if (!silent) { ReportRevoked(settings); }
					return false;
				}
			}
			status = IntelliLock.Licensing.LicenseStatus.INVALID_KEY;
			if (!silent) { ReportUnlicensed(settings); }
			return false;
		}
		catch (System.Exception)
		{
			status = IntelliLock.Licensing.LicenseStatus.INVALID_KEY;
			if (!silent) { ReportUnlicensed(settings); }
			return false;
		}
	}

	/// <summary>
	/// Starts Initialize(true) when the worker's DoWork event fires.
	/// </summary>
	private static void OnWorkStarted(object sender, System.ComponentModel.DoWorkEventArgs e)
	{
		Initialize(true);
	}
}
}
