using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Licensing;
using Resources;

namespace IntelliLock.Licensing
{
	internal class EvaluationMonitor
	{
		private static License m_CurrentLicense = new License();

		/// <summary>
		/// Together with licenseFileInUse, this decides whether ReflectSchema reruns the licence
		/// check.
		/// </summary>
		internal static bool licenseValidated = false;

		internal static bool licenseFileInUse = false;

		internal static System.Threading.Timer LicenseCheckStatusTimer = null;

		internal static System.Threading.Timer LicenseExpiredStatusTimer = null;

		internal static System.Threading.Timer ServerTimeoutStatusTimer = null;

		internal static bool CheckStartedOnce = false;

		#region events

		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished;

		/// <summary>
		/// Raised only on the first CheckFinished call, with no timer fallback, so only handlers
		/// attached before that call receive it.
		/// </summary>
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID;

		internal static event LicenseExpiredEventHandler LicenseExpired;

		/// <summary>
		/// Occurs when a check for a floating license to the license server has timed out.
		/// </summary>
		public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout;

		/// <summary>
		/// Occurs when a check for a floating license to the license server has timed out.
		/// </summary>
		public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout;

		/// <summary>
		/// Occurs when the check for a floating license during a running connection to the
		/// license server has timed out.
		/// </summary>
		public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout;

		/// <summary>
		/// Occurs when the check for a floating license during a running connection to the
		/// license server has timed out.
		/// </summary>
		public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout;


		#endregion

		#region event delegates

		/// <summary>
		/// This overload has no timer fallback or lock, so the timeout is dropped when nobody has
		/// subscribed.
		/// </summary>
		internal static void ServerTimeout(string connectionID)
		{
			if (FlaotingLicenseServerConnectionTimeout != null)
			{
				FlaotingLicenseServerConnectionTimeout(connectionID);
			}
			if (FloatingLicenseServerConnectionTimeout != null)
			{
				FloatingLicenseServerConnectionTimeout(connectionID);
			}
		}

