using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Resources;
using HostProbe = Licensing.HostProbe;
using LicenseCipher = ResourceCrypto.LicenseCipher;

namespace IntelliLock.Licensing
{
	/// <summary>
	/// Provides the current license, license check notifications and loading and storing of licenses.
	/// </summary>
	internal class EvaluationMonitor
	{
		#region Static Fields

		/// <summary>
		/// Replaced by the license check; readers should go through CurrentLicense so the first
		/// check runs before it is returned.
		/// </summary>
		static License _CurrentLicense = new License();
		internal static bool licenseCheckStarted = false;
		internal static bool licenseCheckFinished = false;
		internal static bool checkFinishedProcessed = false;
		#endregion

		#region Static Properties

		/// <summary>
		/// Gets the current license.
		/// </summary>
		/// <value>The current license.</value>
		public static License CurrentLicense
		{
			// Runs the license check once, lazily, on first access while neither flag is set.
			// Every caller waits on the shared lock until that check is done.
			get
			{
				lock (HostProbe.annotationTag)
				{
					// Both flags are set elsewhere. While either is set, the getter returns the
					// stored license without checking again.
					if (licenseCheckStarted == false)
						if (licenseCheckFinished == false)
					{
						HostProbe probe = new HostProbe();					
						#pragma warning disable
						probe.ProcessLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
						#pragma warning restore
						// CheckFinished takes the same lock again. Monitor locks are reentrant on
						// one thread, so this nested call does not block.
						CheckFinished();
					}

					return _CurrentLicense;
				}
			}
		}

		#endregion
		

