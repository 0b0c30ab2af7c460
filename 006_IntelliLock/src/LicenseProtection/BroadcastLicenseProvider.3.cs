/*
 * Implements a small TCP messaging layer with a server side that accepts clients on a port and a
 * client side that connects to it. On the wire every message is its payload followed by a fixed
 * 8-byte delimiter. MessageFramer splits incoming bytes on that delimiter, and ClientConnection
 * queues each resulting frame as a MessageEventArgs. On the server, ClientListener polls every 10
 * ms to purge dead clients, accept new ones and drain each client's frames into
 * BroadcastServer.OnMessageReceived, which BroadcastSubscription relays to its handler.
 * BroadcastClient runs its own polling thread and either raises each frame as an event or hands
 * the next frame to a caller waiting for a reply.
 */
#pragma warning disable 1591

namespace LicenseProtection
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Collections.Generic;
    
    internal partial class BroadcastLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Hosts a broadcast server and forwards its messages.
        /// </summary>
        internal partial class BroadcastSubscription : IDisposable
        {
            /// <summary>
            /// Builds a fresh BroadcastServer on the given port and returns true, or records the
            /// exception text as the last error and returns false; any server already held is
            /// released first.
            /// </summary>
            public bool Start(int port)
            {
                // Releasing before re-creating keeps only one live server per subscription, so a
                // second Start doesn't leave the old listener bound or still wired to
                // OnMessageReceived.
                if (m_TestsValue != null)
                    Release();

                try
                {
                    m_TestsValue = new BroadcastServer();
                    m_TestsValue.Start(port, true);
                    // Subscribing after Start means a Start that throws leaves no handler attached
                    // to the half-built server.
                    m_TestsValue.MessageReceived += OnMessageReceived;

                    return true;
                }
                catch (Exception ex)
                {
                    // The server is null here only if its constructor threw; then the error has
                    // nowhere to be stored and GetLastError returns an empty string.
                    if (m_TestsValue != null)
                        m_TestsValue.classBroadcaster = ex.ToString();

                    return false;
                }
            }

            /// <summary>
            /// Returns error message.
            /// </summary>
            public string GetLastError()
            {
                // Reads the error text kept on the server, so it is lost once Release sets the
                // server to null.
                if (m_TestsValue != null)
                    return m_TestsValue.classBroadcaster;

                return string.Empty;
            }

            /// <summary>
            /// Stops the server.
            /// </summary>
            public void Stop()
            {
                // With no server, the call throws and the catch skips recording because there is
                // no server to hold the message.
                try
                {
                    m_TestsValue.Stop(false);
                }
                catch (Exception ex)
                {
                    if (m_TestsValue != null)
                        m_TestsValue.classBroadcaster = ex.ToString();
                }
            }

            /// <summary>
            /// Stops host.
            /// </summary>
            public void Release()
            {
                // Nothing to do when no server is held, which also makes repeated Release calls
                // harmless.
                if (m_TestsValue == null)
                    return;

                // Unsubscribing and stopping sit in separate try blocks so a failure in one still
                // lets the other run and the reference is always cleared at the end.
                try
                {
                    m_TestsValue.MessageReceived -= OnMessageReceived;
                }
                catch (Exception ex)
                {
                    if (m_TestsValue != null)
                        m_TestsValue.classBroadcaster = ex.ToString();
                }

                try
                {
                    m_TestsValue.Stop(true);
                }
                catch (Exception ex)
                {
                    if (m_TestsValue != null)
                        m_TestsValue.classBroadcaster = ex.ToString();
                }

                // Clearing the field is what lets the next Start build a new server and makes
                // GetClientCount fall back to 0.
                m_TestsValue = null;
            }

            /// <summary>
            /// Returns client count.
            /// </summary>
            public int GetClientCount()
            {
                // Returns 0 when no server exists or the server call fails, instead of throwing.
                try
                {
                    return m_TestsValue.GetClientCount();
                }
                catch
                {
                    // ignored
                }

                return 0;
            }

            /// <summary>
            /// Relays every message from the server to adapterValue, if set; exceptions thrown by
            /// that handler are swallowed so they can't reach the server's polling thread.
            /// </summary>
            private void OnMessageReceived(object sender, MessageEventArgs message)
            {
                try
                {
                    if (adapterValue != null)
                        adapterValue(message);
                }
                catch
                {
                    // ignored
                }
            }

            /// <summary>
            /// Disposes this instance.
            /// </summary>
            /// <param name="disposing">True when called from Dispose.</param>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    // watcherValue marks that Release already ran, so later Dispose calls do
                    // nothing.
                    if (!watcherValue)
                    {
                        Release();
                        watcherValue = true;
                    }
                }
                catch
                {
                    // ignored
                }
            }

            /// <summary>
            /// Disposes this instance.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Entity for receiving messages.
        /// </summary>
        internal class MessageEventArgs
        {
            /// <summary>
            /// Keep track on client connection.
            /// </summary>
            private ClientConnection annotationValue;
            /// <summary>
            /// The raw payload of one frame, with the delimiter already removed by MessageFramer.
            /// </summary>
            private byte[] m_DefinitionValue;

            /// <summary>
            /// Initializes a new instance of the <see cref="MessageEventArgs"/> class.
            /// </summary>
            /// <param name="data">The message data.</param>
            /// <param name="connection">The client connection.</param>
            internal MessageEventArgs(byte[] data, ClientConnection connection)
            {
                SetData(data);
                annotationValue = connection;
            }

            /// <summary>
            /// Returns data.
            /// </summary>
            public byte[] GetData()
            {
                return m_DefinitionValue;
            }

            private void SetData(byte[] data)
            {
                m_DefinitionValue = data;
            }

            /// <summary>
            /// Sends bytes to client.
            /// </summary>
            /// <param name="data">Data to send.</param>
            public void Reply(byte[] data)
            {
                // Sends through the originating connection, so the reply is framed with the
                // delimiter like any other Send.
                annotationValue.Send(data);
            }

            public ClientConnection GetConnection()
            {
                return annotationValue;
            }
        }

        /// <summary>
        /// Host server implementation.
        /// </summary>
        internal class ClientListener
        {
            /// <summary>
            /// Listens to client requests.
            /// </summary>
            private TcpAcceptor systemValue;
            /// <summary>
            /// Clients currently considered connected; only the polling pass adds to or removes
            /// from it.
            /// </summary>
            private List<ClientConnection> _ListValue;
            /// <summary>
            /// Clients found dead during one pass; they are removed from the active list at the
            /// start of the next pass, so the active list is never changed while it is being
            /// enumerated.
            /// </summary>
            private List<ClientConnection> collectionValue;

            /// <summary>
            /// Keep track on root host.
            /// </summary>
            private BroadcastServer m_VisitorValue;
            /// <summary>
            /// Dedicated polling thread created by StartPolling; null while polling runs on the
            /// thread pool instead.
            /// </summary>
            private Thread _InitializerValue;
            /// <summary>
            /// Stop flag read by PollLoop before each pass; once true, the loop exits and stops the
            /// acceptor.
            /// </summary>
            private bool _ObjectValue;

            public int GetClientCount() => _ListValue.Count;

            public IEnumerable<ClientConnection> GetClients() => _ListValue;

            /// <summary>
            /// Initializes a new instance of the <see cref="ClientListener"/> class.
            /// </summary>
            /// <param name="server">The owning server.</param>
            /// <param name="address">The address to listen on.</param>
            /// <param name="port">The port to listen on.</param>
            internal ClientListener(BroadcastServer server, System.Net.IPAddress address, int port)
            {
                // Both lists must exist before the acceptor starts and the poll loop is queued,
                // because the first pass reads them immediately.
                _ListValue = new List<ClientConnection>();
                collectionValue = new List<ClientConnection>();

                SetStopRequested(false);
                m_VisitorValue = server;
                SetAddress(address);
                SetPort(port);
                SetPollInterval(10);

                // The acceptor begins listening here, so binding fails inside the constructor if
                // the port is taken and no ClientListener is created.
                systemValue = new TcpAcceptor(address, port);
                systemValue.Start();

                // Polling runs on a thread-pool thread with the state argument unused; PollLoop's
                // object parameter matches WaitCallback for this call.
                ThreadPool.QueueUserWorkItem(PollLoop);
            }

            /// <summary>
            /// Prepares messaging thread.
            /// </summary>
            private void StartPolling()
            {
                // Guards against creating a second dedicated polling thread.
                if (_InitializerValue != null)
                    return;

                _InitializerValue = new Thread(PollLoop);
                // A background thread won't keep the process alive on shutdown.
                _InitializerValue.IsBackground = true;
                _InitializerValue.Start();
            }

            /// <summary>
            /// Should terminates server.
            /// </summary>
            /// <value>
            ///   <c>true</c> if terminating; otherwise, <c>false</c>.
            /// </value>
            internal bool IsStopRequested()
            {
                return _ObjectValue;
            }

            internal void SetStopRequested(bool value)
            {
                _ObjectValue = value;
            }

            /// <summary>
            /// Returns bound listening address.
            /// </summary>
            internal System.Net.IPAddress GetAddress()
            {
                return _DispatcherValue;
            }

            private void SetAddress(System.Net.IPAddress value)
            {
                _DispatcherValue = value;
            }
            private System.Net.IPAddress _DispatcherValue;

            /// <summary>
            /// Returns bound listening port.
            /// </summary>
            internal int GetPort()
            {
                return _ContainerValue;
            }

            private void SetPort(int value)
            {
                _ContainerValue = value;
            }
            private int _ContainerValue;

            internal void SetPollInterval(int value)
            {
                _ParserValue = value;
            }

            internal int GetPollInterval()
            {
                return _ParserValue;
            }
            private int _ParserValue;

            internal TcpAcceptor GetListener()
            {
                return systemValue;
            }

            /// <summary>
            /// A thread where to read messages.
            /// </summary>
            /// <param name="state">State object.</param>
            private void PollLoop(object state)
            {
                // Each pass is wrapped so one failing pass doesn't end the loop; with the default
                // interval of 10 the loop wakes about 100 times a second.
                while (!IsStopRequested())
                {
                    try
                    {
                        ProcessPendingClients();
                    }
                    catch
                    {
                        // ignored
                    }

                    Thread.Sleep(GetPollInterval());
                }

                try
                {
                    // The acceptor is stopped only after the loop ends, so setting the stop flag
                    // is what eventually frees the port.
                    systemValue.Stop();
                }
                catch
                {
                    // ignored
                }
            }

            /// <summary>
            /// Checks whether client is still connected.
            /// </summary>
            /// <param name="socket">Socket to check.</param>
            /// <returns>True if socket is connected.</returns>
            private bool IsClientAlive(System.Net.Sockets.Socket socket)
            {
                // Poll waits up to 1000 microseconds for readability; a socket that is readable
                // yet has 0 bytes available means the peer closed the connection, which is
                // reported as not alive.
                try
                {
                    bool readable = socket.Poll(1000, System.Net.Sockets.SelectMode.SelectRead);
                    bool noData = (socket.Available == 0);

                    if ((readable && noData) || !socket.Connected)
                        return false;

                    return true;
                }
                catch
                {
                    // Any socket error, such as a socket that was already disposed, also counts as
                    // disconnected.
                    return false;
                }
            }

            /// <summary>
            /// Keeps track on clients.
            /// </summary>
            private void ProcessPendingClients()
            {
                // Purge not connected clients.
                if (collectionValue.Count > 0)
                {
                    // Copying and clearing first means clients flagged during this pass's ping
                    // step are handled in the next pass, not lost.
                    ClientConnection[] disconnected = collectionValue.ToArray();
                    collectionValue.Clear();

                    foreach (ClientConnection client in disconnected)
                    {
                        try
                        {
                            // Each removal is followed by the disconnect notification even if
                            // Remove throws.
                            _ListValue.Remove(client);
                        }
                        catch { }

                        // Notify cleanup.
                        m_VisitorValue.OnClientDisconnected(this, client);
                    }
                }

                // Accept new clients.
                if (systemValue.Pending())
                {
                    // At most one pending client is accepted per pass, so at a 10 ms interval a
                    // burst of connections is taken in at about 100 per second.
                    try
                    {
                        ClientConnection client = new ClientConnection(systemValue.AcceptTcpClient());
                        // A client is added to the active list before listeners are told, so
                        // OnClientConnected already sees it in GetClients and GetClientCount.
                        _ListValue.Add(client);

                        // Notify new client.
                        m_VisitorValue.OnClientConnected(this, client);
                    }
                    catch { }
                }

                // Ping safely.
                try
                {
                    // A client flagged dead is still drained in the same pass, so frames that
                    // arrived before the close are still forwarded; it leaves the active list one
                    // pass later.
                    foreach (ClientConnection client in _ListValue)
                    {
                        if (!IsClientAlive(client.GetTcpClient().Client))
                            collectionValue.Add(client);

                        // Pop all messages.
                        client.Receive(ForwardMessage);
                    }
                }
                catch { }
            }

            /// <summary>
            /// Hands each complete frame to the owning server; runs on the polling thread while the
            /// client's receive lock is held.
            /// </summary>
            public void ForwardMessage(MessageEventArgs message)
            {
                // invokes client message event
                m_VisitorValue.OnMessageReceived(message);
            }
        }

        /// <summary>
        /// Client connection.
        /// </summary>
        internal class ClientConnection
        {
            /// <summary>
            /// Defines read buffer size.
            /// </summary>
            private const int interpreterValue = 1024;
            /// <summary>
            /// Complete frames waiting to be handed to the Receive handler; filled by
            /// OnBytesReceived through the framer.
            /// </summary>
            private readonly Queue<MessageEventArgs> _CodeValue;
            /// <summary>
            /// Random per-connection identifier assigned at construction.
            /// </summary>
            public Guid clientValue;
            /// <summary>
            /// Each connection has its own framer, so partial frames and partial delimiter matches
            /// from one socket never mix with another's.
            /// </summary>
            private MessageFramer m_DescriptorValue;

            /// <summary>
            /// Holds client.
            /// </summary>
            private System.Net.Sockets.TcpClient m_MappingValue;
            /// <summary>
            /// Lock object that makes reading, framing and dispatching for one connection happen on
            /// one thread at a time.
            /// </summary>
            private object databaseValue;

            public ClientConnection(System.Net.Sockets.TcpClient client)
            {
                _CodeValue = new Queue<MessageEventArgs>();
                clientValue = Guid.NewGuid();
                databaseValue = new object();

                m_MappingValue = client;
                // The framer calls OnBytesReceived for every complete frame, which is how bytes
                // read in Receive end up in the queue.
                m_DescriptorValue = new MessageFramer(OnBytesReceived);
            }

            /// <summary>
            /// Reads everything currently available, feeds it to the framer, then hands every
            /// queued frame to the handler in arrival order; frames are removed from the queue even
            /// when the handler is null.
            /// </summary>
            public void Receive(Action<MessageEventArgs> handler)
            {
                if (m_MappingValue == null)
                    return;

                lock (databaseValue)
                {
                    // Reads in chunks of at most 1024 bytes; for example, 2500 available bytes are
                    // read as 1024, 1024 and 452, each fed to the framer in turn.
                    while (m_MappingValue.Available > 0 && m_MappingValue.Connected)
                    {
                        // Poll available.
                        try
                        {
                            int size = Math.Min(m_MappingValue.Available, interpreterValue);
                            byte[] buffer = new byte[size];
                            m_MappingValue.Client.Receive(buffer, 0, size, System.Net.Sockets.SocketFlags.None);

                            // A frame may finish partway through a chunk, or span several chunks;
                            // the framer keeps the leftover bytes between calls.
                            m_DescriptorValue.Feed(buffer, 0, buffer.Length);
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    // The handler runs inside the lock, so another thread calling Receive on this
                    // connection waits until all frames are dispatched.
                    while (_CodeValue.Count > 0)
                    {
                        MessageEventArgs message = _CodeValue.Dequeue();

                        if (handler != null)
                            handler(message);
                    }
                }
            }

            public void Close()
            {
                try
                {
                    // If Close throws, the queue is not cleared because both steps share one try
                    // block.
                    m_MappingValue.Close();
                    _CodeValue.Clear();
                }
                catch { }
            }

            public bool IsConnected()
            {
                try
                {
                    return m_MappingValue.Connected;
                }
                catch
                {
                    return false;
                }
            }

            public System.Net.Sockets.TcpClient GetTcpClient()
            {
                return m_MappingValue;
            }

            public void Send(byte[] data)
            {
                m_MappingValue.GetStream().Write(data, 0, data.Length);

                // Every payload is followed by the delimiter, which is how the receiving framer
                // finds where the message ends.
                m_MappingValue.GetStream().Write(MessageFramer._IssuerValue, 0, MessageFramer._IssuerValue.Length);
            }

            /// <summary>
            /// Adds new message to client's list.
            /// </summary>
            /// <param name="data">Message to add.</param>
            public void OnBytesReceived(byte[] data)
            {
                // Each frame is wrapped with this connection so a handler can reply to the sender.
                _CodeValue.Enqueue(new MessageEventArgs(data, this));
            }
        }

        /// <summary>
        /// Message parser.
        /// </summary>
        internal class MessageFramer
        {
            /// <summary>
            /// The 8-byte end-of-message delimiter shared by senders and framers; its length
            /// matches the constant 8 used in ScanForDelimiter.
            /// </summary>
            internal static byte[] _IssuerValue;
            /// <summary>
            /// Chunks received since the last delimiter that contain no delimiter yet; they are
            /// joined with the next chunk that completes a frame.
            /// </summary>
            private List<byte[]> _AccountValue;
            /// <summary>
            /// Number of delimiter bytes matched so far; it persists across Feed calls so state
            /// carries over between chunks.
            /// </summary>
            private int m_ItemValue;

            /// <summary>
            /// Triggers event once we have full message.
            /// </summary>
            private Action<byte[]> m_ProcValue;

            /// <summary>
            /// Initializes a new instance of the <see cref="MessageFramer"/> class.
            /// </summary>
            /// <param name="handler">Called with each complete message.</param>
            public MessageFramer(Action<byte[]> handler)
            {
                _AccountValue = new List<byte[]>();
                m_ProcValue = handler;
            }

            /// <summary>
            /// Processes new data and trigger event.
            /// </summary>
            /// <param name="data">The data.</param>
            /// <param name="start">The start.</param>
            /// <param name="count">The number of bytes.</param>
            public void Feed(byte[] data, long start, long count)
            {
                // Locking the chunk list serializes Feed and the recursive scan it starts.
                lock (_AccountValue)
                    ScanForDelimiter(data, start, count);
            }

            /// <summary>
            /// Processes new data and trigger event.
            /// </summary>
            /// <param name="data">The data.</param>
            /// <param name="start">The start.</param>
            /// <param name="count">The number of bytes.</param>
            private void ScanForDelimiter(byte[] data, long start, long count)
            {
                // Zero-length input adds nothing, so no empty chunk is stored.
                if (count == 0)
                    return;

                for (long i = 0; i < count; i++)
                {
                    // On a mismatch the match restarts at 1 if the byte equals the delimiter's
                    // first byte, so a delimiter that begins right after a false start is still
                    // found.
                    if (data[start + i] == _IssuerValue[m_ItemValue])
                        m_ItemValue++;
                    else
                        m_ItemValue = data[start + i] == _IssuerValue[0] ? 1 : 0;

                    // Eight matched bytes mean index i is the last delimiter byte of this chunk.
                    if (m_ItemValue == 8)
                    {
                        // Stamp found.
                        m_ItemValue = 0;

                        int length = 0;

                        // With no stored chunks the whole message lies in this chunk: it is the
                        // i-7 bytes before the delimiter, e.g. a delimiter ending at i=12 gives a
                        // 5-byte message.
                        if (_AccountValue.Count == 0)
                        {
                            // All in one.
                            byte[] message = new byte[i - 7];
                            // Copies from start because i is relative to start, not to the array.
                            Array.Copy(data, start, message, 0, i - 7);

                            // Trigger event.
                            EmitFrame(message);

                            // Continue if we have more.
                            ScanForDelimiter(data, start + i + 1, count - (i + 1));
                        }
                        else
                        {
                            // Sums the stored chunk lengths to size the combined message.
                            for (int k = 0; k < _AccountValue.Count; k++)
                                length += _AccountValue[k].Length;

                            // Size.
                            int fullLength = length + (int)count;

                            // Adjust.
                            length += (int)i + 1;
                            // Message length is stored bytes plus bytes up to the delimiter end,
                            // minus the delimiter; e.g. 5 stored bytes and i=6 give 5+7-8=4.
                            length -= 8;

                            // Combine.
                            byte[] buffer = new byte[fullLength];
                            // The combined buffer holds stored chunks then the whole current
                            // chunk, including any bytes after the delimiter.
                            int index = 0;

                            for (int k = 0; k < _AccountValue.Count; k++)
                            {
                                Array.Copy(_AccountValue[k], 0, buffer, index, _AccountValue[k].Length);
                                index += _AccountValue[k].Length;
                            }

                            Array.Copy(data, start, buffer, index, (int)count);
                            // Stored chunks are consumed by this frame, so they are cleared before
                            // the remainder is rescanned.
                            _AccountValue.Clear();

                            // Taking only the first length bytes drops the delimiter and
                            // everything after it.
                            byte[] final = new byte[length];

                            // Extract.
                            Array.Copy(buffer, 0, final, 0, length);

                            // Trigger event.
                            EmitFrame(final);

                            // Let's see if our queue holds packets.
                            byte[] packets = new byte[count - (i + 1)];

                            // Bytes after the delimiter are the tail of the combined buffer; e.g.
                            // a 12-byte chunk with i=6 leaves 5 bytes to rescan for further
                            // frames.
                            if (packets.Length > 0)
                            {
                                Array.Copy(buffer, buffer.Length - packets.Length, packets, 0, packets.Length);
                                ScanForDelimiter(packets, 0, packets.Length);
                            }
                        }

                        // Returning here keeps the rest of this chunk from being stored, since the
                        // recursive call already handled it.
                        return;
                    }
                }

                // No delimiter ended in this chunk, so the whole range is kept until a later chunk
                // completes the frame.
                byte[] arr = new byte[(int)count];
                Array.Copy(data, (int)start, arr, 0, (int)count);
                _AccountValue.Add(arr);
            }

            private void EmitFrame(byte[] frame)
            {
                // A framer without a handler silently drops frames.
                if (m_ProcValue != null)
                    m_ProcValue(frame);
            }

            /// <summary>
            /// Resets parser state.
            /// </summary>
            public void Reset()
            {
                // Drops buffered chunks and any partial delimiter match, so the next Feed starts a
                // new frame.
                _AccountValue.Clear();
                m_ItemValue = 0;
            }

            static MessageFramer()
            {
                // End of message label.
                _IssuerValue = new byte[8] { (byte)'-', (byte)'\x93', (byte)'m', (byte)'\x7f', (byte)'\xd2', (byte)'f', (byte)'R', (byte)'\xf1' };
            }
        }

        /// <summary>
        /// Client implementation.
        /// </summary>
        internal class BroadcastClient : IDisposable
        {
            /// <summary>
            /// Event for message.
            /// </summary>
            public event EventHandler<MessageEventArgs> MessageReceived;
            /// <summary>
            /// Slot for the one frame captured for a caller waiting in WaitForResponse or
            /// SendAndWait.
            /// </summary>
            private MessageEventArgs m_ProductBroadcaster;
            private Thread valueBroadcaster;
            private ClientConnection broadcasterBroadcaster;
            /// <summary>
            /// While true, the next frame received goes into the reply slot instead of being raised
            /// as MessageReceived.
            /// </summary>
            private bool _ReponseBroadcaster = false;
            /// <summary>
            /// Stop flag checked by ReceiveLoop before each pass.
            /// </summary>
            private bool m_TemplateBroadcaster = false;
            /// <summary>
            /// Marks that Dispose already ran, so later calls do nothing.
            /// </summary>
            private bool _ErrorBroadcaster = false;
            /// <summary>
            /// Sleep between receive passes in milliseconds; defaults to 10.
            /// </summary>
            private int m_MapBroadcaster;

            public BroadcastClient()
            {
                SetPollInterval(10);
            }

            internal bool IsStopRequested()
            {
                return m_TemplateBroadcaster;
            }

            internal void SetStopRequested(bool value)
            {
                m_TemplateBroadcaster = value;
            }

            internal int GetPollInterval()
            {
                return m_MapBroadcaster;
            }

            internal void SetPollInterval(int value)
            {
                m_MapBroadcaster = value;
            }

            /// <summary>
            /// Connects to server.
            /// </summary>
            /// <param name="server">The server.</param>
            /// <param name="port">The port.</param>
            public BroadcastClient Connect(string server, int port)
            {
                // Rejects null or empty host names before any socket is created.
                if (string.IsNullOrEmpty(server))
                    throw new ArgumentNullException(ResourceStrings.Lookup.GetString(4424));

                //Connect.
                System.Net.Sockets.TcpClient tcpClient = new System.Net.Sockets.TcpClient();
                // Connects synchronously, so the call blocks until connected and throws if the
                // host is unreachable.
                tcpClient.Connect(server, port);
                broadcasterBroadcaster = new ClientConnection(tcpClient);

                // The receive thread is started once and reused across reconnects; later calls
                // return early while it runs.
                StartReceiving();

                return this;
            }

            private void StartReceiving()
            {
                if (valueBroadcaster != null)
                    return;

                valueBroadcaster = new Thread(ReceiveLoop);
                valueBroadcaster.IsBackground = true;
                valueBroadcaster.Start();
            }

            /// <summary>
            /// Disconnects from client.
            /// </summary>
            public BroadcastClient Disconnect()
            {
                // Closing the connection leaves the receive thread running; it just finds no
                // connection on each pass.
                if (broadcasterBroadcaster == null)
                    return this;

                broadcasterBroadcaster.Close();
                broadcasterBroadcaster = null;
                return this;
            }

            /// <summary>
            /// Returns client.
            /// </summary>
            /// <returns>The client.</returns>
            public ClientConnection GetConnection()
            {
                return broadcasterBroadcaster;
            }

            private void ReceiveLoop(object state)
            {
                // Each pass is guarded so a failing receive doesn't end the thread.
                while (!IsStopRequested())
                {
                    try
                    {
                        PollConnection();
                    }
                    catch
                    {
                        // ignored
                    }

                    Thread.Sleep(GetPollInterval());
                }

                // Clearing the field after exit lets StartReceiving create a thread again.
                valueBroadcaster = null;
            }

            private void PollConnection()
            {
                if (broadcasterBroadcaster == null)
                    return;

                // A closed socket is skipped rather than read.
                if (!broadcasterBroadcaster.IsConnected())
                    return;

                broadcasterBroadcaster.Receive(OnDataReceived);
            }

            public void OnDataReceived(MessageEventArgs message)
            {
                // Captures exactly one frame for a waiting caller, then clears the flag so later
                // frames are raised as events again.
                if (_ReponseBroadcaster)
                {
                    _ReponseBroadcaster = false;
                    m_ProductBroadcaster = message;
                    return;
                }

                if (MessageReceived != null)
                    MessageReceived(this, message);
            }

            public ClientConnection GetCurrentConnection()
            {
                return broadcasterBroadcaster;
            }

            /// <summary>
            /// Polls every 10 ms for a captured frame and returns it, or null once timeoutSeconds
            /// has elapsed; on timeout the flag stays set, so the next frame to arrive is still
            /// captured rather than raised.
            /// </summary>
            public MessageEventArgs WaitForResponse(int timeoutSeconds)
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                m_ProductBroadcaster = null;
                _ReponseBroadcaster = true;

                while (m_ProductBroadcaster == null && stopwatch.Elapsed.TotalSeconds < timeoutSeconds)
                    Thread.Sleep(10);

                return m_ProductBroadcaster;
            }

            public MessageEventArgs SendAndWait(byte[] data, int timeoutSeconds)
            {
                // The flag is set before sending so a fast reply arriving before the wait loop
                // starts is still captured instead of raised as an event.
                m_ProductBroadcaster = null;
                _ReponseBroadcaster = true;

                Send(data);

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                // Returns the captured reply, or null after timeoutSeconds; a timeout of 0 or less
                // returns at once.
                while (m_ProductBroadcaster == null && stopwatch.Elapsed.TotalSeconds < timeoutSeconds)
                    Thread.Sleep(10);

                return m_ProductBroadcaster;
            }

            public void Send(byte[] data)
            {
                broadcasterBroadcaster.Send(data);
            }

            /// <summary>
            /// Disposes this instance.
            /// </summary>
            /// <param name="disposing">True when called from Dispose.</param>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!_ErrorBroadcaster)
                    {
                        // Notify.
                        SetStopRequested(true);

                        if (broadcasterBroadcaster != null)
                        {
                            try
                            {
                                broadcasterBroadcaster.Close();
                            }
                            catch
                            {
                                // ignored
                            }

                            broadcasterBroadcaster = null;
                        }

                        _ErrorBroadcaster = true;
                    }
                }
                catch
                {
                    // ignored
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Implements host side api.
        /// </summary>
        internal partial class BroadcastServer
        {
            /// <summary>
            /// Text of the last exception recorded by BroadcastSubscription; empty until an error
            /// occurs.
            /// </summary>
            public string classBroadcaster;

            /// <summary>
            /// Server instance.
            /// </summary>
            private List<ClientListener> _PredicateBroadcaster;

            /// <summary>
            /// New client connects.
            /// </summary>
            public event EventHandler<ClientConnection> ClientConnected
            {
                add { m_FilterBroadcaster += value; }
                remove { m_FilterBroadcaster -= value; }
            }
            /// <summary>
            /// Backing delegate for ClientConnected; events are added and removed through it
            /// directly.
            /// </summary>
            private EventHandler<ClientConnection> m_FilterBroadcaster;

            /// <summary>
            /// Client Disconnects.
            /// </summary>
            public event EventHandler<ClientConnection> ClientDisconnected
            {
                add { m_ProducerBroadcaster += value; }
                remove { m_ProducerBroadcaster -= value; }
            }
            /// <summary>
            /// Backing delegate for ClientDisconnected.
            /// </summary>
            private EventHandler<ClientConnection> m_ProducerBroadcaster;

            /// <summary>
            /// New message received from client.
            /// </summary>
            private EventHandler<MessageEventArgs> m_RuleBroadcaster = null;

            /// <summary>
            /// Initializes a new instance of the <see cref="BroadcastServer"/> class.
            /// </summary>
            public BroadcastServer()
            {
                // Starts with an empty error text so GetLastError never returns null while a
                // server exists.
                classBroadcaster = string.Empty;
                _PredicateBroadcaster = new List<ClientListener>();
            }
        }
    }
}