		/// <summary>
		/// Either of the two differently spelled events counts as a subscriber, and both are
		/// raised. With none, a 2-second poll waits for a subscriber.
		/// </summary>
		internal static void ServerTimeout()
		{
			lock (LicenseKeyProvider.locker)
			{
				if (FlaotingLicenseServerTimeout != null || FloatingLicenseServerTimeout != null)
				{
					if (ServerTimeoutStatusTimer != null)
					{
						ServerTimeoutStatusTimer.Change(-1, -1);
						ServerTimeoutStatusTimer = null;
					}
					if (FlaotingLicenseServerTimeout != null)
					{
						FlaotingLicenseServerTimeout();
					}
					if (FloatingLicenseServerTimeout != null)
					{
						FloatingLicenseServerTimeout();
					}
				}
				else if (ServerTimeoutStatusTimer == null)
				{
					ServerTimeoutStatusTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckTimeoutStatus), null, 2000, 2000);
				}
			}
		}

		internal static void CheckTimeoutStatus(object s)
		{
			lock (LicenseKeyProvider.locker)
			{
				if (FlaotingLicenseServerTimeout != null || FloatingLicenseServerTimeout != null)
				{
					// A null timer means the event was already delivered, so a late tick does
					// nothing.
					if (ServerTimeoutStatusTimer != null)
					{
						ServerTimeoutStatusTimer.Change(-1, -1);
						ServerTimeoutStatusTimer = null;
						if (FlaotingLicenseServerTimeout != null)
						{
							FlaotingLicenseServerTimeout();
						}
						if (FloatingLicenseServerTimeout != null)
						{
							FloatingLicenseServerTimeout();
						}
					}
				}
			}
		}

		/// <summary>
		/// Each call raises the finish event, but the LicenseCheckFinishedHID event and the
		/// attribute scan run only on the first call. Any method marked with the Feature
		/// "potential_regcall" must be static and take no parameters. Any exception silently ends
		/// the scan for all remaining types.
		/// </summary>
		internal static void CheckFinished()
		{
			if (CheckStartedOnce == false)
			{
				CheckStartedOnce = true;
				if (LicenseCheckFinishedHID != null)
				{
					LicenseCheckFinishedHID();
				}
				try
				{
					Type[] allTypes = typeof(LicenseKeyProvider).Assembly.GetTypes();
					for (int i = 0; i < allTypes.Length; i++)
					{
						object[] o = allTypes[i].GetCustomAttributes(false);
						bool bTypeFound = false;
						for (int j = 0; j < o.Length; j++)
						{
							if (o[j].GetType().FullName == "System.Reflection.ObfuscationAttribute" &&
								((ObfuscationAttribute)o[j]).Feature == "potential_regcall")
							{
								bTypeFound = true;
								break;
							}
						}
						if (bTypeFound)
						{
							MethodInfo[] mis = allTypes[i].GetMethods();
							for (int k = 0; k < mis.Length; k++)
							{
								object[] mci = mis[k].GetCustomAttributes(false);
								for (int m = 0; m < mci.Length; m++)
								{
									if (mci[m].GetType().FullName == "System.Reflection.ObfuscationAttribute" &&
										((ObfuscationAttribute)mci[m]).Feature == "potential_regcall")
									{
										mis[k].Invoke(null, new object[0]);
									}
								}
							}
						}
					}
				}
				catch { }
			}
			// If no handler has subscribed yet, a 2-second timer keeps polling until one
			// subscribes. The event is then raised once and the timer is stopped.
			lock (LicenseKeyProvider.locker)
			{
				if (LicenseCheckFinished != null)
				{
					if (LicenseCheckStatusTimer != null)
					{
						// Stopping the timer and nulling it under the lock keeps CheckAsyncStatus
						// from raising the event a second time.
						LicenseCheckStatusTimer.Change(-1, -1);
						LicenseCheckStatusTimer = null;
					}
					LicenseCheckFinished();
				}
				else if (LicenseCheckStatusTimer == null)
				{
					LicenseCheckStatusTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. Handlers are invoked while holding the lock, so a handler
		/// that waits on another thread needing the lock will deadlock.
		/// </summary>
		internal static void CheckAsyncStatus(object s)
		{
			lock (LicenseKeyProvider.locker)
			{
				if (LicenseCheckFinished != null && LicenseCheckStatusTimer != null)
				{
					LicenseCheckStatusTimer.Change(-1, -1);
					LicenseCheckStatusTimer = null;
					LicenseCheckFinished();
				}
			}
		}

		/// <summary>
		/// Same deferred delivery as CheckFinished: an expiry with no subscriber is held until a
		/// handler appears.
		/// </summary>
		internal static void LicenseExpiredCall()
		{
			lock (LicenseKeyProvider.locker)
			{
				if (LicenseExpired != null)
				{
					if (LicenseExpiredStatusTimer != null)
					{
						LicenseExpiredStatusTimer.Change(-1, -1);
						LicenseExpiredStatusTimer = null;
					}
					LicenseExpired();
				}
				else if (LicenseExpiredStatusTimer == null)
				{
					LicenseExpiredStatusTimer = new System.Threading.Timer(new System.Threading.TimerCallback(LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		internal static void LicenseExpiredCheckAsyncStatus(object s)
		{
			lock (LicenseKeyProvider.locker)
			{
				if (LicenseExpired != null && LicenseExpiredStatusTimer != null)
				{
					LicenseExpiredStatusTimer.Change(-1, -1);
					LicenseExpiredStatusTimer = null;
					LicenseExpired();
				}
			}
		}

		#endregion

		#region public static members
		/// <summary>
		/// The current license information of the software.
		/// </summary>
		public static License ReflectSchema()
		{
			lock (LicenseKeyProvider.locker)
			{
				// The full check runs only until the licence is validated or a licence file is in
				// use. After that, the cached licence is returned without re-checking.
				if (!licenseValidated &&
					!licenseFileInUse)
				{
					new LicenseKeyProvider().RunExtender(LicenseManager.CurrentContext,
						typeof(EvaluationMonitor),
						null,
						true,
						false,
						false,
						false,
						"",
						"",
						null,
						false,
						false,
						false);
					CheckFinished();
				}
				return m_CurrentLicense;
			}
		}

		/// <summary>
		/// Stores the license read from the given file.
		/// </summary>
		/// <param name="filename">the filename of the license, normaly this is a .lic file</param>
		public static void StoreLicenseAsResource(string filename)
		{
			StoreLicenseAsResource(LicenseKeyProvider.ReadFileBytes(filename), filename);
		}

		/// <summary>
		/// Stores the license data.
		/// </summary>
		public static void StoreLicenseAsResource(byte[] licdata)
		{
			StoreLicenseAsResource(licdata, null);
		}

		/// <summary>
		/// Stores the license data in the assembly directory, or in the software path
		/// if that fails. If a filename is given, it is saved together with the
		/// protected license data.
		/// </summary>
		public static void StoreLicenseAsResource(byte[] licdata, string filename)
		{
			try
			{
				// Storing in the licence context is best effort. Failures are ignored, and the
				// file copies are still written.
				LicenseContext licCtx = LicenseManager.CurrentContext;
				if (licCtx != null)
				{
					licCtx.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(licdata));
				}
			}
			catch { }
			string litFile = LicenseKeyProvider.GetLicenseFileName(StringLookup.GetString(2224));
			try
			{
				// The assembly directory is tried first. If either write fails, the data goes to
				// the software path instead, without the info file.
				LicenseKeyProvider.SaveFileBytes(LicenseKeyProvider.GetFileNameInCurrentAssemblyDirectory(litFile), licdata);
				if (filename != null)
				{
					// The info file holds two lines: the original filename, then the Base64 of the
					// protected licence data.
					File.WriteAllLines(LicenseKeyProvider.GetInfoFileNameInCurrentAssemblyDirectory(litFile), new string[] { filename, Convert.ToBase64String(StringLookup.ProtectData(licdata)) });
				}
			}
			catch (Exception)
			{
				try
				{
					LicenseKeyProvider.SaveFileBytes(LicenseKeyProvider.GetSoftwarePath(litFile), licdata);
				}
				catch { }
			}
		}

		/// <summary>
		/// Returns the license as a byte[]. The content is a .lic file
		/// </summary>
		public static byte[] GetCurrentLicenseAsByteArray()
		{
			// Returns the shared array itself, not a copy, so changes made by the caller affect
			// it.
			return LicenseKeyProvider.m_CurrentLicenseAsRawData;
		}

		/// <summary>
		/// Loads a license to set it as current license. This can be a temporary license or a new.
		/// </summary>
		public static void LoadLicense(string filename)
		{
			// An existing file is loaded by content. Any other name is passed on as a file
			// argument instead of being treated as missing.
			if (File.Exists(filename))
			{
				LoadLicense(File.ReadAllBytes(filename));
				return;
			}
			lock (LicenseKeyProvider.locker)
			{
				new LicenseKeyProvider().RunExtender(LicenseManager.CurrentContext,
						typeof(License_DeActivator),
						null,
						true,
						true,
						false,
						false,
						"",
						filename,
						null,
						false,
						false,
						false);
				CheckFinished();
			}
		}

		/// <summary>
		/// Loads a license to set it as current license. This can be a temporary license or a new.
		/// </summary>
		public static void LoadLicense(byte[] licdata)
		{
			lock (LicenseKeyProvider.locker)
			{
				new LicenseKeyProvider().RunExtender(LicenseManager.CurrentContext,
						typeof(License_DeActivator),
						null,
						true,
						true,
						false,
						false,
						"",
						"",
						licdata,
						false,
						false,
						false);
				CheckFinished();
			}
		}
		#endregion
		#region public static license methods

		#region public delegates
		/// <summary>
		/// Handler of floating license server connection timeout events.
		/// </summary>
		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

		/// <summary>
		/// Handler of floating license server timeout events.
		/// </summary>
		public delegate void FlaotingLicenseServerTimeoutEventHandler();

		/// <summary>
		/// Handler of floating license server connection timeout events.
		/// </summary>
		public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

		/// <summary>
		/// Handler of floating license server timeout events.
		/// </summary>
		public delegate void FloatingLicenseServerTimeoutEventHandler();

		internal delegate void LicenseCheckFinishedEventHandler();

		internal delegate void LicenseExpiredEventHandler();

		#endregion
		#endregion
	}

	internal class License_DeActivator
	{
		internal static string lic = "";

		#region public static license methods
		/// <summary>
		/// Deactivation via the license server is not available; always returns false.
		/// </summary>
		public static bool DeactivateLicenseViaLicenseServer()
		{
			return false;
		}

		/// <summary>
		/// Reactivation via the license server is not available; always returns false.
		/// </summary>
		public static bool ReactivateLicenseViaLicenseServer()
		{
			return false;
		}

		/// <summary>
		/// Deactivates the current license and returns the resulting string.
		/// </summary>
		public static string DeactivateLicense()
		{
			lock (LicenseKeyProvider.locker)
			{
				// Cleared so that a non-empty value after the call can come only from this
				// deactivation run. A non-empty value marks success.
				lic = "";
				new LicenseKeyProvider().RunExtender(null,
						typeof(License_DeActivator),
						null,
						true,
						false,
						true,
						false,
						"",
						"",
						null,
						false,
						false,
						false);
				if (lic.Length > 0)
				{
					// Each ReflectSchema call re-enters the lock already held, which is allowed on
					// the same thread.
					EvaluationMonitor.ReflectSchema().UpdatePredicate(LicenseStatus.DEACTIVATED);
					EvaluationMonitor.ReflectSchema().CallPredicate(LicenseStatus.DEACTIVATED);
					EvaluationMonitor.ReflectSchema().CustomizePredicate(LicenseStatus.DEACTIVATED);
				}
				return lic;
			}
		}

		/// <summary>
		/// Deactivates the current license with the given settings and returns the
		/// resulting string.
		/// </summary>
		public static string DeactivateLicense(bool noHardWareLock,
			bool noServerCall,
			bool noAssemblySignatureCheck,
			bool noBackupLicenseCreation,
			bool noBackupLicenseUsage,
			bool noBackupLicenseServerUsage)
		{
			lock (LicenseKeyProvider.locker)
			{
				lic = "";
				new LicenseKeyProvider().RunExtender(null,
						typeof(License_DeActivator),
						null,
						true,
						false,
						true,
						false,
						LicenseKeyProvider.GetDeActivateSettingsString(noHardWareLock, noServerCall, noAssemblySignatureCheck, noBackupLicenseCreation, noBackupLicenseUsage, noBackupLicenseServerUsage),
						"",
						null,
						false,
						false,
						false);
				if (lic.Length > 0)
				{
					EvaluationMonitor.ReflectSchema().UpdatePredicate(LicenseStatus.DEACTIVATED);
					EvaluationMonitor.ReflectSchema().CallPredicate(LicenseStatus.DEACTIVATED);
					EvaluationMonitor.ReflectSchema().CustomizePredicate(LicenseStatus.DEACTIVATED);
				}
				return lic;
			}
		}

		/// <summary>
		/// After deactivate the current license, it is possible, to reactivate
		/// the previeus license by calling this method.
		/// </summary>
		public static bool ReactivateLicense(string timedata)
		{
			lock (LicenseKeyProvider.locker)
			{
				// Success means RunExtender returned a non-null result. Only then is the status
				// set to ACTIVATED.
				bool res = new LicenseKeyProvider().RunExtender(null,
						typeof(License_DeActivator),
						null,
						true,
						false,
						false,
						true,
						timedata,
						"",
						null,
						false,
						false,
						false) != null;
				if (res)
				{
					EvaluationMonitor.ReflectSchema().UpdatePredicate(LicenseStatus.ACTIVATED);
					EvaluationMonitor.ReflectSchema().CallPredicate(LicenseStatus.ACTIVATED);
					EvaluationMonitor.ReflectSchema().CustomizePredicate(LicenseStatus.ACTIVATED);
				}
				return res;
			}
		}
		#endregion
	}

	internal class DataSignHelper
	{
		internal static byte[] data = new byte[0];

		#region public static signing methods
		/// <summary>
		/// Verifies the digital signing of a data array that was
		/// produced by the license signing system. If the method returns true, the data
		/// was not modiffied after creation and signing.
		/// </summary>
		public static bool VerifySignature(byte[] signature)
		{
			lock (LicenseKeyProvider.locker)
			{
				bool res = new LicenseKeyProvider().RunExtender(null,
						typeof(License_DeActivator),
						null,
						true,
						false,
						false,
						false,
						"",
						"",
						signature,
						false,
						true,
						false) != null;
				return res;
			}
		}

		/// <summary>
		/// Decrypts a data array that was signed by the license signing system.
		/// </summary>
		/// <returns>binary data after decrypting it</returns>
		public static byte[] DecryptSignedData(byte[] signature)
		{
			// Reset so that a failed decryption returns an empty array instead of an earlier
			// result.
			data = new byte[0];
			lock (LicenseKeyProvider.locker)
			{
				new LicenseKeyProvider().RunExtender(null,
						typeof(License_DeActivator),
						null,
						true,
						false,
						false,
						false,
						"",
						"",
						signature,
						false,
						false,
						true);
			}
			return data;
		}

		/// <summary>
		/// Encrypts data array by the license signing system embedded symmetric algorithm.
		/// </summary>
		/// <returns>binary data after encrypting it</returns>
		public static byte[] EncryptData(byte[] plainData)
		{
			// Unlike DecryptData, errors are not caught here. A null array throws when its length
			// is read.
			byte[] res = plainData;
			byte[] toEncryptArray = res;
			var rm = StringLookup.CreateSymmetricAlgorithm();
			rm.Mode = CipherMode.CBC;
			// Key and IV come from LicenseKeyProvider, and DecryptData must use the same pair to
			// reverse this.
			ICryptoTransform cTransform = rm.CreateEncryptor(LicenseKeyProvider.EncryptionKey, LicenseKeyProvider.EncryptionIV);
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, cTransform, CryptoStreamMode.Write);
			cs.Write(toEncryptArray, 0, toEncryptArray.Length);
			// Needed to write the final padded block. Without it the output would be missing its
			// last block.
			cs.FlushFinalBlock();
			res = ms.ToArray();
			ms.Close();
			return res;
		}

		/// <summary>
		/// Decrypt byte array by license signing system embedded symmetric algorithm.
		/// </summary>
		/// <returns>binary data after decrypting it, or null on failure</returns>
		public static byte[] DecryptData(byte[] decryptoData)
		{
			byte[] res;
			try
			{
				byte[] toDecryptArray = decryptoData;
				var rm = StringLookup.CreateSymmetricAlgorithm();
				rm.Mode = CipherMode.CBC;
				ICryptoTransform cTransform = rm.CreateDecryptor(LicenseKeyProvider.EncryptionKey, LicenseKeyProvider.EncryptionIV);
				MemoryStream ms = new MemoryStream();
				CryptoStream cs = new CryptoStream(ms, cTransform, CryptoStreamMode.Write);
				cs.Write(toDecryptArray, 0, toDecryptArray.Length);
				cs.FlushFinalBlock();
				res = ms.ToArray();
				ms.Close();
				cs.Close();
			}
			catch { res = null; }
			return res;
		}

		/// <summary>
		/// Returns the protected unicode byte array of the license manager token.
		/// </summary>
		public static byte[] GetMasterKeyToken()
		{
			return StringLookup.ProtectData(GetTokenBytes());
		}

		internal static byte[] GetTokenBytes()
		{
			// Encoding.Unicode is UTF-16 little-endian, so every character becomes two bytes; for
			// example, a 10-character string gives 20 bytes.
			return System.Text.Encoding.Unicode.GetBytes(StringLookup.GetString(2224));
		}
		#endregion
	}

	internal class LicenseServer
	{
		#region license decoding, encoding
		/// <summary>
		/// Sends a data array to a specific license server service.
		/// </summary>
		public static byte[] SendDataToWebService(string url, byte[] xmldata)
		{
			LicenseKeyProvider.WebServiceClient httptoc = new LicenseKeyProvider.WebServiceClient(url);
			return httptoc.SendLoginString(xmldata);
		}
		#endregion
	}

	internal enum LicenseLocation
	{
		[ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
		Inbuilt,
		[ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
		ExternalAssembly,
		[ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
		HDD
	}
}
