/*
 * Supplies the license provider's shared pseudo-random generator, its reactions to failed license
 * checks, online validation and activation against license servers, hardware-id matching and
 * license-file lookup. Four uint fields form an xorshift128 state that every Next method advances
 * in the same order; NextBool also caches one 32-bit word and a bit mask so one draw yields 32
 * results. ValidateLicenseKey and TryActivateLicense both send a random nonce with the hardware
 * id, require the signed reply to echo that nonce, and on success start a heartbeat timer whose
 * period comes from the reply. Their failures set a LicenseStatus and, unless silent, go to
 * HandleLicenseNotFound or HandleExpiredLicense, which may show a message and end the process.
 * VerifyLicense loads stored hardware ids, recomputes and saves them when they cannot be used, and
 * starts a monitor timer at most once.
 */
using System;
using IntelliLock.Licensing;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Net;

namespace Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		/// <summary>
		/// Returns a value in [minValue, maxValue) from one xorshift128 step; minValue == maxValue
		/// returns minValue but still advances the state.
		/// </summary>
		private int NextRange(int minValue, int maxValue)
		{
			if (minValue > maxValue)
			{
				throw new Exception(StringPool.CryptoHelpers.GetString(208));
			}
			// Shift binds tighter than XOR, so t is x ^ (x << 11); the state then rotates down one
			// field and the newest word becomes the output.
			uint t = this.m_ConnectionInstance ^ this.m_ConnectionInstance << 11;
			this.m_ConnectionInstance = this.m_TestInstance;
			this.m_TestInstance = this.statusInstance;
			this.statusInstance = this.systemInstance;
			// For minValue -2,000,000,000 and maxValue 2,000,000,000 the true span of 4e9
			// overflows int to -294,967,296, which selects the branch below.
			int range = maxValue - minValue;
			if (range < 0)
			{
				// Overflow branch: the full 32-bit output times 2^-32 gives a fraction in [0, 1),
				// scaled by the span recomputed in double so it cannot wrap.
				return minValue + (int)(2.3283064365386963E-10 * (double)(this.systemInstance = (this.systemInstance ^ (this.systemInstance >> 19) ^ (t ^ (t >> 8)))) * ((double)((long)maxValue) - (double)((long)minValue)));
			}
			// Normal branch: the top bit is masked off and the 31-bit value times 2^-31 stays
			// below 1, so minValue 0 and maxValue 10 yield at most 9.
			return minValue + (int)(4.656612873077393E-10 * (double)((int)(2147483647u & (this.systemInstance = (this.systemInstance ^ (this.systemInstance >> 19) ^ (t ^ (t >> 8)))))) * (double)range);
		}

		/// <summary>
		/// Returns a double in [0, 1) with 31 bits of resolution, using the same masking and scale
		/// as the normal NextRange branch.
		/// </summary>
		internal double NextDouble()
		{
			uint t = this.m_ConnectionInstance ^ this.m_ConnectionInstance << 11;
			this.m_ConnectionInstance = this.m_TestInstance;
			this.m_TestInstance = this.statusInstance;
			this.statusInstance = this.systemInstance;
			return 4.656612873077393E-10 * (double)((int)(2147483647u & (this.systemInstance = (this.systemInstance ^ (this.systemInstance >> 19) ^ (t ^ (t >> 8))))));
		}

		/// <summary>
		/// Fills the buffer from successive state words, lowest byte first, working on local copies
		/// and writing the state back once at the end.
		/// </summary>
		internal void NextBytes(byte[] buffer)
		{
			uint state0 = this.m_ConnectionInstance;
			uint state1 = this.m_TestInstance;
			uint state2 = this.statusInstance;
			uint state3 = this.systemInstance;
			int i = 0;
			// The loop runs only while four bytes remain (i + 4 <= Length), so a 10-byte buffer
			// takes two full words here and the tail step below.
			int limit = buffer.Length - 3;
			while (i < limit)
			{
				uint t = state0 ^ state0 << 11;
				state0 = state1;
				state1 = state2;
				state2 = state3;
				state3 = (state3 ^ (state3 >> 19) ^ (t ^ (t >> 8)));
				buffer[i++] = (byte)state3;
				buffer[i++] = (byte)(state3 >> 8);
				buffer[i++] = (byte)(state3 >> 16);
				buffer[i++] = (byte)(state3 >> 24);
			}
			// One extra step covers the 1 to 3 leftover bytes; the unused high bytes of that word
			// are dropped. An empty buffer skips both parts and leaves the state unchanged.
			if (i < buffer.Length)
			{
				uint t = state0 ^ state0 << 11;
				state0 = state1;
				state1 = state2;
				state2 = state3;
				state3 = (state3 ^ (state3 >> 19) ^ (t ^ (t >> 8)));
				buffer[i++] = (byte)state3;
				if (i < buffer.Length)
				{
					buffer[i++] = (byte)(state3 >> 8);
					if (i < buffer.Length)
					{
						buffer[i++] = (byte)(state3 >> 16);
						if (i < buffer.Length)
						{
							buffer[i] = (byte)(state3 >> 24);
						}
					}
				}
			}
			this.m_ConnectionInstance = state0;
			this.m_TestInstance = state1;
			this.statusInstance = state2;
			this.systemInstance = state3;
		}

		/// <summary>
		/// Returns the raw 32-bit output of one step.
		/// </summary>
		internal uint NextUInt()
		{
			uint t = this.m_ConnectionInstance ^ this.m_ConnectionInstance << 11;
			this.m_ConnectionInstance = this.m_TestInstance;
			this.m_TestInstance = this.statusInstance;
			this.statusInstance = this.systemInstance;
			return this.systemInstance = (this.systemInstance ^ (this.systemInstance >> 19) ^ (t ^ (t >> 8)));
		}

		/// <summary>
		/// Clears the sign bit, so results run from 0 to int.MaxValue and are never negative.
		/// </summary>
		internal int NextInt()
		{
			uint t = this.m_ConnectionInstance ^ this.m_ConnectionInstance << 11;
			this.m_ConnectionInstance = this.m_TestInstance;
			this.m_TestInstance = this.statusInstance;
			this.statusInstance = this.systemInstance;
			return (int)(2147483647u & (this.systemInstance = (this.systemInstance ^ (this.systemInstance >> 19) ^ (t ^ (t >> 8)))));
		}

		/// <summary>
		/// callbackInstance is a one-bit mask walking down the cached word _IndexerInstance; a
		/// clear bit returns true.
		/// </summary>
		internal bool NextBool()
		{
			// Mask value 1 means the lowest bit was used, so a new word is drawn and the mask
			// restarts at the top bit, giving 32 results per step.
			if (this.callbackInstance == 1u)
			{
				uint t = this.m_ConnectionInstance ^ this.m_ConnectionInstance << 11;
				this.m_ConnectionInstance = this.m_TestInstance;
				this.m_TestInstance = this.statusInstance;
				this.statusInstance = this.systemInstance;
				this._IndexerInstance = (this.systemInstance = (this.systemInstance ^ (this.systemInstance >> 19) ^ (t ^ (t >> 8))));
				this.callbackInstance = 2147483648u;
				return (this._IndexerInstance & this.callbackInstance) == 0u;
			}
			// Otherwise the mask moves one bit down and tests the next bit of the same cached word
			// without advancing the generator.
			return (this._IndexerInstance & (this.callbackInstance >>= 1)) == 0u;
		}

		private void NoOpInitialize()
		{
		}

		/// <summary>
		/// Timer handler that compares now with the time recorded by the previous call, in
		/// 100-nanosecond file-time ticks, so 10,000,000 ticks is one second.
		/// </summary>
		private static void CheckClockRollback(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The absolute difference counts either direction: last 12:00:00.0 and now 12:00:00.5
			// gives 5,000,000, which is under the limit and ends the process with code 1.
			if (Math.Abs(DateTime.Now.ToFileTimeUtc() - LicenseKeyProvider.m_ConfigInstance.ToFileTimeUtc()) < 10000000L)
			{
				LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcess(), 1);
			}
			// Recorded after the check so the next tick measures against this call.
			LicenseKeyProvider.m_ConfigInstance = DateTime.Now;
		}

		/// <summary>
		/// Compares count bytes from each offset and returns false, rather than throwing, when
		/// either range runs past its array; count 0 with in-range offsets returns true.
		/// </summary>
		private static bool ByteRangeEquals(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
		{
			if (firstOffset + count > first.Length || secondOffset + count > second.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// m_DefinitionRule decides whether refRule is shown, _PrinterRule whether the window is
		/// disabled and the process ended; LicenseExpiredCall runs in every case.
		/// </summary>
		private static void HandleExpiredLicense(LicenseKeyProvider.LicenseRule rule)
		{
			if (rule.m_DefinitionRule)
			{
				string refRule = rule.refRule;
				if (rule._PrinterRule)
				{
					// The timer first fires after contextInstance milliseconds and then every 30
					// seconds; storing it in the static field replaces the reference to any
					// earlier timer.
					if (LicenseKeyProvider._InterceptorInstance)
					{
						HookHandler._CallbackIssuer = new Timer(new TimerCallback(new HookHandler().DisableWindowTick), null, LicenseKeyProvider.contextInstance, 30000);
					}
					// The main window is disabled before the message is shown; failures here are
					// ignored so the message and termination still happen.
					try
					{
						if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						{
							LicenseKeyProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
					}
					catch
					{
					}
				}
				LicenseKeyProvider.ShowMessage(refRule);
			}
			EvaluationMonitor.LicenseExpiredCall();
			// Termination comes after the message and the notification, so both run first.
			if (rule._PrinterRule)
			{
				try
				{
					LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Same sequence as HandleExpiredLicense, but gated by rulesRule with the text from
		/// m_ProcRule, and it also calls LicenseExpiredCall.
		/// </summary>
		private static void HandleLicenseNotFound(LicenseKeyProvider.LicenseRule rule)
		{
			if (rule.rulesRule)
			{
				string message = rule.m_ProcRule;
				if (rule._PrinterRule)
				{
					if (LicenseKeyProvider._InterceptorInstance)
					{
						HookHandler._CallbackIssuer = new Timer(new TimerCallback(new HookHandler().DisableWindowTick), null, LicenseKeyProvider.contextInstance, 30000);
					}
					try
					{
						if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						{
							LicenseKeyProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
					}
					catch
					{
					}
				}
				LicenseKeyProvider.ShowMessage(message);
			}
			EvaluationMonitor.LicenseExpiredCall();
			if (rule._PrinterRule)
			{
				try
				{
					LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns true only after a decrypted, signed reply echoes this call's nonce; every
		/// failure sets status, success leaves it unchanged.
		/// </summary>
		internal static bool ValidateLicenseKey(byte[] key, byte[] iv, byte[] payload, LicenseKeyProvider.LicenseRule serverRule, LicenseKeyProvider.LicenseRule rule, ref LicenseStatus status, bool silent)
		{
			try
			{
				byte[] nonce = new byte[8];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					random.GetBytes(nonce);
				}
				ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
				// Hardware id sent as UTF-16; a non-empty custom id that differs from pool string
				// 274 replaces the built one.
				byte[] hardwareId = Encoding.Unicode.GetBytes(BuildHardwareId(true, true, true, true, true, true, true));
				string customId = GetCustomHardwareId();
				if (customId != null && customId.Length > 0 && customId != StringPool.CryptoHelpers.GetString(274))
				{
					hardwareId = Encoding.Unicode.GetBytes(customId);
				}
				byte[] payloadLength = BitConverter.GetBytes(payload.Length);
				// Layout: byte 0 is 0, bytes 1-8 nonce, byte 9 id length, bytes 10-13 payload
				// length, then id and payload. A 58-byte id and 100-byte payload give 172 bytes.
				byte[] request = new byte[14 + hardwareId.Length + payload.Length];
				request[0] = 0;
				Array.Copy(nonce, 0, request, 1, 8);
				// Convert.ToByte throws for an id longer than 255 bytes; the outer catch turns
				// that into InvalidServer_UnknownResponse.
				request[9] = Convert.ToByte(hardwareId.Length);
				Array.Copy(payloadLength, 0, request, 10, 4);
				Array.Copy(hardwareId, 0, request, 14, hardwareId.Length);
				Array.Copy(payload, 0, request, 14 + hardwareId.Length, payload.Length);
				byte[] response = null;
				string serverAddress = serverRule.m_ThreadRule;
				// Only a match of pool string 328 after index 0 selects the list path; the list is
				// split on ';' and tried in order.
				if (serverRule.m_ThreadRule.IndexOf(StringPool.CryptoHelpers.GetString(328)) > 0)
				{
					string[] addresses = serverRule.m_ThreadRule.Split(';', StringSplitOptions.None);
					Exception lastError = null;
					foreach (string address in addresses)
					{
						try
						{
							string trimmedAddress = address.Trim();
							LicenseDecryptor decryptor = new LicenseDecryptor(trimmedAddress);
							response = decryptor.SendRequest(request);
							if (response != null && response.Length > 0)
							{
								// The address that answered is kept so the heartbeat talks to the
								// same server.
								serverAddress = trimmedAddress;
								break;
							}
						}
						catch (Exception ex)
						{
							lastError = ex;
						}
					}
					// The last error is rethrown only if no server answered; if all returned empty
					// without throwing, the empty-response check below handles it.
					if ((response == null || response.Length == 0) && lastError != null)
					{
						throw lastError;
					}
				}
				else
				{
					LicenseDecryptor decryptor = new LicenseDecryptor(serverRule.m_ThreadRule);
					response = decryptor.SendRequest(request);
				}
				// A first byte of 1 is read before any decryption and means the server has no
				// license for this client.
				if (response != null && response.Length > 0 && response[0] == 1)
				{
					status = LicenseStatus.ServerLicenseNotFound;
					if (!silent)
					{
						LicenseKeyProvider.HandleLicenseNotFound(rule);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					status = LicenseStatus.InvalidServer_UnknownResponse;
					if (!silent)
					{
						LicenseKeyProvider.HandleExpiredLicense(rule);
					}
					return false;
				}
				byte[] decrypted = new byte[0];
				SymmetricAlgorithm symmetricAlgorithm = StringPool.CryptoHelpers.CreateCipher();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				// Decrypts in CBC mode with the caller's key and IV; a bad padding or block size
				// throws and ends in the outer catch.
				using (ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(key, iv))
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
						{
							cryptoStream.Write(response, 0, response.Length);
							cryptoStream.FlushFinalBlock();
							decrypted = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
						}
					}
				}
				// After the signature check the data is an int32 signature length, the signature,
				// then the content occupying all remaining bytes.
				if (rule.VerifySignature(decrypted))
				{
					MemoryStream memoryStream = new MemoryStream(decrypted);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] content = binaryReader.ReadBytes((int)(memoryStream.Length - (long)signature.Length - 4L));
					binaryReader.Close();
					// content[0] must be 0; any other value is treated as no license.
					if (content.Length == 0 || content[0] != 0)
					{
						status = LicenseStatus.ServerLicenseNotFound;
						if (!silent)
						{
							LicenseKeyProvider.HandleLicenseNotFound(rule);
						}
						return false;
					}
					// Bytes 1-8 of the content must equal the nonce sent, tying the reply to this
					// request.
					if (!LicenseKeyProvider.ByteRangeEquals(nonce, content, 0, 1, 8))
					{
						status = LicenseStatus.InvalidServer_UnknownResponse;
						if (!silent)
						{
							LicenseKeyProvider.HandleExpiredLicense(rule);
						}
						return false;
					}
					// Bytes 9-24 hold the GUID, 25-28 a session value, 29-32 the heartbeat
					// interval in seconds; shorter content throws into the outer catch.
					byte[] guidBytes = new byte[16];
					Array.Copy(content, 9, guidBytes, 0, 16);
					Guid guid = new Guid(guidBytes);
					int sessionValue = BitConverter.ToInt32(content, 25);
					int intervalSeconds = BitConverter.ToInt32(content, 29);
					// The previous heartbeat is stopped before the singleton is replaced so only
					// one keeps running.
					if (LicenseHeartbeat._SingletonIssuer != null)
					{
						LicenseHeartbeat._SingletonIssuer.Stop();
					}
					LicenseHeartbeat._SingletonIssuer = new LicenseHeartbeat(nonceValue, hardwareId, guid, sessionValue, serverAddress, intervalSeconds, rule);
					// An interval of 60 gives a first call after 60,000 ms and then every 60,000
					// ms; 0 fires once at once with no repeat.
					LicenseHeartbeat._SingletonIssuer._IssuerIssuer = new Timer(new TimerCallback(LicenseHeartbeat._SingletonIssuer.OnHeartbeat), null, intervalSeconds * 1000, intervalSeconds * 1000);
					return true;
				}
				status = LicenseStatus.InvalidServer_UnknownResponse;
				if (!silent)
				{
					LicenseKeyProvider.HandleExpiredLicense(rule);
				}
				return false;
			}
			catch (Exception)
			{
				status = LicenseStatus.InvalidServer_UnknownResponse;
				if (!silent)
				{
					LicenseKeyProvider.HandleExpiredLicense(rule);
				}
				return false;
			}
		}

		/// <summary>
		/// Errors are ignored so the process can still exit.
		/// </summary>
		private static void OnProcessExit(object sender, EventArgs e)
		{
			try
			{
				LicenseSession.ReleaseAll(true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Activates through a connected session rather than an encrypted exchange; sessionId stays
		/// empty unless a session is registered.
		/// </summary>
		internal static bool TryActivateLicense(byte[] key, byte[] iv, LicenseKeyProvider.LicenseRule serverRule, LicenseKeyProvider.LicenseRule rule, ref LicenseStatus status, bool silent, bool closeExisting, out string sessionId, NetworkCredential credential)
		{
			sessionId = "";
			try
			{
				// The flag makes the exit handler subscribe only on the first call.
				if (!LicenseKeyProvider._InterpreterInstance)
				{
					LicenseKeyProvider._InterpreterInstance = true;
					AppDomain.CurrentDomain.ProcessExit += LicenseKeyProvider.OnProcessExit;
				}
				byte[] nonce = new byte[8];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					random.GetBytes(nonce);
				}
				ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
				byte[] hardwareId = Encoding.Unicode.GetBytes(BuildHardwareId(true, true, true, true, true, true, true));
				string customId = GetCustomHardwareId();
				if (customId != null && customId.Length > 0 && customId != StringPool.CryptoHelpers.GetString(274))
				{
					hardwareId = Encoding.Unicode.GetBytes(customId);
				}
				byte[] machineName = Encoding.Unicode.GetBytes(Environment.MachineName);
				// Layout: byte 0 is 0, bytes 1-8 nonce, byte 9 id length, the id, a byte with the
				// machine-name length, then the UTF-16 name. A 58-byte id and name "HOST01" give
				// 81 bytes, with the length byte at 68.
				byte[] request = new byte[11 + hardwareId.Length + machineName.Length];
				request[0] = 0;
				Array.Copy(nonce, 0, request, 1, 8);
				request[9] = Convert.ToByte(hardwareId.Length);
				Array.Copy(hardwareId, 0, request, 10, hardwareId.Length);
				request[10 + hardwareId.Length] = Convert.ToByte(machineName.Length);
				Array.Copy(machineName, 0, request, 11 + hardwareId.Length, machineName.Length);
				// Host and port both come from _QueueRule; the connected session is handed to the
				// new LicenseSession on success.
				LicenseSession2 session = new LicenseSession2(KeyProvider.GetHost(serverRule._QueueRule), KeyProvider.GetPort(serverRule._QueueRule));
				session.Connect();
				byte[] response = session.Exchange(request, 13);
				if (response != null && response.Length > 0 && response[0] == 1)
				{
					status = LicenseStatus.ServerLicenseNotFound;
					if (!silent)
					{
						LicenseKeyProvider.HandleLicenseNotFound(rule);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					status = LicenseStatus.InvalidServer_UnknownResponse;
					if (!silent)
					{
						LicenseKeyProvider.HandleExpiredLicense(rule);
					}
					return false;
				}
				byte[] data = response;
				// Unlike ValidateLicenseKey, the reply is not decrypted; the static VerifyResponse
				// checks it directly, and the content layout is the same.
				if (LicenseRule.VerifyResponse(data))
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] content = binaryReader.ReadBytes((int)(memoryStream.Length - (long)signature.Length - 4L));
					binaryReader.Close();
					if (content.Length == 0 || content[0] != 0)
					{
						status = LicenseStatus.ServerLicenseNotFound;
						if (!silent)
						{
							LicenseKeyProvider.HandleLicenseNotFound(rule);
						}
						return false;
					}
					if (!LicenseKeyProvider.ByteRangeEquals(nonce, content, 0, 1, 8))
					{
						status = LicenseStatus.InvalidServer_UnknownResponse;
						if (!silent)
						{
							LicenseKeyProvider.HandleExpiredLicense(rule);
						}
						return false;
					}
					byte[] guidBytes = new byte[16];
					Array.Copy(content, 9, guidBytes, 0, 16);
					Guid guid = new Guid(guidBytes);
					int sessionValue = BitConverter.ToInt32(content, 25);
					int intervalSeconds = BitConverter.ToInt32(content, 29);
					// When requested, all existing sessions are closed before the new one is
					// registered.
					if (closeExisting)
					{
						LicenseSession.CloseAll();
					}
					LicenseSession licenseSession = new LicenseSession(nonceValue, hardwareId, guid, sessionValue, serverRule._QueueRule, intervalSeconds, rule, session);
					licenseSession.predicateIssuer = serverRule._QueueRule;
					licenseSession._ServiceIssuer = credential;
					// The session is registered under m_SerializerIssuer, which is also returned
					// as sessionId.
					LicenseSession.Register(licenseSession.m_SerializerIssuer, licenseSession);
					licenseSession.serverIssuer = new Timer(new TimerCallback(licenseSession.OnHeartbeat), null, intervalSeconds * 1000, intervalSeconds * 1000);
					sessionId = licenseSession.m_SerializerIssuer;
					return true;
				}
				status = LicenseStatus.InvalidServer_UnknownResponse;
				if (!silent)
				{
					LicenseKeyProvider.HandleExpiredLicense(rule);
				}
				return false;
			}
			catch (Exception)
			{
				status = LicenseStatus.InvalidServer_UnknownResponse;
				if (!silent)
				{
					LicenseKeyProvider.HandleExpiredLicense(rule);
				}
				return false;
			}
		}

		/// <summary>
		/// Background-worker entry that always runs a forced verification.
		/// </summary>
		private static void OnBackgroundWork(object sender, DoWorkEventArgs e)
		{
			LicenseKeyProvider.VerifyLicense(true);
		}

		/// <summary>
		/// Without force this runs only on the first call; with force it recomputes and saves
		/// hardware ids and never starts the monitor.
		/// </summary>
		internal static void VerifyLicense(bool force)
		{
			if (!LicenseKeyProvider.roleInstance | force)
			{
				LicenseKeyProvider.roleInstance = true;
				string assemblyName = "";
				bool loaded = false;
				LicenseData licenseData = null;
				try
				{
					// Sources run in order; each gets the same licenseData by ref and may replace
					// it.
					assemblyName = LicenseKeyProvider.GenerateLicenseKey(false);
					LicenseKeyProvider.ApplyLicenseSource(ref licenseData, null, assemblyName);
					LicenseKeyProvider.FindLicenseFile(ref licenseData, typeof(LicenseKeyProvider), assemblyName);
					LicenseKeyProvider.LoadStoredLicense(ref licenseData, null, assemblyName);
					// Stored data is used only when not forced and _TaskRule holds
					// backslash-separated ids; fewer than three parts or bad Base64 throws, is
					// swallowed, and leaves loaded false.
					if (!force && licenseData != null && licenseData._TaskRule != null && licenseData._TaskRule.Length > 0)
					{
						string[] parts = licenseData._TaskRule.Split(new char[]
						{
							'\\'
						}, StringSplitOptions.RemoveEmptyEntries);
						LicenseKeyProvider.helperInstance = parts[0].Trim();
						LicenseKeyProvider.m_PropertyInstance = parts[1].Trim();
						LicenseKeyProvider._MapInstance = parts[2].Trim();
						LicenseKeyProvider._ErrorInstance = Encoding.Unicode.GetString(Convert.FromBase64String(licenseData.m_MerchantRule));
						loaded = true;
					}
				}
				catch
				{
				}
				// A match with utilsInstance discards the stored values and forces recomputation.
				if (GetIntegrityValue() == LicenseKeyProvider.utilsInstance)
				{
					loaded = false;
				}
				if (!loaded)
				{
					LicenseKeyProvider.helperInstance = BuildHardwareIdVersion1(true, true, true, true, true, true, false);
					LicenseKeyProvider.m_PropertyInstance = BuildHardwareIdVersion2(true, true, true, true, true, true, false);
					LicenseKeyProvider._MapInstance = BuildHardwareId(true, true, true, true, true, true, false);
					// _ErrorInstance takes the first non-empty of these three fields; if all are
					// empty it keeps its previous value.
					if (LicenseKeyProvider._FactoryInstance != null && LicenseKeyProvider._FactoryInstance.Length > 0)
					{
						LicenseKeyProvider._ErrorInstance = LicenseKeyProvider._FactoryInstance;
					}
					else if (LicenseKeyProvider.accountInstance != null && LicenseKeyProvider.accountInstance.Length > 0)
					{
						LicenseKeyProvider._ErrorInstance = LicenseKeyProvider.accountInstance;
					}
					else if (LicenseKeyProvider._QueueInstance != null && LicenseKeyProvider._QueueInstance.Length > 0)
					{
						LicenseKeyProvider._ErrorInstance = LicenseKeyProvider._QueueInstance;
					}
					if (licenseData == null)
					{
						licenseData = new LicenseData();
					}
					// Ids are joined with pool string 334, while loading splits on backslash and
					// drops empty entries.
					licenseData._TaskRule = string.Concat(new string[]
					{
						LicenseKeyProvider.helperInstance,
						StringPool.CryptoHelpers.GetString(334),
						LicenseKeyProvider.m_PropertyInstance,
						StringPool.CryptoHelpers.GetString(334),
						LicenseKeyProvider._MapInstance
					});
					licenseData.m_MerchantRule = Convert.ToBase64String(Encoding.Unicode.GetBytes(LicenseKeyProvider._ErrorInstance));
					LicenseKeyProvider.SaveLicenseData(ref licenseData, typeof(LicenseKeyProvider), false, assemblyName);
				}
				// The lock and flag start the 500 ms monitor timer and the event subscription
				// once, and only when ids came from storage.
				lock (LicenseKeyProvider.m_PoolInstance)
				{
					if (!force & loaded && !LicenseKeyProvider.m_CustomerInstance)
					{
						LicenseKeyProvider.m_CustomerInstance = true;
						LicenseMonitor.m_InstanceIssuer = new Timer(new TimerCallback(LicenseMonitor.OnTick), null, 500, 500);
						EvaluationMonitor.LicenseCheckFinishedHID += LicenseKeyProvider.OnLicenseCheckFinished;
					}
				}
			}
		}

		/// <summary>
		/// The flag ensures the handler unsubscribes itself only once; errors while removing it are
		/// ignored.
		/// </summary>
		private static void OnLicenseCheckFinished()
		{
			if (LicenseKeyProvider.workerInstance)
			{
				return;
			}
			LicenseKeyProvider.workerInstance = true;
			try
			{
				EvaluationMonitor.LicenseCheckFinishedHID -= LicenseKeyProvider.OnLicenseCheckFinished;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each out flag reports whether its four-character group matches, whether or not that
		/// component is enabled; the result compares mismatches of enabled groups with tolerance.
		/// </summary>
		internal static bool CheckMachineMatch(int tolerance, LicenseKeyProvider.LicenseRule rule, ref bool wrapperMatched, ref bool candidateMatched, ref bool baseMatched, ref bool writerMatched, ref bool proxyMatched, ref bool clientMatched)
		{
			wrapperMatched = false;
			candidateMatched = false;
			baseMatched = false;
			writerMatched = false;
			proxyMatched = false;
			clientMatched = false;
			string hardwareId = BuildHardwareId(rule.wrapperRule, rule._CandidateRule, rule._BaseRule, rule._WriterRule, rule._ProxyRule, rule._ClientRule, true);
			// Off Windows it is all or nothing: exact string equality sets every flag, otherwise
			// false with flags left cleared.
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				if (rule.m_AttrRule == hardwareId)
				{
					wrapperMatched = true;
					candidateMatched = true;
					baseMatched = true;
					writerMatched = true;
					proxyMatched = true;
					clientMatched = true;
					return true;
				}
				return false;
			}
			else
			{
				// A Windows id is six four-character groups at offsets 0, 5, 10, 15, 20 and 25
				// with separators between, hence 29 characters; a shorter stored m_AttrRule makes
				// Substring throw to the caller.
				if (hardwareId.Length != 29)
				{
					return false;
				}
				int mismatches = 0;
				if (rule._ProxyRule && rule.m_AttrRule.Substring(0, 4) != hardwareId.Substring(0, 4))
				{
					mismatches++;
				}
				if (rule.m_AttrRule.Substring(0, 4) == hardwareId.Substring(0, 4))
				{
					proxyMatched = true;
				}
				if (rule.wrapperRule && rule.m_AttrRule.Substring(5, 4) != hardwareId.Substring(5, 4))
				{
					mismatches++;
				}
				if (rule.m_AttrRule.Substring(5, 4) == hardwareId.Substring(5, 4))
				{
					wrapperMatched = true;
				}
				// The group at 10 is also accepted when ContainsIdentifier recognises the stored
				// value, and the group at 20 likewise through ContainsProducerKey.
				if (rule._CandidateRule && rule.m_AttrRule.Substring(10, 4) != hardwareId.Substring(10, 4) && !ContainsIdentifier(rule.m_AttrRule.Substring(10, 4)))
				{
					mismatches++;
				}
				if (rule.m_AttrRule.Substring(10, 4) == hardwareId.Substring(10, 4))
				{
					candidateMatched = true;
				}
				else if (ContainsIdentifier(rule.m_AttrRule.Substring(10, 4)))
				{
					candidateMatched = true;
				}
				if (rule._BaseRule && rule.m_AttrRule.Substring(15, 4) != hardwareId.Substring(15, 4))
				{
					mismatches++;
				}
				if (rule.m_AttrRule.Substring(15, 4) == hardwareId.Substring(15, 4))
				{
					baseMatched = true;
				}
				if (rule._WriterRule && rule.m_AttrRule.Substring(20, 4) != hardwareId.Substring(20, 4) && !ContainsProducerKey(rule.m_AttrRule.Substring(20, 4)))
				{
					mismatches++;
				}
				if (rule.m_AttrRule.Substring(20, 4) == hardwareId.Substring(20, 4))
				{
					writerMatched = true;
				}
				else if (ContainsProducerKey(rule.m_AttrRule.Substring(20, 4)))
				{
					writerMatched = true;
				}
				if (rule._ClientRule && rule.m_AttrRule.Substring(25, 4) != hardwareId.Substring(25, 4))
				{
					mismatches++;
				}
				if (rule.m_AttrRule.Substring(25, 4) == hardwareId.Substring(25, 4))
				{
					clientMatched = true;
				}
				// m_FieldRule is the mismatch count allowed before retrying with older id
				// builders: version 2, then version 1, then an exact custom-id match, which resets
				// the count to 0.
				if (rule.m_FieldRule - mismatches < 0)
				{
					hardwareId = LicenseKeyProvider.BuildHardwareIdVersion2(rule.wrapperRule, rule._CandidateRule, rule._BaseRule, rule._WriterRule, rule._ProxyRule, rule._ClientRule, true);
					// The retries skip the ContainsIdentifier and ContainsProducerKey exceptions
					// and leave the out flags as set above; an id not 29 long keeps the previous
					// count.
					if (hardwareId.Length == 29)
					{
						mismatches = 0;
						if (rule._ProxyRule && rule.m_AttrRule.Substring(0, 4) != hardwareId.Substring(0, 4))
						{
							mismatches++;
						}
						if (rule.wrapperRule && rule.m_AttrRule.Substring(5, 4) != hardwareId.Substring(5, 4))
						{
							mismatches++;
						}
						if (rule._CandidateRule && rule.m_AttrRule.Substring(10, 4) != hardwareId.Substring(10, 4))
						{
							mismatches++;
						}
						if (rule._BaseRule && rule.m_AttrRule.Substring(15, 4) != hardwareId.Substring(15, 4))
						{
							mismatches++;
						}
						if (rule._WriterRule && rule.m_AttrRule.Substring(20, 4) != hardwareId.Substring(20, 4))
						{
							mismatches++;
						}
						if (rule._ClientRule && rule.m_AttrRule.Substring(25, 4) != hardwareId.Substring(25, 4))
						{
							mismatches++;
						}
					}
					if (rule.m_FieldRule - mismatches < 0)
					{
						hardwareId = LicenseKeyProvider.BuildHardwareIdVersion1(rule.wrapperRule, rule._CandidateRule, rule._BaseRule, rule._WriterRule, rule._ProxyRule, rule._ClientRule, true);
						if (hardwareId.Length == 29)
						{
							mismatches = 0;
							if (rule._ProxyRule && rule.m_AttrRule.Substring(0, 4) != hardwareId.Substring(0, 4))
							{
								mismatches++;
							}
							if (rule.wrapperRule && rule.m_AttrRule.Substring(5, 4) != hardwareId.Substring(5, 4))
							{
								mismatches++;
							}
							if (rule._CandidateRule && rule.m_AttrRule.Substring(10, 4) != hardwareId.Substring(10, 4))
							{
								mismatches++;
							}
							if (rule._BaseRule && rule.m_AttrRule.Substring(15, 4) != hardwareId.Substring(15, 4))
							{
								mismatches++;
							}
							if (rule._WriterRule && rule.m_AttrRule.Substring(20, 4) != hardwareId.Substring(20, 4))
							{
								mismatches++;
							}
							if (rule._ClientRule && rule.m_AttrRule.Substring(25, 4) != hardwareId.Substring(25, 4))
							{
								mismatches++;
							}
						}
						if (rule.m_FieldRule - mismatches < 0)
						{
							hardwareId = GetCustomHardwareId();
							if (rule.m_AttrRule == hardwareId && hardwareId != StringPool.CryptoHelpers.GetString(274))
							{
								mismatches = 0;
							}
						}
					}
				}
				// The final decision uses tolerance, not m_FieldRule: with tolerance 1 and one
				// mismatching enabled group, 1 - 1 = 0 and the result is true; two mismatches give
				// false.
				if (tolerance - mismatches < 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The alternate name strategyInstance is applied before m_MerchantInstance, so the second
		/// source sees whatever the first left in data.
		/// </summary>
		internal static void ReadLicenseEntries(ref LicenseKeyProvider.LicenseData data, string path, bool includeAlternate)
		{
			if (includeAlternate)
			{
				LicenseKeyProvider.ApplyLicenseSource(ref data, path, LicenseKeyProvider.strategyInstance);
			}
			LicenseKeyProvider.ApplyLicenseSource(ref data, path, LicenseKeyProvider.m_MerchantInstance);
		}

		internal static void ApplyLicenseSource(ref LicenseKeyProvider.LicenseData data, string path, string fileName)
		{
		}

		/// <summary>
		/// Searches next to the assembly, then Documents and matching drives, keeping the candidate
		/// with the largest _ContextRule.
		/// </summary>
		internal static void FindLicenseFile(ref LicenseKeyProvider.LicenseData data, Type type, string fileName)
		{
			string licenseName = LicenseKeyProvider.m_MerchantInstance;
			if (fileName != null && fileName.Length > 0)
			{
				licenseName = fileName;
			}
			try
			{
				if (StringPool.CryptoHelpers.GetAssemblyLocation(type.Assembly).ToString().Length > 0 && File.Exists(StringPool.CryptoHelpers.GetAssemblyLocation(type.Assembly).ToString()))
				{
					LicenseData candidate = new LicenseData();
					string content = LicenseKeyProvider.ReadStringSafely(Path.GetDirectoryName(StringPool.CryptoHelpers.GetAssemblyLocation(type.Assembly).ToString()), licenseName);
					if (content != null && content.Length > 0)
					{
						candidate.Load(content, LicenseKeyProvider.proccesorInstance, LicenseKeyProvider.requestInstance);
						// With no prior data the candidate is taken; afterwards only a strictly
						// larger _ContextRule replaces the current data.
						if (data == null)
						{
							data = candidate;
						}
						if (candidate._ContextRule > data._ContextRule)
						{
							data = candidate;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				// Marker from the first UTF-8 byte of the name: 'a' is 97, above 26, so 97 & 15 =
				// 1, plus 64 gives 65; an empty name throws and skips this search.
				int folderMarker = Encoding.UTF8.GetBytes(licenseName)[0];
				folderMarker &= 255;
				if (folderMarker > 26)
				{
					folderMarker &= 15;
				}
				folderMarker += 64;
				LicenseKeyProvider.SearchLicenseDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), licenseName, folderMarker, ref data);
				foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
				{
					// Each drive has its own try so one failing drive does not stop the rest.
					try
					{
						// Only ready drives whose format equals pool string 340 and whose type
						// name in upper case equals pool string 352 are searched.
						if (driveInfo.IsReady && driveInfo.DriveFormat == StringPool.CryptoHelpers.GetString(340))
						{
							if (driveInfo.DriveType.ToString().ToUpper() == StringPool.CryptoHelpers.GetString(352))
							{
								LicenseKeyProvider.SearchLicenseDirectory(driveInfo.Name, licenseName, folderMarker, ref data);
							}
						}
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
	}
}
