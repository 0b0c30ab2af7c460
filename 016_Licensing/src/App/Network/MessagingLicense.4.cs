/*
 * Carries byte messages over TCP, with each message ended by a fixed eight-byte delimiter. On the
 * server side, a ListenerEntry polls its listener on a pool thread: it accepts clients, drops dead
 * ones and reads each ClientConnection. The connection feeds received bytes to a MessageFramer,
 * which cuts out whole frames, wraps them in ChangeEventArgs and passes them to the group. On the
 * client side, TcpMessageClient polls one connection on a background thread and either raises
 * MessageReceived or hands the message to a caller blocked in WaitForMessage or SendAndWait.
 * MessageSubscription wraps a group-level object and stores any exception text in that object's
 * m_ExceptionModel field instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace App.Network
{
	internal partial class MessagingLicense : LicenseProvider
	{
		internal partial class MessageSubscription : IDisposable
		{
			[SpecialName]
			public string GetLastError()
			{
				// Returns an empty string rather than null when there is no decorator, so callers
				// can always test the length.
				if (m_BridgeDecorator != null)
				{
					return m_BridgeDecorator.m_ExceptionModel;
				}
				return string.Empty;
			}

			public void Start()
			{
				// Forwards to the decorator's Stop with false. If the decorator is null, the
				// resulting exception is caught and the null check below skips recording it.
				try
				{
					m_BridgeDecorator.Stop(false);
				}
				catch (Exception value)
				{
					if (m_BridgeDecorator != null)
					{
						m_BridgeDecorator.m_ExceptionModel = value.ToString();
					}
				}
			}

			public void Shutdown()
			{
				// Shutdown can be called more than once: after the first call the decorator is
				// null and this returns at once.
				if (m_BridgeDecorator == null)
				{
					return;
				}
				// The handler is removed before stopping, so no message reaches OnMessageReceived
				// while the stop runs. Each step has its own try, so a failed unsubscribe still
				// lets Stop(true) run.
				try
				{
					m_BridgeDecorator.ConfigChanged -= OnMessageReceived;
				}
				catch (Exception value)
				{
					if (m_BridgeDecorator != null)
					{
						m_BridgeDecorator.m_ExceptionModel = value.ToString();
					}
				}
				try
				{
					m_BridgeDecorator.Stop(true);
				}
				catch (Exception value2)
				{
					if (m_BridgeDecorator != null)
					{
						m_BridgeDecorator.m_ExceptionModel = value2.ToString();
					}
				}
				m_BridgeDecorator = null;
			}

			[SpecialName]
			public int GetConnectionCount()
			{
				// Any failure, including a null decorator after Shutdown, gives 0 instead of an
				// exception.
				try
				{
					return m_BridgeDecorator.CountConnections();
				}
				catch
				{
				}
				return 0;
			}

			private void OnMessageReceived(object sender, ChangeEventArgs message)
			{
				// Exceptions from the callback are swallowed so that one bad handler cannot break
				// the caller's dispatch loop.
				try
				{
					if (managerDecorator != null)
					{
						managerDecorator(message);
					}
				}
				catch
				{
				}
			}

			protected virtual void Dispose(bool disposing)
			{
				try
				{
					// The flag makes Dispose idempotent. It is only set after Shutdown returns,
					// but Shutdown itself tolerates repeat calls.
					if (!_IndexerDecorator)
					{
						Shutdown();
						_IndexerDecorator = true;
					}
				}
				catch
				{
				}
			}

			public void Dispose()
			{
				Dispose(disposing: true);
			}

			public MessageSubscription()
			{
			}
		}

		internal class ChangeEventArgs
		{
			private ClientConnection _sender;

			private byte[] _payload;

			internal ChangeEventArgs(byte[] payload, ClientConnection sender)
			{
				SetPayload(payload);
				_sender = sender;
			}

			[SpecialName]
			public byte[] GetPayload()
			{
				return _payload;
			}

			[SpecialName]
			private void SetPayload(byte[] value)
			{
				_payload = value;
			}

			/// <summary>
			/// Sends back through the connection the message came from. ClientConnection.Send
			/// appends the delimiter, so the reply arrives as one frame.
			/// </summary>
			public void Respond(byte[] data)
			{
				_sender.Send(data);
			}

			[SpecialName]
			public ClientConnection GetSender()
			{
				return _sender;
			}
		}

		internal class ListenerEntry
		{
			private ConnectionListener _listener;

			private List<ClientConnection> _clients;

			/// <summary>
			/// Clients found dead during a pass are queued here and removed at the start of the
			/// next pass, because _clients cannot be changed while it is being enumerated.
			/// </summary>
			private List<ClientConnection> _lostClients;

			private ListenerGroup _group;

			private bool _stopped;

			private IPAddress _address;

			private int _port;

			private int _pollInterval;

			[SpecialName]
			public int GetClientCount()
			{
				return _clients.Count;
			}

			[SpecialName]
			public IEnumerable<ClientConnection> GetClients()
			{
				return _clients;
			}

			/// <summary>
			/// The listener is started and the monitor loop is queued on the thread pool before the
			/// constructor returns, with a poll interval of 10 ms.
			/// </summary>
			internal ListenerEntry(ListenerGroup group, IPAddress address, int port)
			{
				_clients = new List<ClientConnection>();
				_lostClients = new List<ClientConnection>();
				SetStopped(value: false);
				_group = group;
				SetAddress(address);
				SetPort(port);
				SetPollInterval(10);
				_listener = new ConnectionListener(address, port);
				_listener.Start();
				ThreadPool.QueueUserWorkItem(MonitorLoop);
			}

			[SpecialName]
			internal bool IsStopped()
			{
				return _stopped;
			}

			[SpecialName]
			internal void SetStopped(bool value)
			{
				_stopped = value;
			}

			[SpecialName]
			internal IPAddress GetAddress()
			{
				return _address;
			}

			[SpecialName]
			private void SetAddress(IPAddress value)
			{
				_address = value;
			}

			[SpecialName]
			internal int GetPort()
			{
				return _port;
			}

			[SpecialName]
			private void SetPort(int value)
			{
				_port = value;
			}

			[SpecialName]
			internal int GetPollInterval()
			{
				return _pollInterval;
			}

			[SpecialName]
			internal void SetPollInterval(int value)
			{
				_pollInterval = value;
			}

			[SpecialName]
			internal ConnectionListener GetListener()
			{
				return _listener;
			}

			private void MonitorLoop(object state)
			{
				// Runs until SetStopped(true), checking the flag once per poll interval. The
				// listener is stopped only after the loop exits.
				while (!IsStopped())
				{
					try
					{
						PollClients();
					}
					catch
					{
					}
					Thread.Sleep(GetPollInterval());
				}
				try
				{
					_listener.Stop();
				}
				catch
				{
				}
			}

			private bool IsSocketAlive(Socket socket)
			{
				try
				{
					// Poll waits up to 1000 microseconds. A socket that is readable but has zero
					// bytes available means the peer closed, so it counts as dead, as does one
					// that is no longer Connected.
					bool readable = socket.Poll(1000, SelectMode.SelectRead);
					bool noData = socket.Available == 0;
					if (readable && noData || !socket.Connected)
					{
						return false;
					}
					return true;
				}
				catch
				{
					return false;
				}
			}

			private void PollClients()
			{
				// Removals happen first, so the group is told about each lost client one pass
				// (about one poll interval) after it was flagged.
				if (_lostClients.Count > 0)
				{
					ClientConnection[] lost = _lostClients.ToArray();
					_lostClients.Clear();
					foreach (ClientConnection client in lost)
					{
						try
						{
							_clients.Remove(client);
						}
						catch
						{
						}
						_group.OnStatusChanged(this, client);
					}
				}
				// At most one pending connection is accepted per pass, so a burst of N clients
				// takes N passes to admit.
				if (_listener.Pending())
				{
					try
					{
						ClientConnection accepted = new ClientConnection(_listener.AcceptTcpClient());
						_clients.Add(accepted);
						_group.OnClientConnected(this, accepted);
					}
					catch
					{
					}
				}
				try
				{
					foreach (ClientConnection item in _clients)
					{
						// A client flagged as dead is still read in this same pass, so bytes that
						// were already buffered are delivered before it is removed.
						if (!IsSocketAlive(item.GetTcpClient().Client))
						{
							_lostClients.Add(item);
						}
						item.ReadMessages(RelayMessage);
					}
				}
				catch
				{
				}
			}

			public void RelayMessage(ChangeEventArgs message)
			{
				_group.OnConfigChanged(message);
			}
		}

		internal class ClientConnection
		{
			/// <summary>
			/// Caps each Receive. For example, 2500 available bytes are read as 1024, 1024 and then
			/// 452.
			/// </summary>
			private const int MaxChunkSize = 1024;

			private readonly Queue<ChangeEventArgs> _messages;

			public Guid Id;

			private MessageFramer _framer;

			private TcpClient _client;

			/// <summary>
			/// Serializes ReadMessages callers, so the receive loop and the queue drain never
			/// overlap for one connection.
			/// </summary>
			private object _syncRoot;

			public ClientConnection(TcpClient client)
			{
				_messages = new Queue<ChangeEventArgs>();
				Id = Guid.NewGuid();
				_syncRoot = new object();
				_client = client;
				_framer = new MessageFramer(OnFrameReceived);
			}

			public void ReadMessages(Action<ChangeEventArgs> handler)
			{
				if (_client != null)
				{
					lock (_syncRoot)
					{
						// Reads until nothing is available or the socket is no longer connected.
						// Each chunk goes to the framer, which enqueues finished frames through
						// OnFrameReceived.
						while (true)
						{
							if (_client.Available <= 0)
							{
								break;
							}
							if (_client.Connected)
							{
								try
								{
									int size = Math.Min(_client.Available, MaxChunkSize);
									byte[] chunk = new byte[size];
									_client.Client.Receive(chunk, 0, size, SocketFlags.None);
									_framer.Feed(chunk, 0L, chunk.Length);
									continue;
								}
								catch
								{
									continue;
								}
							}
							break;
						}
						// Frames are queued during the read and handed to the handler only
						// afterwards, in arrival order, while the lock is still held.
						while (_messages.Count > 0)
						{
							ChangeEventArgs message = _messages.Dequeue();
							if (handler != null)
							{
								handler(message);
							}
						}
					}
				}
			}

			public void Disconnect()
			{
				try
				{
					_client.Close();
					_messages.Clear();
				}
				catch
				{
				}
			}

			[SpecialName]
			public bool IsConnected()
			{
				try
				{
					return _client.Connected;
				}
				catch
				{
					return false;
				}
			}

			[SpecialName]
			public TcpClient GetTcpClient()
			{
				return _client;
			}

			public void Send(byte[] data)
			{
				// The delimiter is written after the data, so a payload that itself contains the
				// delimiter sequence would be split into two frames on receipt.
				_client.GetStream().Write(data, 0, data.Length);
				_client.GetStream().Write(MessageFramer.Delimiter, 0, MessageFramer.Delimiter.Length);
			}

			public void OnFrameReceived(byte[] frame)
			{
				_messages.Enqueue(new ChangeEventArgs(frame, this));
			}
		}

		internal class MessageFramer
		{
			internal static byte[] Delimiter;

			private List<byte[]> _pending;

			/// <summary>
			/// Counts how many leading delimiter bytes have matched so far. It carries across Feed
			/// calls, so a delimiter split between chunks is still found.
			/// </summary>
			private int _matchCount;

			private Action<byte[]> _onFrame;

			public MessageFramer(Action<byte[]> onFrame)
			{
				_pending = new List<byte[]>();
				_onFrame = onFrame;
			}

			public void Feed(byte[] buffer, long offset, long count)
			{
				lock (_pending)
				{
					ScanBuffer(buffer, offset, count);
				}
			}

			private void ScanBuffer(byte[] buffer, long offset, long count)
			{
				if (count == 0L)
				{
					return;
				}
				for (long i = 0L; i < count; i++)
				{
					if (buffer[offset + i] == Delimiter[_matchCount])
					{
						_matchCount++;
					}
					else
					{
						// On a mismatch, matching restarts at 1 if this byte equals the
						// delimiter's first byte, and otherwise at 0.
						_matchCount = buffer[offset + i] == Delimiter[0] ? 1 : 0;
					}
					if (_matchCount != 8)
					{
						continue;
					}
					_matchCount = 0;
					int frameLength = 0;
					// With nothing pending, the frame is the bytes before the delimiter. For
					// example, a delimiter occupying positions 2 to 9 gives i = 9 and a frame of i
					// − 7 = 2 bytes. The bytes after the delimiter are then scanned recursively.
					if (_pending.Count == 0)
					{
						byte[] frame = new byte[i - 7];
						Array.Copy(buffer, offset, frame, 0L, i - 7);
						EmitFrame(frame);
						ScanBuffer(buffer, offset + i + 1, count - (i + 1));
						return;
					}
					for (int j = 0; j < _pending.Count; j++)
					{
						frameLength += _pending[j].Length;
					}
					// Worked case: 5 pending bytes, a 20-byte chunk and the delimiter ending at i
					// = 9. Then frameLength = 5 + 10 − 8 = 7, combined holds 25 bytes, the frame
					// is its first 7 bytes, and the last 20 − 10 = 10 bytes are rescanned.
					int totalLength = frameLength + (int)count;
					frameLength += (int)i + 1;
					frameLength -= 8;
					byte[] combined = new byte[totalLength];
					int position = 0;
					for (int j = 0; j < _pending.Count; j++)
					{
						Array.Copy(_pending[j], 0, combined, position, _pending[j].Length);
						position += _pending[j].Length;
					}
					Array.Copy(buffer, offset, combined, position, (int)count);
					_pending.Clear();
					byte[] completed = new byte[frameLength];
					Array.Copy(combined, 0, completed, 0, frameLength);
					EmitFrame(completed);
					byte[] rest = new byte[count - (i + 1)];
					if (rest.Length != 0)
					{
						Array.Copy(combined, combined.Length - rest.Length, rest, 0, rest.Length);
						ScanBuffer(rest, 0L, rest.Length);
					}
					return;
				}
				// When no delimiter completes, the whole chunk is kept in pending until a later
				// Feed finishes the frame.
				byte[] remainder = new byte[count];
				Array.Copy(buffer, (int)offset, remainder, 0, (int)count);
				_pending.Add(remainder);
			}

			private void EmitFrame(byte[] frame)
			{
				if (_onFrame != null)
				{
					_onFrame(frame);
				}
			}

			/// <summary>
			/// Clears partial data and the match progress, so the next Feed starts a fresh frame.
			/// </summary>
			public void Reset()
			{
				_pending.Clear();
				_matchCount = 0;
			}

			static MessageFramer()
			{
				// Eight bytes long, which matches the 8 and 7 used in ScanBuffer.
				Delimiter = new byte[8] { 45, 147, 109, 127, 210, 102, 82, 241 };
			}
		}

		internal class TcpMessageClient : IDisposable
		{
			private ChangeEventArgs _response;

			private Thread _pollThread;

			private ClientConnection _connection;

			private bool _awaitingResponse;

			private bool _stopRequested;

			private int _pollIntervalMs;

			private bool _disposed;

			public event EventHandler<ChangeEventArgs> MessageReceived;

			[SpecialName]
			internal bool IsStopRequested()
			{
				return _stopRequested;
			}

			[SpecialName]
			internal void SetStopRequested(bool value)
			{
				_stopRequested = value;
			}

			[SpecialName]
			internal int GetPollIntervalMs()
			{
				return _pollIntervalMs;
			}

			[SpecialName]
			internal void SetPollIntervalMs(int value)
			{
				_pollIntervalMs = value;
			}

			public TcpMessageClient()
			{
				SetPollIntervalMs(10);
			}

			public TcpMessageClient Connect(string host, int port)
			{
				if (string.IsNullOrEmpty(host))
				{
					// Thrown for both a null and an empty host, before any socket is created.
					throw new ArgumentNullException(LicenseResources.CryptoResources.GetString(3142));
				}
				TcpClient tcpClient = new TcpClient();
				tcpClient.Connect(host, port);
				_connection = new ClientConnection(tcpClient);
				StartPolling();
				return this;
			}

			private void StartPolling()
			{
				// Only one poll thread runs at a time. PollLoop clears the field when it exits, so
				// a later call can start a new one.
				if (_pollThread == null)
				{
					_pollThread = new Thread(PollLoop);
					_pollThread.IsBackground = true;
					_pollThread.Start();
				}
			}

			public TcpMessageClient Close()
			{
				if (_connection != null)
				{
					_connection.Disconnect();
					_connection = null;
				}
				return this;
			}

			[SpecialName]
			public ClientConnection GetConnection()
			{
				return _connection;
			}

			private void PollLoop(object state)
			{
				// Dispose sets the stop flag, so the loop ends after at most one more check and
				// sleep.
				while (!IsStopRequested())
				{
					try
					{
						CheckForMessages();
					}
					catch
					{
					}
					Thread.Sleep(GetPollIntervalMs());
				}
				_pollThread = null;
			}

			private void CheckForMessages()
			{
				if (_connection != null && _connection.IsConnected())
				{
					_connection.ReadMessages(HandleMessage);
				}
			}

			public void HandleMessage(ChangeEventArgs message)
			{
				// While a caller is waiting, the next message becomes the response and is not
				// raised as MessageReceived.
				if (_awaitingResponse)
				{
					_awaitingResponse = false;
					_response = message;
				}
				else
				{
					MessageReceived?.Invoke(this, message);
				}
			}

			[SpecialName]
			public ClientConnection GetActiveConnection()
			{
				return _connection;
			}

			public ChangeEventArgs WaitForMessage(int timeoutSeconds)
			{
				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				// Clears any earlier response first, then busy-waits in 10 ms steps. It returns
				// null if nothing arrives within timeoutSeconds, and in that case the awaiting
				// flag stays set for the next message.
				_response = null;
				_awaitingResponse = true;
				while (_response == null && stopwatch.Elapsed.TotalSeconds < (double)timeoutSeconds)
				{
					Thread.Sleep(10);
				}
				return _response;
			}

			public ChangeEventArgs SendAndWait(byte[] data, int timeoutSeconds)
			{
				// The flag is set before Send, so a reply that arrives quickly is captured as the
				// response instead of being raised as an event.
				_response = null;
				_awaitingResponse = true;
				Send(data);
				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				while (_response == null && stopwatch.Elapsed.TotalSeconds < (double)timeoutSeconds)
				{
					Thread.Sleep(10);
				}
				return _response;
			}

			public void Send(byte[] data)
			{
				_connection.Send(data);
			}

			protected virtual void Dispose(bool disposing)
			{
				try
				{
					if (!_disposed)
					{
						// Stops the poll loop and disconnects once. Later calls do nothing because
						// _disposed is set.
						SetStopRequested(value: true);
						if (_connection != null)
						{
							try
							{
								_connection.Disconnect();
							}
							catch
							{
							}
							_connection = null;
						}
						_disposed = true;
					}
				}
				catch
				{
				}
			}

			public void Dispose()
			{
				Dispose(disposing: true);
			}
		}

		internal partial class ListenerGroup
		{
			/// <summary>
			/// Starts empty and holds the text of the last exception recorded by
			/// MessageSubscription.
			/// </summary>
			public string m_ExceptionModel;

			private List<ListenerEntry> _PublisherModel;

			private EventHandler<ChangeEventArgs> configModel;

			public event EventHandler<ClientConnection> ClientConnected;

			public event EventHandler<ClientConnection> ClientDisconnected;

			public ListenerGroup()
			{
				m_ExceptionModel = string.Empty;
				_PublisherModel = new List<ListenerEntry>();
			}
		}
	}
}
