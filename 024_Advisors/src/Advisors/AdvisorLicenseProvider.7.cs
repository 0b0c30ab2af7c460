/*
 * Holds helpers nested in the license provider, plus static routines that read machine
 * identifiers. CipherEngine keeps one lazily opened ServiceConnection and passes its responses on
 * to its own subscribers. EventWatcherHandle owns an EventWatcherCore and hands its events to an
 * Action callback. ListenerEventArgs pairs a payload with the ClientSession that replies go to.
 * ResolveKeys, GetServerName and GetMacAddress query adapter data and cache results in static
 * fields, which GetKey then reads. Most failures are swallowed and come back as null, false, zero
 * or empty strings.
 */
#pragma warning disable 1591

namespace Advisors
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Collections;
    using System.ComponentModel;
    using System.Collections.Generic;
	using System.Text;
	using System.Threading;

	internal partial class AdvisorLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Keeps at most one connection in m_ComposerAdvisor, opened with the string and number
		/// given to the constructor. SendRequest and TrySend make one fresh attempt after a
		/// failure, while Connect, QueryRaw and GetResult never retry.
		/// </summary>
		internal class CipherEngine : IDisposable
		{
			public event EventHandler<ListenerEventArgs> ResponseReceived
			{
				// Compare-exchange loop: a new delegate is built from the value read and stored
				// only if the field still holds that value, otherwise the loop repeats with the
				// newer one, so concurrent subscriptions are not lost.
				add {
					EventHandler<ListenerEventArgs> current = _StructAdvisor;
					EventHandler<ListenerEventArgs> eventHandler;
					do
					{
						eventHandler = current;
                        EventHandler<ListenerEventArgs> value2 = (EventHandler<ListenerEventArgs>)Delegate.Combine(eventHandler, value);
						current = Interlocked.CompareExchange(ref _StructAdvisor, value2, eventHandler);
					}
					while ((object)current != eventHandler);
				}
				// Mirrors add; when the last handler is removed Delegate.Remove yields null, and
				// OnClientResponse then raises nothing.
				remove {
					EventHandler<ListenerEventArgs> current = _StructAdvisor;
					EventHandler<ListenerEventArgs> eventHandler;
					do
					{
						eventHandler = current;
						EventHandler<ListenerEventArgs> value2 = (EventHandler<ListenerEventArgs>)Delegate.Remove(eventHandler, value);
						current = Interlocked.CompareExchange(ref _StructAdvisor, value2, eventHandler);
					}
					while ((object)current != eventHandler);
				}
			}
			public CipherEngine(string configAdvisor, int fcnAdvisor)
			{
                CoreRuntime.Bootstrap.Initialize();
				m_ConfigAdvisor = configAdvisor;
				m_UtilsAdvisor = fcnAdvisor;
				// Nothing is opened here; the first SendRequest, TrySend or Connect opens the
				// connection.
				m_ComposerAdvisor = null;
			}
			/// <summary>
			/// Returns the reply payload or null. If opening throws, it returns null at once. If
			/// the request throws, the connection is closed and dropped, and a new one is opened
			/// for a single second try; if that also throws, it is closed as well, so the next call
			/// starts over. A null reply returns null but keeps the connection.
			/// </summary>
			public byte[] SendRequest(byte[] buffAdvisor, int poolAdvisor)
			{
				if (m_ComposerAdvisor == null) {
					m_ComposerAdvisor = new ServiceConnection();
					try {
						m_ComposerAdvisor.Open(m_ConfigAdvisor, m_UtilsAdvisor);
					} catch {
						return null;
					}
					// The handler is attached only after Open succeeds, so each connection object
					// gets it once.
					m_ComposerAdvisor.ResponseReceived += OnClientResponse;
				}
				if (m_ComposerAdvisor != null) {
					try {
						ListenerEventArgs udpConnectionAdvisor = m_ComposerAdvisor.Request(buffAdvisor, poolAdvisor);
						if (udpConnectionAdvisor == null) {
							return null;
						}
						return udpConnectionAdvisor.GetPayload();
					} catch {
						// Errors from Close are ignored; clearing the field lets the block below
						// build a replacement.
						try {
							m_ComposerAdvisor.Close();
						} catch {
						}
						m_ComposerAdvisor = null;
					}
				}
				// Reached only when the first attempt threw and cleared the field.
				if (m_ComposerAdvisor == null) {
					m_ComposerAdvisor = new ServiceConnection();
					try {
						m_ComposerAdvisor.Open(m_ConfigAdvisor, m_UtilsAdvisor);
					} catch {
						return null;
					}
					m_ComposerAdvisor.ResponseReceived += OnClientResponse;
					try {
						ListenerEventArgs udpConnectionAdvisor2 = m_ComposerAdvisor.Request(buffAdvisor, poolAdvisor);
						if (udpConnectionAdvisor2 == null) {
							return null;
						}
						return udpConnectionAdvisor2.GetPayload();
					} catch {
					}
				}
				// Reached only when the second attempt threw, so the broken connection is not
				// reused.
				if (m_ComposerAdvisor != null) {
					try {
						m_ComposerAdvisor.Close();
					} catch {
					}
					m_ComposerAdvisor = null;
				}
				return null;
			}
			/// <summary>
			/// Raises ResponseReceived with this engine as sender, not the connection.
			/// </summary>
			private void OnClientResponse(object sender, ListenerEventArgs xratxAdvisor)
			{
				if (_StructAdvisor != null)
				{
					_StructAdvisor(this, xratxAdvisor);
				}
			}
			/// <summary>
			/// The field is assigned from Open's return value, so if Open throws it stays null; the
			/// error is swallowed and callers can only see it through later calls.
			/// </summary>
			public void Connect()
			{
				if (m_ComposerAdvisor == null) {
					try {
						m_ComposerAdvisor = new ServiceConnection().Open(m_ConfigAdvisor, m_UtilsAdvisor);
						m_ComposerAdvisor.ResponseReceived += OnClientResponse;
					} catch {
					}
				}
			}
			/// <summary>
			/// No reconnect: a missing connection or any exception gives null.
			/// </summary>
			private ListenerEventArgs GetResult(int parserAdvisor)
			{
				if (m_ComposerAdvisor != null) {
					try {
						return m_ComposerAdvisor.Receive(parserAdvisor);
					} catch {
					}
				}
				return null;
			}
			/// <summary>
			/// Same as the request inside SendRequest but without the retry or the close on
			/// failure.
			/// </summary>
			private ListenerEventArgs QueryRaw(byte[] investigatorAdvisor, int warningAdvisor)
			{
				if (m_ComposerAdvisor != null) {
					try {
						return m_ComposerAdvisor.Request(investigatorAdvisor, warningAdvisor);
					} catch {
					}
				}
				return null;
			}
			/// <summary>
			/// Calling it again does nothing, since the field is already null.
			/// </summary>
			public void Disconnect()
			{
				if (m_ComposerAdvisor != null) {
					try {
						m_ComposerAdvisor.Close();
					} catch {
					}
					m_ComposerAdvisor = null;
				}
			}
            /// <summary>
            /// Same open, retry and close pattern as SendRequest, but success means Send returned
            /// without throwing; no reply is awaited.
            /// </summary>
            public bool TrySend(byte[] payload)
			{
				if (m_ComposerAdvisor == null) {
					m_ComposerAdvisor = new ServiceConnection();
					try {
						m_ComposerAdvisor.Open(m_ConfigAdvisor, m_UtilsAdvisor);
					} catch {
						return false;
					}
					m_ComposerAdvisor.ResponseReceived += OnClientResponse;
				}
				if (m_ComposerAdvisor != null) {
					try {
                        m_ComposerAdvisor.Send(payload);
						return true;
					} catch {
						try {
							m_ComposerAdvisor.Close();
						} catch {
						}
						m_ComposerAdvisor = null;
					}
				}
				if (m_ComposerAdvisor == null) {
					m_ComposerAdvisor = new ServiceConnection();
					try {
						m_ComposerAdvisor.Open(m_ConfigAdvisor, m_UtilsAdvisor);
					} catch {
						return false;
					}
					m_ComposerAdvisor.ResponseReceived += OnClientResponse;
					try {
                        m_ComposerAdvisor.Send(payload);
						return true;
					} catch {
					}
				}
				if (m_ComposerAdvisor != null) {
					try {
						m_ComposerAdvisor.Close();
					} catch {
					}
					m_ComposerAdvisor = null;
				}
				return false;
			}
			/// <summary>
			/// The argument is ignored; m_CreatorAdvisor makes any second call a no-op.
			/// </summary>
			protected virtual void Dispose(bool disposeAdvisor)
			{
				try {
					if (!m_CreatorAdvisor) {
						if (m_ComposerAdvisor != null) {
							try {
								m_ComposerAdvisor.Close();
							} catch {
							}
							m_ComposerAdvisor = null;
						}
						m_CreatorAdvisor = true;
					}
				} catch {
				}
			}
			public void Dispose()
			{
				Dispose(true);
			}
			/// <summary>
			/// Passed as the first argument of every Open call.
			/// </summary>
			private string m_ConfigAdvisor;

			/// <summary>
			/// Passed as the second argument of every Open call.
			/// </summary>
			private int m_UtilsAdvisor;

			/// <summary>
			/// Current connection; null before first use, after a failure and after Disconnect or
			/// Dispose.
			/// </summary>
			private ServiceConnection m_ComposerAdvisor;

			/// <summary>
			/// Backing delegate of ResponseReceived; null while nobody is subscribed.
			/// </summary>
			private EventHandler<ListenerEventArgs> _StructAdvisor;

			/// <summary>
			/// Set once Dispose has run, so the connection is closed only once.
			/// </summary>
			private bool m_CreatorAdvisor;
		}

		/// <summary>
		/// Owns at most one EventWatcherCore. Errors are stored as text in the core's
		/// _TokenizerAdvisor and read back through GetLastError.
		/// </summary>
		internal class EventWatcherHandle : IDisposable
		{
			public EventWatcherHandle()
			{
				CoreRuntime.Bootstrap.Initialize();
			}
			/// <summary>
			/// Replaces any existing watcher first. The handler is attached only after StartAll
			/// returns. If StartAll throws, the failed core stays in the field with its error text,
			/// so GetLastError can report it.
			/// </summary>
			public bool Start(int port)
			{
				if (resolverAdvisor != null) {
					StopWatcher();
				}
				try {
					resolverAdvisor = new EventWatcherCore();
					resolverAdvisor.StartAll(port, true);
					resolverAdvisor.EventReceived += OnWatcherEvent;
					return true;
				} catch (Exception ex) {
					if (resolverAdvisor != null) {
						resolverAdvisor._TokenizerAdvisor = ex.ToString();
					}
					return false;
				}
			}
			/// <summary>
			/// Empty when no watcher exists.
			/// </summary>
			public string GetLastError()
			{
				if (resolverAdvisor != null) {
					return resolverAdvisor._TokenizerAdvisor;
				}
				return string.Empty;
			}
			/// <summary>
			/// Unlike StopWatcher, this passes false, keeps the subscription and keeps the field
			/// set. With no watcher, the exception is caught and nothing is recorded.
			/// </summary>
			public void Stop()
			{
				try {
					resolverAdvisor.StopAll(false);
				} catch (Exception ex) {
					if (resolverAdvisor != null) {
						resolverAdvisor._TokenizerAdvisor = ex.ToString();
					}
				}
			}
			/// <summary>
			/// Unsubscribes before StopAll(true), so events raised during shutdown are not
			/// forwarded. The field is cleared even if a step threw, after which GetLastError
			/// returns empty.
			/// </summary>
			public void StopWatcher()
			{
				if (resolverAdvisor != null)
				{
					try
					{
						resolverAdvisor.EventReceived -= OnWatcherEvent;
					}
					catch (Exception ex)
					{
						if (resolverAdvisor != null)
						{
							resolverAdvisor._TokenizerAdvisor = ex.ToString();
						}
					}
					try
					{
						resolverAdvisor.StopAll(true);
					}
					catch (Exception ex)
					{
						if (resolverAdvisor != null)
						{
							resolverAdvisor._TokenizerAdvisor = ex.ToString();
						}
					}
					resolverAdvisor = null;
				}
			}
			/// <summary>
			/// Exceptions from the callback are swallowed here, so they never reach the watcher
			/// that raised the event.
			/// </summary>
			private void OnWatcherEvent(object sender, ListenerEventArgs e)
			{
				try
				{
					if (m_ContainerAdvisor != null)
					{
						m_ContainerAdvisor(e);
					}
				}
				catch
				{
				}
			}
			/// <summary>
			/// Returns the number after the last colon, cut at the first slash; for example
			/// "host:8080/x" splits into "host" and "8080/x", then "8080", giving 8080. Empty input
			/// or text with no number gives 0. A null address throws, because Length is read
			/// outside the try.
			/// </summary>
			public static int ParsePort(string address)
			{
				if (address.Length == 0)
				{
					return 0;
				}
				try
				{
					string[] array = address.Split(new char[]
					{
						':'
					}, StringSplitOptions.RemoveEmptyEntries);
					return Convert.ToInt32(array[array.Length - 1].Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries)[0]);
				}
				catch
				{
					return 0;
				}
			}
			/// <summary>
			/// Takes the text before the first colon and returns its last slash-separated segment;
			/// for example "a/b:80" gives "a/b", then "b". Empty input or any exception gives an
			/// empty string.
			/// </summary>
			public static string ExtractHostName(string address)
			{
				if (address.Length == 0)
				{
					return string.Empty;
				}
				try
				{
					if (address.ToLower().StartsWith(Resources2.StringLookup.GetString(3750)))
					{
						// The prefix test is made on a lowercased copy, but ten characters are cut
						// from the original string.
						address = address.Substring(10);
					}
					string[] array = address.Split(new char[]
					{
						':'
					}, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[]
					{
						'/'
					}, StringSplitOptions.RemoveEmptyEntries);
					return array[array.Length - 1];
				}
				catch
				{
					return string.Empty;
				}
			}
			/// <summary>
			/// Zero when there is no watcher or TotalCount throws.
			/// </summary>
			public int GetStatus()
			{
				try
				{
					return resolverAdvisor.TotalCount();
				}
				catch
				{
				}
				return 0;
			}
			/// <summary>
			/// The argument is ignored; iteratorAdvisor makes a second call a no-op.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				try
				{
					if (!iteratorAdvisor)
					{
						StopWatcher();
						iteratorAdvisor = true;
					}
				}
				catch
				{
				}
			}
			public void Dispose()
			{
				Dispose(true);
			}
			
