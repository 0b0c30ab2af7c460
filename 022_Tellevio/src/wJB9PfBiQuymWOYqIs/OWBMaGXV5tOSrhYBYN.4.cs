using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace wJB9PfBiQuymWOYqIs {
    partial class OWBMaGXV5tOSrhYBYN 
        : LicenseProvider {
        internal partial class fgLUy01NmaTeUUS3oB
            {
            /// <summary>
            /// TCP Server
            /// </summary>
            /// <param name="owner">Owner</param>
            /// <param name="ipAddress">IP address</param>
            /// <param name="port">Port number</param>
            internal fgLUy01NmaTeUUS3oB(BMi6FV47gJ0X8Ixdpi owner, IPAddress ipAddress, int port) 
                    {
                m_RuleComposer = new List<OWBMaGXV5tOSrhYBYN.TcpConnection>();
                mapComposer = new List<OWBMaGXV5tOSrhYBYN.TcpConnection>();

                SetStopRequested(false);
                m_ModelComposer = owner;
                SetIpAddress(ipAddress);
                SetPort(port);
                SetInterval(10);

                this.m_WriterComposer = new PiNlgZljfE4yEOrFJq(ipAddress, port);
                this.m_WriterComposer.Start();

                ThreadPool.QueueUserWorkItem(new WaitCallback(WorkerLoop));
                }

            /// <summary>
            /// Start worker thread
            /// </summary>
            void StartWorkerThread() 
                    {

                if (_DispatcherComposer != null) {
                    // runs already
                    return;
                    }
                this._DispatcherComposer = new Thread(new ParameterizedThreadStart(WorkerLoop));
                this._DispatcherComposer.IsBackground = true;
                this._DispatcherComposer.Start();
                }

            internal bool GetStopRequested() 
                    {
                return _PrototypeComposer;
                }

            internal void SetStopRequested(bool stopRequested) 
                    {
                _PrototypeComposer = stopRequested;
                }

            internal IPAddress GetIpAddress() 
                    {
                return m_UtilsComposer;
                }

            void SetIpAddress(IPAddress ipAddress) 
                    {
                m_UtilsComposer = ipAddress;
                }

            internal int GetPort() 
                    {
                return m_StatusComposer;
                }

            void SetPort(int port) 
                    {
                m_StatusComposer = port;
                }

            internal int GetInterval() 
                    {
                return _InfoComposer;
                }

            internal void SetInterval(int interval) 
                    {
                _InfoComposer = interval;
                }

            internal PiNlgZljfE4yEOrFJq GetListener() 
                    {
                return m_WriterComposer;
                }

            /// <summary>
            /// Worker starts 
            /// </summary>
            void WorkerLoop(object state) 
                    {
                while (!GetStopRequested()) {
                    try {
                        ProcessConnections();
                        }
                    catch {
                        }
                    Thread.Sleep(GetInterval());
                    }

                try {
                    m_WriterComposer.Stop();
                    }
                catch {
                    }
                }

            bool IsSocketConnected(Socket socket) 
                    {
                try {
                    bool readable = socket.Poll(1000, SelectMode.SelectRead);
                    bool noData = (socket.Available == 0);
                    if ((readable && noData) || !socket.Connected) {
                        // connection has gone
                        return false;
                        }
                    return true;
                    }
                catch {
                    }
                return false;
                }

            /// <summary>
            /// Worker proc
            /// </summary>
            void ProcessConnections()
                    {
                if (mapComposer.Count > 0) {
                    OWBMaGXV5tOSrhYBYN.TcpConnection[] lostConnections = mapComposer.ToArray();
                    mapComposer.Clear();
                    foreach (OWBMaGXV5tOSrhYBYN.TcpConnection lostConnection in lostConnections) {
                        try {
                            m_RuleComposer.Remove(lostConnection);
                            }
                        catch {
                            }

                        m_ModelComposer.TJx6oJuBLO(this, lostConnection);
                        }
                    }

                if (this.m_WriterComposer.Pending()) {
                    try {
                        OWBMaGXV5tOSrhYBYN.TcpConnection newConnection = new OWBMaGXV5tOSrhYBYN.TcpConnection(this.m_WriterComposer.AcceptTcpClient());
                        m_RuleComposer.Add(newConnection);

                        m_ModelComposer.cFJ6jqViIT(this, newConnection);
                        }
                    catch {
                        }
                    }

                try {
                    foreach (OWBMaGXV5tOSrhYBYN.TcpConnection connection in m_RuleComposer) {
                        if (!IsSocketConnected(connection.GetClient().Client)) {
                            mapComposer.Add(connection);
                            }

                        connection.ReceiveMessages(new Action<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE>(OnMessageReceived));
                        }
                    }
                catch {
                    }
                }

            public void OnMessageReceived(OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE message) 
                    {
                m_ModelComposer.rpb6DGwneW(message);
                }
            }
        internal class TcpConnection
            {
            const int m_AnnotationComposer = 1024;
            readonly Queue<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE> m_ConfigComposer;
            public Guid _StrategyComposer;
            OWBMaGXV5tOSrhYBYN.MessageTokenizer m_GlobalComposer;
            TcpClient _AdapterComposer;
            object m_TaskComposer;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="tcp">TCP client connection</param>
            public TcpConnection(TcpClient tcp)
                    {
                m_ConfigComposer = new Queue<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE>();
                _StrategyComposer = Guid.NewGuid();
                m_TaskComposer = new object();
                _AdapterComposer = tcp;
                m_GlobalComposer = new OWBMaGXV5tOSrhYBYN.MessageTokenizer(new Action<byte[]>(OnTokenReceived));
                return;
                }

            /// <summary>
            /// Receive pending data and pass complete messages to the handler
            /// </summary>
            /// <param name="handler">Handler</param>
            public void ReceiveMessages(Action<UGGj9TyLMy5iCwZGiE> handler)
                {
                if (_AdapterComposer == null) {
                    return;
                }
                lock (m_TaskComposer) {
                    while ((_AdapterComposer.Available > 0) && _AdapterComposer.Connected) {
                        try {
                            int count;
                            byte[] buffer;

                            // get message
                            count = Math.Min(_AdapterComposer.Available, m_AnnotationComposer);
                            buffer = new byte[count];
                            _AdapterComposer.Client.Receive(buffer, 0, count, SocketFlags.None);
                            m_GlobalComposer.Process(buffer, 0L, buffer.Length);
                            }
                        catch { }
                    }

                    if (m_ConfigComposer.Count > 0) {
                        do {
                            UGGj9TyLMy5iCwZGiE message = m_ConfigComposer.Dequeue();
                            if (handler != null)
                                handler(message);
                        } while (m_ConfigComposer.Count > 0);
                    }
                }
                return;
                }

            /// <summary>
            /// Terminate connection
            /// </summary>
            public void Close() 
                    {
                try {
                    _AdapterComposer.Close();
                    m_ConfigComposer.Clear();
                    }
                catch {
                    }
                }

            public bool IsConnected()
                {
                try {
                    return _AdapterComposer.Connected;
                } catch {
                    return false;
                }
                }

            public TcpClient GetClient() 
                    {
                return _AdapterComposer;
                }

            public void Send(byte[] data) 
                    {
                _AdapterComposer.GetStream().Write(data, 0, data.Length);
                _AdapterComposer.GetStream().Write(OWBMaGXV5tOSrhYBYN.MessageTokenizer._MappingComposer, 0, OWBMaGXV5tOSrhYBYN.MessageTokenizer._MappingComposer.Length);
                }

            public void OnTokenReceived(byte[] data) 
                    {
                m_ConfigComposer.Enqueue(new OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE(data, this));
                }
            }
        internal class MessageTokenizer
            {
            internal static byte[] _MappingComposer;
            List<byte[]> _TokenizerComposer;
            int schemaComposer;
            Action<byte[]> _IssuerComposer;

            /// <summary>
            /// TCP message tokenizer
            /// </summary>
            /// <param name="tokenArrived">Delegate method which invokes if 1 message received</param>
            public MessageTokenizer(Action<byte[]> tokenArrived)
                {
                _TokenizerComposer = new List<byte[]>();
                _IssuerComposer = tokenArrived;
                return;
                }

            /// <summary>
            /// Process incoming TCP stream
            /// </summary>
            /// <param name="buffer">Buffer</param>
            /// <param name="offset">Offset</param>
            /// <param name="size">Size</param>
            public void Process(byte[] buffer, long offset, long size) 
                    {
                lock (_TokenizerComposer) {
                    RunProcess(buffer, offset, size);
                    }
                }

            /// <summary>
            /// Run process
            /// </summary>
            /// <param name="buffer">Buffer</param>
            /// <param name="offset">Offset</param>
            /// <param name="size">Size</param>
            void RunProcess(byte[] buffer, long offset, long size) 
                    {
                if (size == 0L) {
                    return;
                    }

                int length;
                for (long index = 0L;index<size;index++) {
                    if (buffer[offset+index] == _MappingComposer[schemaComposer]) {
                        schemaComposer = schemaComposer+1;
                        }
                    else {
                        schemaComposer = (buffer[offset+index] == _MappingComposer[0]) ? 1 : 0;
                        }

                    if (schemaComposer == 8) {
                        schemaComposer = 0;
                        length = 0;
                        if (_TokenizerComposer.Count == 0) {
                            byte[] token = new byte[index-7L];
                            Array.Copy(buffer, offset, token, 0L, index-7L);
                            RaiseTokenArrived(token);
                            RunProcess(buffer, offset+index+1L, size-(index+1L));
                            return;
                            }
                        else {
                            for (int i = 0; i < _TokenizerComposer.Count; i++) {
                                length = length + _TokenizerComposer[i].Length;
                                }
                            int total = length + (int)size;
                            
                            length = length + ((int)index+1);
                            length = length - 8;

                            byte[] combined = new byte[total];
                            int position = 0;
                            for (int j = 0; j < _TokenizerComposer.Count; j++) {
                                Array.Copy(_TokenizerComposer[j], 0, combined, position, _TokenizerComposer[j].Length);
                                position = position + _TokenizerComposer[j].Length;
                                }

                            Array.Copy(buffer, offset, combined, position, (int)size);
                            _TokenizerComposer.Clear();


                            byte[] message = new byte[length];
                            Array.Copy(combined, 0, message, 0, length);
                            RaiseTokenArrived(message);

                            byte[] rest = new byte[size-(index+1L)];
                            if (rest.Length != 0) {
                                Array.Copy(combined, combined.Length-rest.Length, rest, 0, rest.Length);
                                RunProcess(rest, 0L, (long)rest.Length);
                                }

                            return;
                            }
                        }
                    } 

                byte[] chunk = new byte[(int)size];
                Array.Copy(buffer, (int)offset, chunk, 0, (int)size);
                _TokenizerComposer.Add(chunk);
                return;
                }

            void RaiseTokenArrived(byte[] token) 
                    {
                if (_IssuerComposer != null) {
                    _IssuerComposer(token);
                    }
                }
              
            /// <summary>
            /// Clear buffer
            /// </summary>
            public void Clear()
                {
                _TokenizerComposer.Clear();
                schemaComposer = 0;
                }

            static MessageTokenizer() {
                _MappingComposer = new byte[]{45, 147, 109, 127, 210, 102, 82, 241};
                }
            }
        internal class TcpChatClient
                 : IDisposable {
            OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE _ExpressionComposer;
            Thread m_TagComposer;
            OWBMaGXV5tOSrhYBYN.TcpConnection _AuthenticationComposer;
            bool _ResolverComposer;
            bool m_ProccesorComposer;
            int productComposer;
            bool _ClientComposer;

            public TcpChatClient()
                {
                SetInterval(10);
                return;
                }

            public event EventHandler<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE> MessageReceived;

            internal bool GetStopRequested()
                    {
                return m_ProccesorComposer;
                }
            internal void SetStopRequested(bool stopRequested)
                    {
                m_ProccesorComposer = stopRequested;
                }
            internal int GetInterval()
                    {
                return productComposer;
                }
            internal void SetInterval(int interval)
                    {
                productComposer = interval;
                }

            public OWBMaGXV5tOSrhYBYN.TcpChatClient Connect(string remoteHost, int port) {
                if (string.IsNullOrEmpty(remoteHost)) {
                    throw new ArgumentNullException(remoteHost);
                    }

                TcpClient client = new TcpClient();
                client.Connect(remoteHost, port);
                this._AuthenticationComposer = new OWBMaGXV5tOSrhYBYN.TcpConnection(client);
                this.StartWorkerThread();
                return this;
                }

            void StartWorkerThread()
                    {
                if (this.m_TagComposer != null) {
                    // runs already
                    return;
                    }
                this.m_TagComposer = new Thread(new ParameterizedThreadStart(WorkerLoop));
                this.m_TagComposer.IsBackground = true;
                this.m_TagComposer.Start();
                }

            public OWBMaGXV5tOSrhYBYN.TcpChatClient Disconnect() {
                if (_AuthenticationComposer == null) {
                    return this;
                    }

                try {
                    this._AuthenticationComposer.Close();
                    } 
                catch { }

                this._AuthenticationComposer = null;
                return this;
                }

            public OWBMaGXV5tOSrhYBYN.TcpConnection GetConnection()
                {
                return _AuthenticationComposer;
                }

            /// <summary>
            /// Worker starts 
            /// </summary>
            void WorkerLoop(object state) 
                    {
                while (!GetStopRequested()) {
                    try {
                        ReceiveMessages();
                        }
                    catch {
                        }
                    Thread.Sleep(GetInterval());
                    }

                this.m_TagComposer = null;
                }

            void ReceiveMessages()
                    {
                if (_AuthenticationComposer == null) {
                    return;
                    }
                if (!_AuthenticationComposer.IsConnected()) {
                    return;
                    }
                _AuthenticationComposer.ReceiveMessages(new Action<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE>(OnMessageReceived));
                }

            public void OnMessageReceived(OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE message) 
                    {
                if (this._ResolverComposer) {
                    this._ResolverComposer = false;
                    this._ExpressionComposer = message;
                    return;
                    }

                if (MessageReceived != null) {
                    this.MessageReceived(this, message);
                    }
                }

            public OWBMaGXV5tOSrhYBYN.TcpConnection GetCurrentConnection()
                {
                return _AuthenticationComposer;
                }

            public OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE WaitForReply(int timeoutSeconds) 
                    {
                Stopwatch watch = new Stopwatch();
                watch.Start();
                _ExpressionComposer = null;
                _ResolverComposer = true;
                while((_ExpressionComposer == null) && (watch.Elapsed.TotalSeconds < timeoutSeconds)) {
                    Thread.Sleep(10);
                    }
                return _ExpressionComposer;
                }
            public OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE SendAndWaitForReply(byte[] data, int timeoutSeconds)
                {
                this._ExpressionComposer = null;
                this._ResolverComposer = true;
                Send(data);
                Stopwatch watch = new Stopwatch();
                watch.Start();

                while ((_ExpressionComposer == null) && (watch.Elapsed.TotalSeconds<timeoutSeconds)) {
                    System.Threading.Thread.Sleep(10);
                    }

                return this._ExpressionComposer;
                }

            public void Send(byte[] data)
                {
                this._AuthenticationComposer.Send(data);
                }

            /// <summary>
            /// Disposable
            /// </summary>
            protected virtual void Dispose(bool disposing)
                {
                try {
                    if (!this._ClientComposer) {
                        SetStopRequested(true);
                        if (this._AuthenticationComposer != null) {
                            try {
                                this._AuthenticationComposer.Close();
                                }
                            catch {
                                }
                            this._AuthenticationComposer = null;
                            }
                        this._ClientComposer = true;
                        }
                    }
                catch {
                    }
                }
            public void Dispose()
                {
                Dispose(true);
                }
            }
        internal partial class BMi6FV47gJ0X8Ixdpi {
            public string m_RoleComposer;
            List<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB> templateComposer;

            public BMi6FV47gJ0X8Ixdpi()
                {
                this.m_RoleComposer = string.Empty;
                this.templateComposer = new List<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB>();
                return;
                }
            public event EventHandler<OWBMaGXV5tOSrhYBYN.TcpConnection> ClientConnected;
            public event EventHandler<OWBMaGXV5tOSrhYBYN.TcpConnection> ClientDisconnected;
            public event EventHandler<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE> MessageReceived;

            int GetAddressPriority(IPAddress address) 
                    {
                int priority = 1000;

                // Rule out link-local, tunnel interface, loopback, etc. if there
                // are other options.  (APIPA is 169.254.0.0/16 per RFC3330 - very Microsoft)
                if (IPAddress.IsLoopback(address)) {
                    priority = 300;
                    }
                else if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                    priority = priority + 100;
                    if (address.GetAddressBytes().Take(2).SequenceEqual(new byte[] { 169, 254 })) {
                        priority = 0;
                        }
                    }
                if (priority > 500) {
                    var properties = (from networkInterface in OWBMaGXV5tOSrhYBYN.BMi6FV47gJ0X8Ixdpi.GetActiveNetworkInterfaces() let ipProperties = networkInterface.GetIPProperties() where ipProperties.GatewayAddresses.Any() select ipProperties).FirstOrDefault();
                    if (properties != null) {
                        if (properties.UnicastAddresses.Any(unicast => Equals(unicast.Address, address))) {
                            priority = priority + 1000;
                            }
                        }
                    }

                return priority;
                }

            static IEnumerable<NetworkInterface> GetActiveNetworkInterfaces() 
                    {
                try {
                    return NetworkInterface.GetAllNetworkInterfaces().Where(networkInterface => networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback && networkInterface.OperationalStatus == OperationalStatus.Up);
                    }
                catch (NetworkInformationException) {
                    return Enumerable.Empty<NetworkInterface>();
                    }
                }
            }
        }
    }