		#region events
		/// <summary>
		/// Occurs when the license check has finished.
		/// </summary>			
		internal delegate void LicenseCheckFinishedEventHandler();	

		
		static LicenseCheckFinishedEventHandler _LicenseCheckFinished;
		/// <summary>
		/// The accessors use a compare-and-swap loop instead of a lock. If another thread changes
		/// the field between the read and the exchange, the loop retries with the new value so no
		/// handler is lost.
		/// </summary>
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
		{
			add
			{
				LicenseCheckFinishedEventHandler currHandler = _LicenseCheckFinished;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					LicenseCheckFinishedEventHandler prevHandler = (LicenseCheckFinishedEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinished, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				LicenseCheckFinishedEventHandler currHandler = _LicenseCheckFinished;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					LicenseCheckFinishedEventHandler prevHandler = (LicenseCheckFinishedEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinished, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}
		


		
		static LicenseCheckFinishedEventHandler _LicenseCheckFinishedHID;
		/// <summary>
		/// Raised by CheckFinished only on its first run, before the attribute scan, and never
		/// buffered by a timer. Handlers added after that first call never receive it.
		/// </summary>
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
		{
			add
			{
				LicenseCheckFinishedEventHandler currHandler = _LicenseCheckFinishedHID;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					LicenseCheckFinishedEventHandler prevHandler = (LicenseCheckFinishedEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinishedHID, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				LicenseCheckFinishedEventHandler currHandler = _LicenseCheckFinishedHID;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					LicenseCheckFinishedEventHandler prevHandler = (LicenseCheckFinishedEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinishedHID, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}
		
		
		/// <summary>
		/// Occurs when the license is expired.
		/// </summary>		
		internal delegate void LicenseExpiredEventHandler();		
		
		
		static LicenseExpiredEventHandler _LicenseExpired;	
		internal static event LicenseExpiredEventHandler LicenseExpired
		{
			add
			{
				LicenseExpiredEventHandler currHandler = _LicenseExpired;
				LicenseExpiredEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					LicenseExpiredEventHandler prevHandler = (LicenseExpiredEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _LicenseExpired, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				LicenseExpiredEventHandler currHandler = _LicenseExpired;
				LicenseExpiredEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					LicenseExpiredEventHandler prevHandler = (LicenseExpiredEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _LicenseExpired, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}
		

		
		/// <summary>
		/// Occurs when the floating server can not be accessed.
		/// </summary>		
		public delegate void FlaotingLicenseServerTimeoutEventHandler();		
		
		
		/// <summary>
		/// This event and the correctly spelled one below are kept side by side and both are
		/// raised. Existing subscribers of either name keep working.
		/// </summary>
		static FlaotingLicenseServerTimeoutEventHandler _FlaotingLicenseServerTimeout;	
		public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
		{
			add
			{
				FlaotingLicenseServerTimeoutEventHandler currHandler = _FlaotingLicenseServerTimeout;
				FlaotingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FlaotingLicenseServerTimeoutEventHandler prevHandler = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				FlaotingLicenseServerTimeoutEventHandler currHandler = _FlaotingLicenseServerTimeout;
				FlaotingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FlaotingLicenseServerTimeoutEventHandler prevHandler = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}

		

		
		/// <summary>
		/// Occurs when the floating server can not be accessed.
		/// </summary>		
		public delegate void FloatingLicenseServerTimeoutEventHandler();		
		
		
		static FloatingLicenseServerTimeoutEventHandler _FloatingLicenseServerTimeout;	
		public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
		{
			add
			{
				FloatingLicenseServerTimeoutEventHandler currHandler = _FloatingLicenseServerTimeout;
				FloatingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FloatingLicenseServerTimeoutEventHandler prevHandler = (FloatingLicenseServerTimeoutEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				FloatingLicenseServerTimeoutEventHandler currHandler = _FloatingLicenseServerTimeout;
				FloatingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FloatingLicenseServerTimeoutEventHandler prevHandler = (FloatingLicenseServerTimeoutEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}
		
		
		/// <summary>
		/// Occurs when the floating server connection can not be established.
		/// </summary>		
		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);		
		
		

		
		static FlaotingLicenseServerConnectionTimeoutEventHandler _FlaotingLicenseServerConnectionTimeout;	
		public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
		{
			add
			{
				FlaotingLicenseServerConnectionTimeoutEventHandler currHandler = _FlaotingLicenseServerConnectionTimeout;
				FlaotingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FlaotingLicenseServerConnectionTimeoutEventHandler prevHandler = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerConnectionTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				FlaotingLicenseServerConnectionTimeoutEventHandler currHandler = _FlaotingLicenseServerConnectionTimeout;
				FlaotingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FlaotingLicenseServerConnectionTimeoutEventHandler prevHandler = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerConnectionTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}


		/// <summary>
		/// Occurs when the floating server connection can not be established.
		/// </summary>		
		public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);		
		
		
		static FloatingLicenseServerConnectionTimeoutEventHandler _FloatingLicenseServerConnectionTimeout;	
		public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
		{
			add
			{
				FloatingLicenseServerConnectionTimeoutEventHandler currHandler = _FloatingLicenseServerConnectionTimeout;
				FloatingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FloatingLicenseServerConnectionTimeoutEventHandler prevHandler = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerConnectionTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
			remove
			{
				FloatingLicenseServerConnectionTimeoutEventHandler currHandler = _FloatingLicenseServerConnectionTimeout;
				FloatingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					newHandler = currHandler;
					FloatingLicenseServerConnectionTimeoutEventHandler prevHandler = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(newHandler, value);
					currHandler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerConnectionTimeout, prevHandler, newHandler);
				} while (currHandler != newHandler);
			}
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// Raises both spellings of the connection timeout directly. Nothing is queued, so if no
		/// handler is attached when this runs, the notice is lost.
		/// </summary>
		internal static void ServerTimeout(string connectionID)
		{
			if (_FlaotingLicenseServerConnectionTimeout != null)
				_FlaotingLicenseServerConnectionTimeout(connectionID);

			if (_FloatingLicenseServerConnectionTimeout != null)
				_FloatingLicenseServerConnectionTimeout(connectionID);
		}
		
		internal static Timer tmrLicenseServerTimeout;
		
		/// <summary>
		/// If no timeout handler is attached yet, starts a timer that checks every 2000 ms and
		/// delivers the notice once someone subscribes. Only one timer exists at a time.
		/// </summary>
		internal static void ServerTimeout()
		{
			lock (HostProbe.annotationTag)
			{
				if (_FlaotingLicenseServerTimeout != null || _FloatingLicenseServerTimeout != null)
				{
					if (tmrLicenseServerTimeout != null)
					{
						// Change(-1, -1) stops the timer. The field is cleared so a later call can
						// start a fresh one.
						tmrLicenseServerTimeout.Change(-1, -1);
						tmrLicenseServerTimeout = null;
					}

					if (_FlaotingLicenseServerTimeout != null)
						_FlaotingLicenseServerTimeout();

					if (_FloatingLicenseServerTimeout != null)
						_FloatingLicenseServerTimeout();
				}
				else
				{
					if (tmrLicenseServerTimeout == null)
						tmrLicenseServerTimeout = new System.Threading.Timer(new System.Threading.TimerCallback(CheckTimeoutStatus),null,2000,2000);					
				}
			}
		}

		/// <summary>
		/// Timer callback. It raises the events only while the timer is still registered. After the
		/// timer is stopped and cleared, a callback that is already queued does nothing, so the
		/// notice is delivered only once.
		/// </summary>
		internal static void CheckTimeoutStatus(object state)
		{
			lock (HostProbe.annotationTag)
			{
				if (_FlaotingLicenseServerTimeout != null || _FloatingLicenseServerTimeout != null)
				{
					if (tmrLicenseServerTimeout != null)
					{
						tmrLicenseServerTimeout.Change(-1, -1);
						tmrLicenseServerTimeout = null;

						if (_FlaotingLicenseServerTimeout != null)
							_FlaotingLicenseServerTimeout();

						if (_FloatingLicenseServerTimeout != null)
							_FloatingLicenseServerTimeout();
					}
				}
			}
		}
		
		internal static Timer tmrCheckFinished;

		/// <summary>
		/// The first block runs only once per process, guarded by checkFinishedProcessed. The
		/// locked block below runs on every call.
		/// </summary>
		internal static void CheckFinished()
		{
			if (checkFinishedProcessed == false)
			{
				checkFinishedProcessed = true;
				
				if (_LicenseCheckFinishedHID != null)
					_LicenseCheckFinishedHID();
					
				string attrName = LicenseCipher.GetString(10584);
				string featureName = LicenseCipher.GetString(10664);

				try
				{
					// Scans every type in the assembly of HostProbe. Types marked with an
					// attribute whose full type name and Feature match the two strings above get
					// every public method that carries the same mark invoked.
					var types = typeof(HostProbe).Assembly.GetTypes();
					
					for (int ij = 0; ij < types.Length; ij++)
					{
						var attrs = types[ij].GetCustomAttributes(false);
						
						bool obfs = false;
						
						for (int i = 0; i < attrs.Length; i++)
						{
							if (attrs[i].GetType().FullName == attrName)
								if (((System.Reflection.ObfuscationAttribute)attrs[i]).Feature == featureName)
								{
									obfs = true;
									break;
								}
						}
						
						if (obfs == true)
						{
							var methods = types[ij].GetMethods();
							
							foreach (var method in methods)
							{
								attrs = method.GetCustomAttributes(false);
								
								for (int i = 0; i < attrs.Length; i++)
								{
									if (attrs[i].GetType().FullName == attrName)
										if (((System.Reflection.ObfuscationAttribute)attrs[i]).Feature == featureName)
										{
											// The method is invoked with no target and no
											// arguments, so a marked method must be static and
											// parameterless. Any exception, here or in the scan,
											// is swallowed and ends the rest of the scan.
											method.Invoke(null, new object[0]);
										}
								}
							}
						}
					}
				}
				catch
				{}
			
			}
			
			// If nobody has subscribed to LicenseCheckFinished yet, a 2000 ms polling timer keeps
			// the notice until a handler is attached. This way late subscribers still get it once.
			lock (HostProbe.annotationTag)
			{
				if (_LicenseCheckFinished != null)
				{
					if (tmrCheckFinished != null)
					{					
						tmrCheckFinished.Change(-1, -1);
						tmrCheckFinished = null;
					}

					_LicenseCheckFinished();
				}
				else
				{
					if (tmrCheckFinished == null)
						tmrCheckFinished = new System.Threading.Timer(new System.Threading.TimerCallback(CheckAsyncStatus),null,2000,2000);					
				}
			}
		}

		/// <summary>
		/// Timer callback. It fires the event once a handler exists, then stops and clears the
		/// timer so it fires only once.
		/// </summary>
		internal static void CheckAsyncStatus(object state)
		{
			lock (HostProbe.annotationTag)
			{
				if (_LicenseCheckFinished != null)
				{
					if (tmrCheckFinished != null)
					{
						tmrCheckFinished.Change(-1, -1);
						tmrCheckFinished = null;

						_LicenseCheckFinished();
					}
				}
			}
		}
		
		internal static Timer tmrLicenseExpired;
		
		/// <summary>
		/// Same deferred delivery as CheckFinished. With no subscriber, a 2000 ms timer retries
		/// until one is attached.
		/// </summary>
		internal static void LicenseExpiredCall()
		{
			lock (HostProbe.annotationTag)
			{
				if (_LicenseExpired != null)
				{
					if (tmrLicenseExpired != null)
					{					
						tmrLicenseExpired.Change(-1, -1);
						tmrLicenseExpired = null;
					}

					_LicenseExpired();
				}
				else
				{
					if (tmrLicenseExpired == null)
						tmrLicenseExpired = new System.Threading.Timer(new System.Threading.TimerCallback(LicenseExpiredCheckAsyncStatus),null,2000,2000);					
				}
			}
		}

		internal static void LicenseExpiredCheckAsyncStatus(object state)
		{
			lock (HostProbe.annotationTag)
			{
				if (_LicenseExpired != null)
				{
					if (tmrLicenseExpired != null)
					{
						tmrLicenseExpired.Change(-1, -1);
						tmrLicenseExpired = null;

						_LicenseExpired();
					}
				}
			}
		}
		

		/// <summary>
		/// Stores the license read from the given license file.
		/// </summary>
		/// <param name="licenseFilePath">License file path.</param>
		public static void StoreLicenseAsResource(string licenseFilePath)
		{
			StoreLicenseAsResource(HostProbe.ReadLicenseData(licenseFilePath), licenseFilePath);
		}

		/// <summary>
		/// Stores the given license data.
		/// </summary>
		/// <param name="licenseData">License data.</param>
		public static void StoreLicenseAsResource(byte[] licenseData)
		{
			StoreLicenseAsResource(licenseData, (string)null);
		}
		
		/// <summary>
		/// Stores the license as saved license key of the license module and in the license file.
		/// </summary>
		/// <param name="licenseData">License data.</param>
		/// <param name="licenseFilePath">License file path.</param>
		public static void StoreLicenseAsResource(byte[] licenseData, string licenseFilePath)
		{
			try
			{
				LicenseContext l = LicenseManager.CurrentContext;
				if (l != null)
					l.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(licenseData));
			}
			catch{}

			// Fails over in one direction: if the primary license file or the info file cannot be
			// written, the data goes to the fallback path instead. Errors there are swallowed, so
			// the caller is never told that storing failed.
			string licenseFile = HostProbe.GetLicenseFileName(LicenseCipher.GetString(680));

			try
			{
				HostProbe.WriteLicenseData(HostProbe.GetPrimaryLicensePath(licenseFile), licenseData);
				
				if (licenseFilePath != null)
				{
					// The info file holds two lines: the source path, then a Base64 token computed
					// from the license bytes. It is written only when a source path is known.
					File.WriteAllLines(HostProbe.GetLicenseInfoPath(licenseFile), new string[]{licenseFilePath, Convert.ToBase64String(LicenseCipher.ComputeToken(licenseData))});
				}
			}
			catch(Exception)
			{
				try
				{
					HostProbe.WriteLicenseData(HostProbe.GetFallbackLicensePath(licenseFile), licenseData);
				}
				catch
				{}
			}
		}



		/// <summary>
		/// Retrieves the current license as byte array.
		/// </summary>
		/// <returns>The current license as byte array.</returns>
		public static byte[] GetCurrentLicenseAsByteArray()
		{
			return HostProbe.workerTag;
		}
		
		/// <summary>
		/// Loads a new license to evaluate.
		/// </summary>
		/// <param name="licenseFilePath">File name and path of license</param>
		public static void LoadLicense(string licenseFilePath)
		{
			// If no file exists at the path, the path itself is passed on to ProcessLicense rather
			// than the file's bytes.
			if (File.Exists(licenseFilePath))
				LoadLicense(File.ReadAllBytes(licenseFilePath));
			else 
			{
				lock (HostProbe.annotationTag)
				{
					HostProbe probe = new HostProbe();				
					#pragma warning disable
					probe.ProcessLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", licenseFilePath, null, false, false, false);
					#pragma warning restore
					CheckFinished();
				}
			}
		}
		
		/// <summary>
		/// Loads a new license to evaluate.
		/// </summary>
		/// <param name="licenseData">license as byte</param>
		public static void LoadLicense(byte[] licenseData)
		{
			lock (HostProbe.annotationTag)
			{
				HostProbe probe = new HostProbe();				
				#pragma warning disable
				probe.ProcessLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", licenseData, false, false, false);
				#pragma warning restore
				CheckFinished();
			}
		}
		#endregion


	}
	
	
	#pragma warning disable
	internal class License_DeActivator
	{
		/// <summary>
		/// Filled during ProcessLicense and returned by DeactivateLicense. It is cleared first so
		/// the result reflects only the current call.
		/// </summary>
		internal static string paramsAsString = "";
		
		#region De-Activate License

		public static bool DeactivateLicenseViaLicenseServer()
		{
			HostProbe.ShowMessage(LicenseCipher.GetString(10706));
			return false;
		}

		public static bool ReactivateLicenseViaLicenseServer()
		{
			HostProbe.ShowMessage(LicenseCipher.GetString(10838));
			return false;
		}


		public static string DeactivateLicense()
		{
			lock (HostProbe.annotationTag)
			{			
				paramsAsString = "";
				HostProbe probe = new HostProbe();				
				#pragma warning disable
				probe.ProcessLicense(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);		
				#pragma warning restore
				// All three statuses are set to Disabled whatever ProcessLicense returned.
				EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Disabled;
				EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Disabled;
				EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Disabled;

				return paramsAsString;
			}
		}
		
		/// <summary>
		/// The six flags are turned into the parameter string by HostProbe.BuildDeactivationParams.
		/// That string is passed where the other overload passes "".
		/// </summary>
		public static string DeactivateLicense(bool p1, bool p2, bool p3, bool p4, bool p5, bool p6)
		{
			lock (HostProbe.annotationTag)
			{			
				paramsAsString = "";
				HostProbe probe = new HostProbe();				
				#pragma warning disable
				probe.ProcessLicense(null, typeof(License_DeActivator), null, true, false, true, false, HostProbe.BuildDeactivationParams(p1, p2, p3, p4, p5, p6), "", null, false, false, false);
				#pragma warning restore
				EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Disabled;
				EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Disabled;
				EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Disabled;
				return paramsAsString;
			}
		}
		
		public static bool ReactivateLicense(string key)
		{
			lock (HostProbe.annotationTag)
			{			
				HostProbe probe = new HostProbe();				
				#pragma warning disable
				// A non-null result counts as success. Only then are all three statuses set back
				// to Valid.
				if (probe.ProcessLicense(null, typeof(License_DeActivator), null, true, false, false, true, key, "", null, false, false, false) != null)
				#pragma warning restore
				{
					EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Valid;
					EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Valid;
					EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Valid;
					return true;
				}
				else
					return false;
			}
		}
		#endregion

	}
	#pragma warning restore
}
