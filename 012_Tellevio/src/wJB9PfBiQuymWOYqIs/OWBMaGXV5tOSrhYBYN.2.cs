/*
 * Implements a TCP message layer in which every message on the wire is its payload followed by a
 * fixed 8-byte delimiter. On the receiving side, FrameParser cuts the byte stream into frames.
 * Connection reads socket data into its parser and turns each frame into a Message that can Reply
 * over the same socket. ConnectionListener polls on a pool thread to accept clients, drop dead
 * ones and pass messages to its owning server object, and MessageServer wraps that server object
 * behind Start, Stop and Close and forwards each message to a callback. On the calling side,
 * VXJPxnbQTwyk7ykB8o lazily connects a CPCVKuLIWMlFMnTl8G client, re-raises its messages as its
 * own event, and after a failed send or request closes the client, reconnects once and retries.
 */
namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : global::System.ComponentModel.LicenseProvider
    {
        internal partial class VXJPxnbQTwyk7ykB8o : global::System.IDisposable
        {
            /// <summary>
            /// Raises each Message that arrives on the inner client, with this wrapper as sender.
            /// Add and remove use a compare-and-swap loop on _ConnectionDic. Each pass builds a
            /// combined or reduced delegate from the value it read, and retries if another thread
            /// swapped the field in between, so concurrent subscriptions are not lost and no lock
            /// is taken.
            /// </summary>
            public event global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> MessageReceived
            {
                add
                {
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> previous;
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> current = this._ConnectionDic;
                    do
                    {
                        previous = current;
                        global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> combined = (global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>) global::System.Delegate.Combine(previous, value);
                        // CompareExchange returns the value it found; if that is not the delegate
                        // the new one was built from, the loop runs again starting from that
                        // value.
                        current = global::System.Threading.Interlocked.CompareExchange<global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>>(ref this._ConnectionDic, combined, previous);
                    }
                    while ((object) current != (object) previous);
                }
                remove
                {
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> previous;
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> current = this._ConnectionDic;
                    do
                    {
                        previous = current;
                        global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> reduced = (global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>) global::System.Delegate.Remove(previous, value);
                        current = global::System.Threading.Interlocked.CompareExchange<global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>>(ref this._ConnectionDic, reduced, previous);
                    }
                    while ((object) current != (object) previous);
                }
            }
            /// <summary>
            /// Only records where to connect; no socket is opened here, and the first Connect, Send
            /// or Request opens one.
            /// </summary>
            public VXJPxnbQTwyk7ykB8o(string host, int port)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_PoolDic = host;
                m_ExceptionDic = port;
                // A null client marks the disconnected state that Request, Send and Connect test
                // for.
                m_PublisherDic = null;
            }

            /// <summary>
            /// Sends data and waits up to timeout for a reply through the client's crQ6rpFqDm,
            /// returning the reply payload or null. It makes at most two attempts: connect if
            /// needed and try; if the try throws, close and drop the client, connect a fresh one
            /// and try once more; if that throws too, close and drop it and return null. A failed
            /// connect or a null reply returns null at once, without a second attempt.
            /// </summary>
            public byte[] Request(byte[] data, int timeout)
            {
                if (m_PublisherDic == null)
                {
                    m_PublisherDic = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G();
                    try
                    {
                        m_PublisherDic.Connect(m_PoolDic, m_ExceptionDic);
                    }
                    catch
                    {
                        return null;
                    }
                    // The handler is attached only after Connect succeeds, so messages from this
                    // client reach MessageReceived only once it is connected.
                    m_PublisherDic.MessageReceived += new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnClientMessageReceived);
                }
                if (m_PublisherDic != null)
                {
                    try
                    {
                        // A null reply is passed back as null with no retry; only an exception
                        // leads to the reconnect below.
                        global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message reply = m_PublisherDic.crQ6rpFqDm(data, timeout);
                        if (reply == null)
                        {
                            return null;
                        }
                        return reply.GetData();
                    }
                    catch
                    {
                        // Closing is best-effort: an error while closing a client that already
                        // failed is ignored, and the field is cleared either way so the next block
                        // builds a new connection.
                        try
                        {
                            m_PublisherDic.p8t6lIW90Y();
                        }
                        catch
                        {
                        }
                        m_PublisherDic = null;
                    }
                }
                // The field is null here only after the first attempt threw; a fresh client is
                // connected and the request is sent once more.
                if (m_PublisherDic == null)
                {
                    m_PublisherDic = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G();
                    try
                    {
                        m_PublisherDic.Connect(m_PoolDic, m_ExceptionDic);
                    }
                    catch
                    {
                        return null;
                    }
                    m_PublisherDic.MessageReceived += new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnClientMessageReceived);
                    try
                    {
                        global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message retryReply = m_PublisherDic.crQ6rpFqDm(data, timeout);
                        if (retryReply == null)
                        {
                            return null;
                        }
                        return retryReply.GetData();
                    }
                    catch
                    {
                    }
                }
                // Reached only when the retry threw; the second client is closed and dropped so
                // the next call starts without a client.
                if (m_PublisherDic != null)
                {
                    try
                    {
                        m_PublisherDic.p8t6lIW90Y();
                    }
                    catch
                    {
                    }
                    m_PublisherDic = null;
                }
                return null;
            }

            /// <summary>
            /// Forwards a message from the inner client to this wrapper's subscribers, replacing
            /// the sender with this wrapper.
            /// </summary>
            private void OnClientMessageReceived(object sender, global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message message)
            {
                if (_ConnectionDic != null)
                {
                    _ConnectionDic(this, message);
                }
            }

            /// <summary>
            /// Opens the connection ahead of time if none exists. The field is assigned only after
            /// Connect returns, because Connect returns the same client. On failure the field
            /// therefore stays null and the error is swallowed; callers learn of the failure only
            /// when a later Send returns false or a Request returns null.
            /// </summary>
            public void Connect()
            {
                if (m_PublisherDic == null)
                {
                    try
                    {
                        m_PublisherDic = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G().Connect(m_PoolDic, m_ExceptionDic);
                        m_PublisherDic.MessageReceived += new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnClientMessageReceived);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Reads one message from the open client through qq76hIsqwG with the given timeout. It
            /// returns null when there is no client or the read throws, and unlike Request it never
            /// connects or retries.
            /// </summary>
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message ReadMessage(int timeout)
            {
                if (m_PublisherDic != null)
                {
                    try
                    {
                        return m_PublisherDic.qq76hIsqwG(timeout);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// Makes a single request without connecting, reconnecting or retrying; any exception
            /// becomes null and the client is left in place.
            /// </summary>
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message RequestOnce(byte[] data, int timeout)
            {
                if (m_PublisherDic != null)
                {
                    try
                    {
                        return m_PublisherDic.crQ6rpFqDm(data, timeout);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// Closes the client, ignoring close errors, and clears the field so a later Send or
            /// Request reconnects. Calling it when already disconnected does nothing.
            /// </summary>
            public void Disconnect()
            {
                if (m_PublisherDic != null)
                {
                    try
                    {
                        m_PublisherDic.p8t6lIW90Y();
                    }
                    catch
                    {
                    }
                    m_PublisherDic = null;
                }
            }

            /// <summary>
            /// Sends data one way through JpA6xwbe7t and reports success, following the same
            /// pattern as Request. It connects lazily, and on an exception it closes, reconnects
            /// once and retries. It returns false if a connect fails or the retry throws; true
            /// means JpA6xwbe7t returned without throwing.
            /// </summary>
            public bool Send(byte[] data)
            {
                if (m_PublisherDic == null)
                {
                    m_PublisherDic = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G();
                    try
                    {
                        m_PublisherDic.Connect(m_PoolDic, m_ExceptionDic);
                    }
                    catch
                    {
                        return false;
                    }
                    m_PublisherDic.MessageReceived += new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnClientMessageReceived);
                }
                if (m_PublisherDic != null)
                {
                    try
                    {
                        m_PublisherDic.JpA6xwbe7t(data);
                        return true;
                    }
                    catch
                    {
                        // As in Request, the failed client is closed best-effort and cleared so
                        // the block below reconnects.
                        try
                        {
                            m_PublisherDic.p8t6lIW90Y();
                        }
                        catch
                        {
                        }
                        m_PublisherDic = null;
                    }
                }
                if (m_PublisherDic == null)
                {
                    m_PublisherDic = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G();
                    try
                    {
                        m_PublisherDic.Connect(m_PoolDic, m_ExceptionDic);
                    }
                    catch
                    {
                        return false;
                    }
                    m_PublisherDic.MessageReceived += new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnClientMessageReceived);
                    try
                    {
                        m_PublisherDic.JpA6xwbe7t(data);
                        return true;
                    }
                    catch
                    {
                    }
                }
                // Reached only when the retry threw; the client is closed and dropped before false
                // is returned.
                if (m_PublisherDic != null)
                {
                    try
                    {
                        m_PublisherDic.p8t6lIW90Y();
                    }
                    catch
                    {
                    }
                    m_PublisherDic = null;
                }
                return false;
            }

            /// <summary>
            /// Closes the client at most once, guarded by the m_CollectionDic flag. The disposing
            /// argument is not consulted, and the whole body sits in a try, so exceptions are
            /// swallowed.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!m_CollectionDic)
                    {
                        if (m_PublisherDic != null)
                        {
                            try
                            {
                                m_PublisherDic.p8t6lIW90Y();
                            }
                            catch
                            {
                            }
                            m_PublisherDic = null;
                        }
                        m_CollectionDic = true;
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Repeated calls do nothing after the first, since the flag stays set.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Hosts a BMi6FV47gJ0X8Ixdpi server on a port and hands each message it raises through
        /// t5JXNnuqXR to MessageCallback. Errors from Start, Stop and Close are not thrown. Instead
        /// their text is stored in the server's paramsDic and read back through GetLastError.
        /// </summary>
        internal class MessageServer : global::System.IDisposable
        {
            /// <summary>
            /// Null until Start creates a server, and null again after Close.
            /// </summary>
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.BMi6FV47gJ0X8Ixdpi m_Server;
            /// <summary>
            /// Invoked on whatever thread the server raises t5JXNnuqXR on; exceptions it throws are
            /// swallowed by OnServerMessageReceived.
            /// </summary>
            public global::System.Action<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> MessageCallback;
            private bool m_Disposed;

            /// <summary>
            /// Returns the number after the last ':' up to the first '/', or 0 when there is none
            /// or it is not a number. For example "host:8080/path" splits into "host" and
            /// "8080/path", giving "8080" and so 8080. "host" alone has no ':', so "host" itself is
            /// converted, throws and yields 0. A null address throws before the try, since Length
            /// is read first.
            /// </summary>
            public static int ParsePort(string address)
            {
                if (address.Length == 0)
                {
                    return 0;
                }
                try
                {
                    string[] parts = address.Split(new char[]
                    {
                        ':'
                    }, global::System.StringSplitOptions.RemoveEmptyEntries);
                    // RemoveEmptyEntries makes "host:" split into just "host", which then fails
                    // conversion. A value outside the int range throws inside the try and also
                    // gives 0.
                    return global::System.Convert.ToInt32(parts[parts.Length - 1].Split(new char[]
                    {
                        '/'
                    }, global::System.StringSplitOptions.RemoveEmptyEntries)[0]);
                }
                catch
                {
                }
                return 0;
            }
            /// <summary>
            /// Returns the host part: the text before the first ':' and, within it, the piece after
            /// the last '/'. For example "host:8080/x" gives "host", and "a/b:9" gives "b". An
            /// empty address gives an empty string and a null one throws before the try. Any error
            /// inside the try also gives an empty string, such as an address made only of ':'
            /// characters, which leaves no parts.
            /// </summary>
            public static string ParseHost(string address)
            {
                if (address.Length == 0)
                {
                    return string.Empty;
                }
                try
                {
                    // When the lowercased address begins with the string KqT1ttjTA(3750) returns,
                    // the first 10 characters are cut off before splitting. The test uses the
                    // lowercased copy, but the cut applies to the original text.
                    if (address.ToLower().StartsWith(global::VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3750)))
                    {
                        address = address.Substring(10);
                    }
                    string[] parts = address.Split(new char[]
                    {
                        ':'
                    }, global::System.StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[]
                    {
                        '/'
                    }, global::System.StringSplitOptions.RemoveEmptyEntries);
                    return parts[parts.Length - 1];
                }
                catch
                {
                }
                return string.Empty;
            }

            /// <summary>
            /// Starts listening on port, first closing any server this instance already holds so it
            /// keeps at most one. rMM60e87D6 runs before the handler is attached. On failure the
            /// exception text is stored on the new server and false is returned. If the constructor
            /// itself threw, m_Server is still null from Close, so no text is kept and GetLastError
            /// returns an empty string.
            /// </summary>
            public bool Start(int port)
            {
                bool result;
                if (m_Server != null)
                {
                    Close();
                }
                try
                {
                    m_Server = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.BMi6FV47gJ0X8Ixdpi();
                    m_Server.rMM60e87D6(port, true);
                    m_Server.t5JXNnuqXR += new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnServerMessageReceived);
                    result = true;
                }
                catch (global::System.Exception ex)
                {
                    if (m_Server != null)
                    {
                        m_Server.paramsDic = ex.ToString();
                    }
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Text of the last exception recorded by Start, Stop or Close, or empty when there is
            /// no server. Close clears the server at its end, so errors recorded during Close
            /// cannot be read afterward.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            public string GetLastError()
            {
                if (m_Server != null)
                {
                    return m_Server.paramsDic;
                }
                return string.Empty;
            }

            /// <summary>
            /// Calls DOb6sAnb8v(false) but, unlike Close, keeps m_Server and its handler. With no
            /// server the NullReferenceException is caught, and since m_Server is null nothing is
            /// recorded.
            /// </summary>
            public void Stop()
            {
                try
                {
                    m_Server.DOb6sAnb8v(false);
                }
                catch (global::System.Exception ex)
                {
                    if (m_Server != null)
                    {
                        m_Server.paramsDic = ex.ToString();
                    }
                }
            }

            /// <summary>
            /// Detaches the handler before shutting down with DOb6sAnb8v(true), so messages raised
            /// during shutdown no longer reach MessageCallback. Each step catches and records its
            /// own exception, so a failed detach still lets the shutdown run. m_Server is cleared
            /// in every case.
            /// </summary>
            public void Close()
            {
                if (m_Server == null)
                {
                    return;
                }
                try
                {
                    // Removal works with a new delegate instance because delegates compare equal
                    // by target and method.
                    m_Server.t5JXNnuqXR -= new global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnServerMessageReceived);
                }
                catch (global::System.Exception ex)
                {
                    if (m_Server != null)
                    {
                        m_Server.paramsDic = ex.ToString();
                    }
                }
                try
                {
                    m_Server.DOb6sAnb8v(true);
                }
                catch (global::System.Exception ex2)
                {
                    if (m_Server != null)
                    {
                        m_Server.paramsDic = ex2.ToString();
                    }
                }
                m_Server = null;
            }

            /// <summary>
            /// Reports the server's zqrXGfYhWx value. With no server the NullReferenceException is
            /// caught and 0 is returned, as for any other error.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            public int GetConnectionCount()
            {
                try
                {
                    return m_Server.zqrXGfYhWx();
                }
                catch
                {
                }
                return 0;
            }

            /// <summary>
            /// Catches everything the callback throws, so it cannot propagate back into the server
            /// that raised the event.
            /// </summary>
            private void OnServerMessageReceived(object sender, global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message message)
            {
                try
                {
                    if (MessageCallback != null)
                    {
                        MessageCallback(message);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Closes once; later calls see m_Disposed set and do nothing.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!m_Disposed)
                    {
                        Close();
                        m_Disposed = true;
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

            public MessageServer()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }
        }

        /// <summary>
        /// Pairs a received payload with the Connection it came on, so a handler can answer on the
        /// same socket through Reply.
        /// </summary>
        internal class Message
        {
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection m_Connection;
            private byte[] m_Data;

            internal Message(byte[] data, global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection connection)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                SetData(data);
                m_Connection = connection;
            }

            [global::System.Runtime.CompilerServices.SpecialName]
            public byte[] GetData()
            {
                // Returns the stored array itself, so changes a caller makes are seen by every
                // other holder of this Message.
                return m_Data;
            }

            [global::System.Runtime.CompilerServices.SpecialName]
            private void SetData(byte[] data)
            {
                m_Data = data;
            }

            /// <summary>
            /// Writes data followed by the frame delimiter back over the originating connection;
            /// write errors are not caught here and reach the caller.
            /// </summary>
            public void Reply(byte[] data)
            {
                m_Connection.Send(data);
            }

            [global::System.Runtime.CompilerServices.SpecialName]
            public global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection GetConnection()
            {
                return m_Connection;
            }
        }

        /// <summary>
        /// Accepts TCP clients and services all of them from one polling loop that the constructor
        /// queues on the thread pool. Each pass drops connections found dead on the previous pass,
        /// accepts at most one pending client, then checks and reads every open connection. Each
        /// complete Message goes to the server's rpb6DGwneW. Added and lost connections are
        /// reported to the server through cFJ6jqViIT and TJx6oJuBLO.
        /// </summary>
        internal class ConnectionListener
        {
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.PiNlgZljfE4yEOrFJq m_Listener;
            private global::System.Collections.Generic.List<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection> m_Connections;
            /// <summary>
            /// Connections found dead while m_Connections is being enumerated are parked here and
            /// removed on the next pass, since removing from a List during its enumeration would
            /// throw.
            /// </summary>
            private global::System.Collections.Generic.List<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection> m_LostConnections;
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.BMi6FV47gJ0X8Ixdpi m_Server;
            private global::System.Threading.Thread m_Thread;
            /// <summary>
            /// Read by Run between passes; setting it through SetStopRequested ends the loop after
            /// the current pass and sleep, and then the listener is stopped.
            /// </summary>
            private bool m_StopRequested;
            private global::System.Net.IPAddress m_Address;
            private int m_Port;
            /// <summary>
            /// Milliseconds Run sleeps between passes; the constructor sets 10.
            /// </summary>
            private int m_Interval;
            [global::System.Runtime.CompilerServices.SpecialName]
            public int GetConnectionCount()
            {
                return m_Connections.Count;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public global::System.Collections.Generic.IEnumerable<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection> GetConnections()
            {
                return m_Connections;
            }
            /// <summary>
            /// Starts listening at once and queues Run on the thread pool, so the loop is already
            /// scheduled when the constructor returns. An exception from starting the listener
            /// propagates to the caller before Run is queued.
            /// </summary>
            internal ConnectionListener(global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.BMi6FV47gJ0X8Ixdpi server, global::System.Net.IPAddress address, int port)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_Connections = new global::System.Collections.Generic.List<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection>();
                m_LostConnections = new global::System.Collections.Generic.List<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection>();
                SetStopRequested(false);
                m_Server = server;
                SetAddress(address);
                SetPort(port);
                SetInterval(10);
                m_Listener = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.PiNlgZljfE4yEOrFJq(address, port);
                m_Listener.Start();
                global::System.Threading.ThreadPool.QueueUserWorkItem(new global::System.Threading.WaitCallback(Run));
            }
            /// <summary>
            /// Runs the same loop on a dedicated background thread, which does not keep the process
            /// alive; it does nothing if it has already created that thread.
            /// </summary>
            private void StartThread()
            {
                if (m_Thread != null)
                {
                    return;
                }
                m_Thread = new global::System.Threading.Thread(new global::System.Threading.ParameterizedThreadStart(Run));
                m_Thread.IsBackground = true;
                m_Thread.Start();
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal bool GetStopRequested()
            {
                return m_StopRequested;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal void SetStopRequested(bool value)
            {
                m_StopRequested = value;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal global::System.Net.IPAddress GetAddress()
            {
                return m_Address;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            private void SetAddress(global::System.Net.IPAddress value)
            {
                m_Address = value;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal int GetPort()
            {
                return m_Port;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            private void SetPort(int value)
            {
                m_Port = value;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal int GetInterval()
            {
                return m_Interval;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal void SetInterval(int value)
            {
                m_Interval = value;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.PiNlgZljfE4yEOrFJq GetListener()
            {
                return m_Listener;
            }
            /// <summary>
            /// Runs until a stop is requested, swallowing errors from each pass so one failing
            /// connection cannot end the loop. It sleeps GetInterval() milliseconds between passes.
            /// With the default of 10 that is one pass about every 10 ms plus processing time,
            /// which also limits new clients to one accepted per pass.
            /// </summary>
            private void Run(object state)
            {
                while (!GetStopRequested())
                {
                    try
                    {
                        ProcessConnections();
                    }
                    catch
                    {
                    }
                    global::System.Threading.Thread.Sleep(GetInterval());
                }
                try
                {
                    m_Listener.Stop();
                }
                catch
                {
                }
            }
            /// <summary>
            /// Treats the socket as lost when Poll reports it readable within 1000 microseconds
            /// while no bytes are available, which is how a closed peer shows up, or when Connected
            /// is already false. Any exception also counts as lost. A readable socket that has data
            /// waiting is still treated as connected.
            /// </summary>
            private bool IsConnected(global::System.Net.Sockets.Socket socket)
            {
                bool result;
                try
                {
                    bool readable = socket.Poll(1000, global::System.Net.Sockets.SelectMode.SelectRead);
                    bool empty = socket.Available == 0;
                    if ((readable & empty) || !socket.Connected)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                catch
                {
                    result = false;
                }
                return result;
            }

            private void ProcessConnections()
            {
                if (m_LostConnections.Count > 0)
                {
                    // A snapshot is taken and the list cleared first, so the loop works on a fixed
                    // copy and the server is told of each listed entry in turn.
                    global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection[] lost = m_LostConnections.ToArray();
                    m_LostConnections.Clear();
                    foreach (global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection connection in lost)
                    {
                        try
                        {
                            m_Connections.Remove(connection);
                        }
                        catch
                        {
                        }
                        m_Server.TJx6oJuBLO(this, connection);
                    }
                }
                // At most one client is accepted per pass; a failure while accepting or in the
                // server's notification is ignored.
                if (m_Listener.Pending())
                {
                    try
                    {
                        global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection accepted = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection(m_Listener.AcceptTcpClient());
                        m_Connections.Add(accepted);
                        m_Server.cFJ6jqViIT(this, accepted);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // A single try surrounds the whole enumeration, so an exception from one
                    // connection ends the loop for this pass and the connections after it wait
                    // until the next pass.
                    using (global::System.Collections.Generic.List<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection>.Enumerator enumerator = m_Connections.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection current = enumerator.Current;
                            // A connection found dead is only marked here; it still goes through
                            // ProcessIncoming below in this pass and is removed at the start of
                            // the next.
                            if (!IsConnected(current.GetTcpClient().Client))
                            {
                                m_LostConnections.Add(current);
                            }
                            current.ProcessIncoming(new global::System.Action<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>(OnMessage));
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Passes each message to the server's rpb6DGwneW on the Run thread, while the
            /// delivering connection's lock is held.
            /// </summary>
            public void OnMessage(global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message message)
            {
                m_Server.rpb6DGwneW(message);
            }
        }

        /// <summary>
        /// Wraps one TcpClient. Incoming bytes go through its own FrameParser, each completed frame
        /// is queued as a Message, and ProcessIncoming drains that queue to a callback. Send writes
        /// framed data back.
        /// </summary>
        internal class Connection
        {
            /// <summary>
            /// Largest number of bytes read from the socket in one Receive.
            /// </summary>
            private const int BufferSize = 1024;
            /// <summary>
            /// Filled by OnFrameReceived while ProcessIncoming feeds the parser, and emptied before
            /// ProcessIncoming returns, both under m_SyncRoot.
            /// </summary>
            private readonly global::System.Collections.Generic.Queue<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> m_Messages;
            /// <summary>
            /// Unique per instance, taken from Guid.NewGuid in the constructor; as a public field
            /// it can be overwritten.
            /// </summary>
            public global::System.Guid Id;
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.FrameParser m_Parser;
            private global::System.Net.Sockets.TcpClient m_Client;
            private object m_SyncRoot;

            public Connection(global::System.Net.Sockets.TcpClient client)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_Messages = new global::System.Collections.Generic.Queue<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>();
                Id = global::System.Guid.NewGuid();
                m_SyncRoot = new object();
                m_Client = client;
                m_Parser = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.FrameParser(new global::System.Action<byte[]>(OnFrameReceived));
            }

            /// <summary>
            /// Reads all currently available bytes, at most 1024 per Receive, and feeds each chunk
            /// to the parser. Then it hands every queued Message to callback in arrival order.
            /// Holding m_SyncRoot for both steps keeps two callers from interleaving reads on the
            /// same socket or splitting the queue. For example, 2500 available bytes are read as
            /// 1024, 1024 and 452.
            /// </summary>
            public void ProcessIncoming(global::System.Action<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> callback)
            {
                if (m_Client == null)
                {
                    return;
                }
                object obj = m_SyncRoot;
                lock (obj)
                {
                    // Available can grow while reading, so the loop continues until the socket is
                    // drained or disconnects; a failing Receive is ignored and the condition is
                    // tested again.
                    while (m_Client.Available > 0 && m_Client.Connected)
                    {
                        try
                        {
                            int size = global::System.Math.Min(m_Client.Available, BufferSize);
                            byte[] buffer = new byte[size];
                            m_Client.Client.Receive(buffer, 0, size, global::System.Net.Sockets.SocketFlags.None);
                            m_Parser.Append(buffer, 0L, (long) buffer.Length);
                        }
                        catch
                        {
                        }
                    }
                    while (m_Messages.Count > 0)
                    {
                        global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message message = m_Messages.Dequeue();
                        // With a null callback the queued messages are still dequeued, and so are
                        // discarded.
                        if (callback != null)
                        {
                            callback(message);
                        }
                    }
                }
            }

            /// <summary>
            /// Closes the socket and drops unprocessed messages, ignoring errors.
            /// </summary>
            public void Close()
            {
                try
                {
                    m_Client.Close();
                    m_Messages.Clear();
                }
                catch
                {
                }
            }

            [global::System.Runtime.CompilerServices.SpecialName]
            public bool GetConnected()
            {
                try
                {
                    return m_Client.Connected;
                }
                catch
                {
                }
                return false;
            }

            [global::System.Runtime.CompilerServices.SpecialName]
            public global::System.Net.Sockets.TcpClient GetTcpClient()
            {
                return m_Client;
            }

            /// <summary>
            /// Writes the payload and then the 8-byte delimiter as two writes on the stream. The
            /// payload must not contain the delimiter sequence, or the receiving FrameParser will
            /// split it into two frames. Errors are not caught.
            /// </summary>
            public void Send(byte[] data)
            {
                m_Client.GetStream().Write(data, 0, data.Length);
                m_Client.GetStream().Write(global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.FrameParser.Delimiter, 0, global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.FrameParser.Delimiter.Length);
            }

            /// <summary>
            /// Called synchronously by the parser during Append inside ProcessIncoming, so it runs
            /// while m_SyncRoot is held.
            /// </summary>
            public void OnFrameReceived(byte[] data)
            {
                m_Messages.Enqueue(new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message(data, this));
            }
        }

        /// <summary>
        /// Splits a byte stream into frames, each ending at the 8-byte Delimiter, and passes each
        /// frame without the delimiter to the callback. Bytes of an unfinished frame stay in
        /// m_Pending across calls. m_MatchCount keeps how many delimiter bytes have matched so far,
        /// so a delimiter split between two reads is still found.
        /// </summary>
        internal class FrameParser
        {
            /// <summary>
            /// Set once by the static constructor; its 8 bytes end every frame that Send writes and
            /// that Parse looks for.
            /// </summary>
            internal static byte[] Delimiter;
            /// <summary>
            /// Whole chunks received since the last complete frame, in arrival order.
            /// </summary>
            private global::System.Collections.Generic.List<byte[]> m_Pending;
            /// <summary>
            /// Delimiter bytes matched so far; it stays between 0 and 7 across calls, and reaching
            /// 8 completes a frame.
            /// </summary>
            private int m_MatchCount;
            private global::System.Action<byte[]> m_FrameCallback;

            public FrameParser(global::System.Action<byte[]> frameCallback)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_Pending = new global::System.Collections.Generic.List<byte[]>();
                m_FrameCallback = frameCallback;
            }

            /// <summary>
            /// Locks on m_Pending so concurrent appends to the same parser are applied one at a
            /// time; the recursion inside Parse happens within that single lock.
            /// </summary>
            public void Append(byte[] data, long offset, long count)
            {
                object obj = m_Pending;
                lock (obj)
                {
                    Parse(data, offset, count);
                }
            }

            /// <summary>
            /// Scans count bytes from offset, advancing the delimiter match byte by byte. On a
            /// mismatch the match restarts at 1 if the byte equals the first delimiter byte, else
            /// at 0. When all 8 match, the frame is emitted and the remaining bytes are parsed by a
            /// recursive call, so one chunk can yield several frames. If no delimiter completes,
            /// the whole range is copied into m_Pending.
            /// </summary>
            private void Parse(byte[] data, long offset, long count)
            {
                // A delimiter ending exactly at the last byte makes the no-pending branch below
                // recurse with count 0, which returns here without adding an empty chunk to
                // m_Pending.
                if (count == 0L)
                {
                    return;
                }
                for (long index = 0L; index < count; index++)
                {
                    if (data[offset + index] == Delimiter[m_MatchCount])
                    {
                        m_MatchCount++;
                    }
                    else
                    {
                        m_MatchCount = data[offset + index] == Delimiter[0] ? 1 : 0;
                    }
                    if (m_MatchCount == 8)
                    {
                        m_MatchCount = 0;
                        int length = 0;
                        // With nothing pending the whole delimiter lies in this chunk, so the
                        // frame is the index - 7 bytes before it. For example, 5 payload bytes
                        // followed by the delimiter in a 13-byte chunk complete the match at index
                        // 12. That gives a frame of 12 - 7 = 5 bytes and a recursive call on the 0
                        // bytes left.
                        if (m_Pending.Count == 0)
                        {
                            byte[] frame = new byte[index - 7L];
                            global::System.Array.Copy(data, offset, frame, 0L, index - 7L);
                            OnFrame(frame);
                            Parse(data, offset + index + 1L, count - (index + 1L));
                            return;
                        }
                        // Otherwise the frame starts in earlier chunks. The pending lengths are
                        // summed, and the payload length is that sum plus index + 1 bytes of this
                        // chunk, minus the 8 delimiter bytes, which may themselves straddle the
                        // chunk boundary.
                        for (int j = 0; j < m_Pending.Count; j++)
                        {
                            length += m_Pending[j].Length;
                        }
                        // For example, 5 pending bytes and a 12-byte chunk whose delimiter ends at
                        // index 9 give a total of 17, a payload of 5 + 10 - 8 = 7 bytes, and 12 -
                        // 10 = 2 bytes left to parse.
                        int total = length + (int) count;
                        length += (int) index + 1;
                        length -= 8;
                        // The pending chunks and the whole current chunk are joined. The payload
                        // is copied from the front, and the unparsed tail from the back, since the
                        // tail is exactly the last count - (index + 1) bytes.
                        byte[] buffer = new byte[total];
                        int position = 0;
                        for (int k = 0; k < m_Pending.Count; k++)
                        {
                            global::System.Array.Copy(m_Pending[k], 0, buffer, position, m_Pending[k].Length);
                            position += m_Pending[k].Length;
                        }
                        global::System.Array.Copy(data, offset, buffer, (long) position, (long) (int) count);
                        // Pending is cleared before the tail is parsed, so the recursive call
                        // starts a new frame.
                        m_Pending.Clear();
                        byte[] joined = new byte[length];
                        global::System.Array.Copy(buffer, 0, joined, 0, length);
                        OnFrame(joined);
                        byte[] rest = new byte[count - (index + 1L)];
                        if (rest.Length != 0)
                        {
                            global::System.Array.Copy(buffer, buffer.Length - rest.Length, rest, 0, rest.Length);
                            Parse(rest, 0L, (long) rest.Length);
                        }
                        return;
                    }
                }
                // No delimiter completed in this range. The bytes are copied into their own array
                // and added to m_Pending, to be joined with later chunks once the delimiter
                // completes. A partial delimiter match at the end carries over in m_MatchCount.
                byte[] chunk = new byte[(int) count];
                global::System.Array.Copy(data, (int) offset, chunk, 0, (int) count);
                m_Pending.Add(chunk);
            }

            /// <summary>
            /// Passes the frame on only when a callback was supplied; otherwise the frame is
            /// dropped.
            /// </summary>
            private void OnFrame(byte[] frame)
            {
                if (m_FrameCallback != null)
                {
                    m_FrameCallback(frame);
                }
            }

            /// <summary>
            /// Discards any partial frame and partial delimiter match, so the next Append starts a
            /// new frame.
            /// </summary>
            public void Reset()
            {
                m_Pending.Clear();
                m_MatchCount = 0;
            }

            /// <summary>
            /// Runs before the first FrameParser is created or Delimiter is read, so Parse always
            /// finds the delimiter set.
            /// </summary>
            static FrameParser()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                Delimiter = new byte[] { 45, 147, 109, 127, 210, 102, 82, 241 };
            }
        }

        internal partial class CPCVKuLIWMlFMnTl8G : global::System.IDisposable
        {
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message m_LastMessage;
            private global::System.Threading.Thread m_ReceiveThread;
            private global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection m_Connection;
            private bool m_Disposed;
            /// <summary>
            /// Backing delegate for MessageReceived, changed through the compare-and-swap accessors
            /// below.
            /// </summary>
            private global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> m_MessageReceived;
            private bool m_StopRequested;
            private int m_Interval;
            private bool m_WaitingForReply;
            /// <summary>
            /// Sets m_Interval to 10; no connection exists until Connect is called.
            /// </summary>
            public CPCVKuLIWMlFMnTl8G()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                SetInterval(10);
            }
            /// <summary>
            /// Uses the same compare-and-swap add and remove loop as the wrapper's event, applied
            /// to m_MessageReceived.
            /// </summary>
            public event global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> MessageReceived
            {
                add
                {
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> previous;
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> current = this.m_MessageReceived;
                    do
                    {
                        previous = current;
                        global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> combined = (global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>) global::System.Delegate.Combine(previous, value);
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.m_MessageReceived, combined, previous);
                    }
                    while ((object) current != (object) previous);
                }
                remove
                {
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> previous;
                    global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> current = this.m_MessageReceived;
                    do
                    {
                        previous = current;
                        global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message> reduced = (global::System.EventHandler<global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Message>) global::System.Delegate.Remove(previous, value);
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.m_MessageReceived, reduced, previous);
                    }
                    while ((object) current != (object) previous);
                }
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal bool GetStopRequested()
            {
                return m_StopRequested;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal void SetStopRequested(bool value)
            {
                m_StopRequested = value;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal int GetInterval()
            {
                return m_Interval;
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal void SetInterval(int value)
            {
                m_Interval = value;
            }
            /// <summary>
            /// Opens a TcpClient to host and port, wraps it in a Connection, calls QOw64MSAhx and
            /// returns this instance, so the call can be chained as VXJPxnbQTwyk7ykB8o.Connect
            /// does. A null or empty host throws ArgumentNullException before any socket is made.
            /// Errors from TcpClient.Connect propagate to the caller, and m_Connection is set only
            /// after the connect succeeds.
            /// </summary>
            public global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G Connect(string host, int port)
            {
                if (string.IsNullOrEmpty(host))
                {
                    throw new global::System.ArgumentNullException(global::VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3774));
                }
                global::System.Net.Sockets.TcpClient tcpClient = new global::System.Net.Sockets.TcpClient();
                tcpClient.Connect(host, port);
                m_Connection = new global::wJB9PfBiQuymWOYqIs.OWBMaGXV5tOSrhYBYN.Connection(tcpClient);
                QOw64MSAhx();
                return this;
            }
        }
    }
}