#nullable enable
					
			/// <summary>
			/// Called for every watcher event; null means events are dropped. Set it before Start
			/// so no early events are missed.
			/// </summary>
			public Action<ListenerEventArgs>? m_ContainerAdvisor;
			
#nullable disable
			
			/// <summary>
			/// Current watcher; after a failed Start it still holds the core that failed.
			/// </summary>
			private EventWatcherCore resolverAdvisor;

			private bool adapterAdvisor;

			private bool iteratorAdvisor;
			
#nullable enable
		}
		
		/// <summary>
		/// Used as event data although not derived from EventArgs; Deliver sends bytes back through
		/// the stored session.
		/// </summary>
		internal class ListenerEventArgs
		{
			internal ListenerEventArgs(byte[] payload, ClientSession session)
			{
                CoreRuntime.Bootstrap.Initialize();
				// The array reference is stored as given, so GetPayload hands every caller that
				// same array.
				SetPayload(payload);
				testsAdvisor = session;
			}
			public byte[] GetPayload()
			{
				return expressionAdvisor;
			}
			private void SetPayload(byte[] payload)
			{
				expressionAdvisor = payload;
			}
			public void Deliver(byte[] data)
			{
				testsAdvisor.Reply(data);
			}
			public ClientSession GetSink()
			{
				return testsAdvisor;
			}
			
			private ClientSession testsAdvisor;

			private byte[] expressionAdvisor;
		}
		
		internal partial class ClientState
		{
			private ActiveTcpListener _CandidateAdvisor;

			private List<ClientSession> m_InterpreterAdvisor;

			private List<ClientSession> attrAdvisor;

			private EventWatcherCore specificationAdvisor;

			private Thread threadAdvisor;

			private bool serializerAdvisor;

			private IPAddress m_BridgeAdvisor;

			private int modelAdvisor;

			private int _StubAdvisor;
		}
		
		public AdvisorLicenseProvider()
		{
		}
		
		/// <summary>
		/// Runs at most once, because m_WorkerAdvisor is set before any query; later calls return
		/// the cached m_InterceptorAdvisor, even if the first run threw. Two passes over the same
		/// two query results use different property names. Each pass keeps its first non-excluded
		/// matching value, and both add hash tags to m_RecordAdvisor.
		/// </summary>
		private static string ResolveKeys()
		{
			if (m_WorkerAdvisor) {
				return m_InterceptorAdvisor;
			}
			// Set before the try, so a query that throws is never retried.
			m_WorkerAdvisor = true;
			m_InterceptorAdvisor = "";
			bool flag = false;
			bool flag2 = false;
			try {
				ErrorInfo adapterQuery = new ErrorInfo(Resources2.StringLookup.GetString(3230));
				IPolicySequence adapters = adapterQuery.QueryLicense();
				ErrorInfo configurationQuery = new ErrorInfo(Resources2.StringLookup.GetString(3364));
				IPolicySequence configurations = configurationQuery.QueryLicense();
				ArrayList arrayList = new ArrayList();
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				Hashtable hashtable = new Hashtable();
				foreach (IPolicyCollection adapter in adapters)
				{
					// Keeps adapters that have an id and a status different from both rejected
					// values.
					if (adapter[Resources2.StringLookup.GetString(3292)] != null && adapter[Resources2.StringLookup.GetString(3312)] != null && adapter[Resources2.StringLookup.GetString(3312)].ToString() != Resources2.StringLookup.GetString(3342) && adapter[Resources2.StringLookup.GetString(3312)].ToString() != Resources2.StringLookup.GetString(3352))
					{
						bool flag3 = true;
						if (adapter[Resources2.StringLookup.GetString(3444)] != null && adapter[Resources2.StringLookup.GetString(3444)].ToString() == Resources2.StringLookup.GetString(3466))
						{
							flag3 = false;
						}
						if (flag3 && adapter[Resources2.StringLookup.GetString(3444)] != null)
						{
							// Uppercased before the two IndexOf checks; either match marks the
							// adapter as excluded.
							string text = adapter[Resources2.StringLookup.GetString(3444)].ToString().ToUpper();
							if (text.IndexOf(Resources2.StringLookup.GetString(3500)) >= 0 || text.IndexOf(Resources2.StringLookup.GetString(3524)) >= 0)
							{
								flag3 = false;
							}
						}
						// The id is listed even when its value is blank, but only ids that also
						// have a dictionary entry can match later.
						arrayList.Add(adapter[Resources2.StringLookup.GetString(3292)].ToString());
						if (adapter[Resources2.StringLookup.GetString(2638)] != null && adapter[Resources2.StringLookup.GetString(2638)].ToString().Trim().Length > 0)
						{
							// A repeated id overwrites its dictionary entry, but Hashtable.Add
							// throws on a repeated excluded id, which ends the whole run with
							// whatever was set so far.
							dictionary[adapter[Resources2.StringLookup.GetString(3292)].ToString()] = adapter[Resources2.StringLookup.GetString(2638)].ToString().Trim();
							if (!flag3)
							{
								hashtable.Add(adapter[Resources2.StringLookup.GetString(3292)].ToString(), adapter[Resources2.StringLookup.GetString(3292)].ToString());
							}
						}
					}
				}
				foreach (object obj in arrayList)
				{
					string adapterId = (string)obj;
					foreach (IPolicyCollection configuration in configurations)
					{
						if (configuration[Resources2.StringLookup.GetString(3434)] != null)
						{
							string text2 = configuration[Resources2.StringLookup.GetString(3434)].ToString();
							if (text2 == adapterId && dictionary.ContainsKey(text2))
							{
								// The tag joins hash bytes 3 and 11, each formatted with the same
								// looked-up format string. Equal values give equal tags, and the
								// ContainsKey check keeps m_RecordAdvisor free of duplicates.
								byte[] array = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(dictionary[text2]));
								string text3 = array[3].ToString(Resources2.StringLookup.GetString(2074));
								text3 += array[11].ToString(Resources2.StringLookup.GetString(2074));
								if (!m_RecordAdvisor.ContainsKey(text3))
								{
									m_RecordAdvisor.Add(text3, text3);
								}
								// The first non-excluded match wins, in adapter-list order and
								// then configuration order; excluded matches still add their tags.
								if (!flag && !hashtable.ContainsKey(text2))
								{
									flag = true;
									m_InterceptorAdvisor = dictionary[text2];
								}
							}
						}
					}
				}
				{
					// Second pass with other property names; its result goes to m_EventAdvisor and
					// its tags into the same m_RecordAdvisor.
					ArrayList adapterIds = new ArrayList();
					Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
					Hashtable excludedIds = new Hashtable();
					foreach (IPolicyCollection adapter2 in adapters)
					{
						if (adapter2[Resources2.StringLookup.GetString(3546)] != null && adapter2[Resources2.StringLookup.GetString(3576)] != null && adapter2[Resources2.StringLookup.GetString(3576)].ToString() != Resources2.StringLookup.GetString(3342) && adapter2[Resources2.StringLookup.GetString(3576)].ToString() != Resources2.StringLookup.GetString(3352))
						{
							bool flag4 = true;
							if (adapter2[Resources2.StringLookup.GetString(3616)] != null && adapter2[Resources2.StringLookup.GetString(3616)].ToString() == Resources2.StringLookup.GetString(3466))
							{
								flag4 = false;
							}
							if (flag4 && adapter2[Resources2.StringLookup.GetString(3616)] != null)
							{
								string text4 = adapter2[Resources2.StringLookup.GetString(3616)].ToString().ToUpper();
								if (text4.IndexOf(Resources2.StringLookup.GetString(3500)) >= 0 || text4.IndexOf(Resources2.StringLookup.GetString(3524)) >= 0)
								{
									flag4 = false;
								}
							}
							adapterIds.Add(adapter2[Resources2.StringLookup.GetString(3546)].ToString());
							if (adapter2[Resources2.StringLookup.GetString(3648)] != null && adapter2[Resources2.StringLookup.GetString(3648)].ToString().Trim().Length > 0)
							{
								dictionary2[adapter2[Resources2.StringLookup.GetString(3546)].ToString()] = adapter2[Resources2.StringLookup.GetString(3648)].ToString().Trim();
								if (!flag4)
								{
									excludedIds.Add(adapter2[Resources2.StringLookup.GetString(3546)].ToString(), adapter2[Resources2.StringLookup.GetString(3546)].ToString());
								}
							}
						}
					}
					foreach (object obj2 in adapterIds)
					{
						string adapterId2 = (string)obj2;
						foreach (IPolicyCollection configuration2 in configurations)
						{
							if (configuration2[Resources2.StringLookup.GetString(3686)] != null)
							{
								string text5 = configuration2[Resources2.StringLookup.GetString(3686)].ToString();
								if (text5 == adapterId2 && dictionary2.ContainsKey(text5))
								{
									byte[] array2 = Resources2.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(dictionary2[text5]));
									string text6 = array2[3].ToString(Resources2.StringLookup.GetString(2074));
									text6 += array2[11].ToString(Resources2.StringLookup.GetString(2074));
									if (!m_RecordAdvisor.ContainsKey(text6))
									{
										m_RecordAdvisor.Add(text6, text6);
									}
									if (!flag2 && !excludedIds.ContainsKey(text5))
									{
										flag2 = true;
										m_EventAdvisor = dictionary2[text5];
									}
								}
							}
						}
					}
				}
				
			} catch {
			}
			// Returns only the first pass's result; m_EventAdvisor is read through GetKey.
			if (flag) {
				return m_InterceptorAdvisor;
			}
			return "";
		}
		
		/// <summary>
		/// Prefers the second pass's value and falls back to the first, which may be an empty
		/// string.
		/// </summary>
		private static string GetKey()
		{
			ResolveKeys();
			if (!string.IsNullOrEmpty(m_EventAdvisor)) {
				return m_EventAdvisor;
			}
			return m_InterceptorAdvisor;
		}
		
		/// <summary>
		/// Computed once and cached in serverAdvisor. Adapters are scanned for the first non-empty
		/// property that has no marker text and whose status is not one of the two rejected values.
		/// An exception on one adapter only skips that adapter.
		/// </summary>
		private static string GetServerName()
		{
			string result;
			if (!parserAdvisor) {
				parserAdvisor = true;
				try {
					string text = string.Empty;
					ErrorInfo adapterQuery = new ErrorInfo(Resources2.StringLookup.GetString(3230));
					foreach (IPolicyCollection adapter in adapterQuery.QueryLicense())
					{
						try {
						if (text == string.Empty && adapter.Properties[Resources2.StringLookup.GetString(3706)] != null && adapter.Properties[Resources2.StringLookup.GetString(3706)].GetValue() != null)
						{
							text = adapter.Properties[Resources2.StringLookup.GetString(3706)].GetValue().ToString();
							if (text.Length > 0 && text.IndexOf(Resources2.StringLookup.GetString(3732)) >= 0)
							{
								text = "";
							}
							if (adapter.Properties[Resources2.StringLookup.GetString(3312)] != null && adapter.Properties[Resources2.StringLookup.GetString(3312)].GetValue() != null)
							{
								if (adapter.Properties[Resources2.StringLookup.GetString(3312)].GetValue().ToString() == Resources2.StringLookup.GetString(3342))
								{
									text = "";
								}
								if (adapter.Properties[Resources2.StringLookup.GetString(3312)].GetValue().ToString() == Resources2.StringLookup.GetString(3352))
								{
									text = "";
								}
							}
							if (text.Length == 0)
							{
								text = string.Empty;
							}
							else
							{
								// The loop stops only once a usable value is found.
								break;
							}
						}
						} catch{}
					}
					if (text == string.Empty)
					{
						text = "";
					}
					serverAdvisor = text;
					if (serverAdvisor.Length > 0)
					{
						// Keeps the text after the last backslash; for example "A\B" gives "B",
						// and text with no backslash is kept whole.
						string[] value = serverAdvisor.Split(new char[]
						{
							'\\'
						});
						serverAdvisor = value[value.Length - 1];
					}
				} catch {
					serverAdvisor = "";
				}
			}
			result = serverAdvisor;
			return result;
		}
		
		/// <summary>
		/// Not cached. The buffer starts at the size of one AdapterInfoList. If the call returns
		/// 111, the buffer is resized to the size written back into bufferSize and the call is made
		/// once more. Only the first structure is read, so one adapter's address is returned, or an
		/// empty string on any failure.
		/// </summary>
		internal static string GetMacAddress()
		{
			string result = string.Empty;
			try {
				long bufferSize = (long)Marshal.SizeOf(typeof(AdapterInfoList));
				IntPtr hGlobal = Marshal.AllocHGlobal(new IntPtr(bufferSize));
				int num = GetAdaptersInfo(hGlobal, ref bufferSize);
				if (num == 111)
				{
					hGlobal = Marshal.ReAllocHGlobal(hGlobal, new IntPtr(bufferSize));
					num = GetAdaptersInfo(hGlobal, ref bufferSize);
				}
				if (num == 0)
				{
					AdapterInfoList structure = (AdapterInfoList)Marshal.PtrToStructure(hGlobal, typeof(AdapterInfoList));
					// The byte count comes from the structure itself; for example, a count of 6
					// gives six formatted bytes joined without separators.
					for (int i = 0; i < (long)structure.m_VisitorGetter; i++)
					{
						result += structure._ServiceGetter[i].ToString(Resources2.StringLookup.GetString(2074));
					}
					Marshal.FreeHGlobal(hGlobal);
				}
				else
				{
					Marshal.FreeHGlobal(hGlobal);
				}
			} catch{}
			if (result == string.Empty) {
				result = "";
			}
			return result;
		}

		private uint m_PrototypeAdvisor = 1U;
	}
}
