using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Numerics;
using System.Security.Cryptography;
using IntelliLock.Licensing;

namespace Licensing
{
    /// <summary>
    /// Pieces of the licensing runtime that its other files call and that no copy holds.
    /// </summary>
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        internal static bool isChecking;

        internal static bool isInitialized;

        private static bool exitHandlerRegistered;

        /// <summary>
        /// A machine code that the client application hands in; when set, it replaces the
        /// machine's own token in server requests.
        /// </summary>
        internal static string clientMachineCode = "";

        /// <summary>
        /// Name of the usage records; a non-empty CustomKeyName replaces it.
        /// </summary>
        internal static string DefaultKeyName = typeof(ILLicenseModule).Assembly.GetName().Name;

        internal static string CustomKeyName = "";

        /// <summary>
        /// The runtime's one check. Without a switch it looks for the licence of the module (the
        /// context's saved key, then the licence files) and sets the status of the current licence;
        /// the switches select the other jobs: checkFile loads the licence at licensePath or in
        /// licenseBytes, createRequest makes the deactivation code of a loaded licence,
        /// verifyRequest takes a reactivation key, verifySignature and readSignedData check and
        /// read signed data. checkOnly only tests the licence and changes no state. A licence
        /// counts only when its signature verifies against the runtime's key.
        /// </summary>
        internal System.ComponentModel.License ValidateLicense(LicenseContext context, Type type, object instance, bool allowExceptions, bool checkFile, bool createRequest, bool verifyRequest, string requestKey, string licensePath, byte[] licenseBytes, bool checkOnly, bool verifySignature, bool readSignedData)
        {
            LicenseSettings settings = proccesorBroadcaster ??= new LicenseSettings();
            if (verifySignature || readSignedData)
            {
                byte[] signedData = DataSignHelper.DecryptData(licenseBytes);
                if (!LicenseSettings.TryLoadLicense(signedData))
                {
                    return null;
                }
                if (readSignedData)
                {
                    int offset = 0;
                    ReadKeyPart(ref offset, signedData);
                    DataSignHelper._GlobalConfig = signedData[offset..];
                }
                return new PendingLicense(this, "");
            }

            string keyName = string.IsNullOrEmpty(CustomKeyName) ? DefaultKeyName : CustomKeyName;
            BuildLicenseKey(keyName, out string licenseKey);
            BuildSecureLicenseKey(keyName, out string secureLicenseKey);
            UsageState state = null;
            if (!checkOnly)
            {
                ReadUsageState(ref state, null, licenseKey, secureLicenseKey);
                ReadTypeUsageState(ref state, type, null);
                ReadAlternateUsageState(ref state, null, licenseKey, secureLicenseKey);
            }
            state ??= new UsageState();

            if (createRequest)
            {
                // Only a licence that is in use can be given back.
                if (EvaluationMonitor.ChangeBroadcaster().Status != LicenseStatus.Licensed || state.Deactivated)
                {
                    return null;
                }
                state.Deactivated = true;
                SaveUsageState(ref state, type, licenseKey);
                SaveUsageState(ref state, type, secureLicenseKey);
                License_DeActivator.reponseConfig = EncryptToBase64(BuildHardwareId(true, true, true, true, true, true) + requestKey);
                return null;
            }
            if (verifyRequest)
            {
                byte[] key;
                try
                {
                    key = DataSignHelper.DecryptData(Convert.FromBase64String(requestKey));
                }
                catch
                {
                    return null;
                }
                if (!state.Deactivated || !LicenseSettings.TryLoadLicense(key))
                {
                    return null;
                }
                state.Deactivated = false;
                SaveUsageState(ref state, type, licenseKey);
                SaveUsageState(ref state, type, secureLicenseKey);
                return new PendingLicense(this, "");
            }

            if (!checkOnly)
            {
                EvaluationMonitor.m_ParameterConfig = true;
            }
            // The default check takes the licence in use (the one loaded last) before it searches.
            byte[] data = checkFile ? (licensePath.Length > 0 ? TryReadLicenseFile(licensePath) : licenseBytes) : _DescriptorBroadcaster.Length > 0 ? _DescriptorBroadcaster : FindLicense(context);
            LicenseStatus status = LicenseStatus.LicenseFileNotFound;
            if (data != null && data.Length > 0)
            {
                status = LicenseStatus.InvalidSignature;
                if (LicenseSettings.TryLoadLicense(DataSignHelper.DecryptData(data)))
                {
                    bool cpuid = false, partition = false, bios = false, adapter = false, hdserial = false, driveserial = false;
                    status = !settings.HasHardwareLock || CheckHardwareId(0, settings, ref cpuid, ref partition, ref bios, ref adapter, ref hdserial, ref driveserial)
                        ? LicenseStatus.Licensed : LicenseStatus.HardwareNotMatched;
                }
            }
            if (checkOnly)
            {
                return status == LicenseStatus.Licensed ? new PendingLicense(this, "") { m_ObjectWorker = settings } : null;
            }

            if (checkFile)
            {
                _DescriptorBroadcaster = data ?? new byte[0];
            }
            if (status == LicenseStatus.Licensed && state.Deactivated)
            {
                status = LicenseStatus.Deactivated;
            }
            if (status == LicenseStatus.Licensed)
            {
                _DescriptorBroadcaster = data;
                string sessionId;
                if (settings.ServerCheck && !TryValidateLicense(m_PolicyBroadcaster, m_PropertyBroadcaster, data, settings, settings, ref status, !settings.ShowInvalidMessage)
                    || settings.FloatingLicense && !TryActivateOnline(m_PolicyBroadcaster, m_PropertyBroadcaster, settings, settings, ref status, !settings.ShowInvalidMessage, true, out sessionId, null))
                {
                    _DescriptorBroadcaster = new byte[0];
                }
            }
            else if (status != LicenseStatus.Deactivated && settings.Evaluation)
            {
                status = LicenseStatus.EvaluationMode;
                StartEvaluationTimers(settings, state, type, licenseKey, secureLicenseKey);
            }

            IntelliLock.Licensing.License license = EvaluationMonitor.ChangeBroadcaster();
            license.Location = data != null && data.Length > 0 ? LicenseLocation.HDD : LicenseLocation.Inbuilt;
            license.CompareContext(status);
            license.VisitContext(status);
            license.Evaluation = settings.Evaluation;
            license.HasExpirationDays = settings.HasExpirationDays;
            license.ExpirationDays = settings.ExpirationDays;
            license.ExpirationDaysUsed = state.m_TagPublisher;
            license.HasExpirationDate = settings.HasExpirationDate;
            license.ExpirationDate = settings.ExpirationDate;
            license.HasExecutions = settings.HasExecutions;
            license.Executions = settings.Executions;
            license.ExecutionsUsed = state.m_TestsPublisher;
            license.HasHardwareLock = settings.HasHardwareLock;
            license.HardwareID = settings.HardwareID;
            return new PendingLicense(this, "");
        }

        private static byte[] TryReadLicenseFile(string path)
        {
            try
            {
                return ReadFileBytes(path);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The licence saved in the context, else the licence file beside the module or in the
        /// temp folder, as StoreLicenseAsResource writes them (its Machines file holds the
        /// customer and a hash, no licence).
        /// </summary>
        private static byte[] FindLicense(LicenseContext context)
        {
            try
            {
                string saved = context?.GetSavedLicenseKey(typeof(ILLicenseModule), null);
                if (!string.IsNullOrEmpty(saved))
                {
                    return Convert.FromBase64String(saved);
                }
            }
            catch
            {
            }
            string name = ToHexHash(StringResources.StringTable.GetString(2128));
            foreach (string path in new[] { GetUserLicensePath(name), GetTempLicensePath(name) })
            {
                if (File.Exists(path))
                {
                    return TryReadLicenseFile(path);
                }
            }
            return null;
        }

        /// <summary>
        /// Starts the day, date and run checks of the evaluation that the settings ask for.
        /// </summary>
        private static void StartEvaluationTimers(LicenseSettings settings, UsageState state, Type type, string licenseKey, string secureLicenseKey)
        {
            UsageCounter counter = new UsageCounter();
            if (settings.HasExpirationDays && DayCountTimer.bridgeWorker == null)
            {
                DayCountTimer timer = DayCountTimer.bridgeWorker = new DayCountTimer(settings, state, type, null, null, licenseKey, secureLicenseKey) { testWorker = counter };
                counter.clientWorker++;
                timer.m_ResolverWorker = new Timer(timer.CheckElapsedDays, null, 0, 60000);
            }
            if (settings.HasExpirationDate && ExpiryMessageTimer.globalWorker == null)
            {
                ExpiryMessageTimer timer = ExpiryMessageTimer.globalWorker = new ExpiryMessageTimer(settings, state, type, null, null, licenseKey, secureLicenseKey) { m_InvocationWorker = counter };
                counter.clientWorker++;
                timer.m_ImporterWorker = new Timer(timer.CheckExpiry, null, 0, 60000);
            }
            if (settings.HasExecutions && RunCountTimer.candidateWorker == null)
            {
                RunCountTimer timer = RunCountTimer.candidateWorker = new RunCountTimer(settings, state, type, null, null, licenseKey, secureLicenseKey) { stubWorker = counter };
                counter.clientWorker++;
                timer._PredicateWorker = new Timer(timer.CheckRunCount, null, 0, Timeout.Infinite);
            }
        }

        private static void RunDeferredCheck(bool allowExceptions)
        {
            lock (m_EventBroadcaster)
            {
                new DesignLicenseProvider().ValidateLicense(null, typeof(DesignLicenseProvider), null, allowExceptions, false, false, false, "", "", null, false, false, false);
                EvaluationMonitor.CheckFinished();
            }
        }

        private static string GetClientMachineCode() => clientMachineCode;

        /// <summary>
        /// The machine's hardware ID over the selected parts.
        /// </summary>
        internal static string BuildHardwareId(bool cpuid, bool partition, bool bios, bool adapter, bool hdserial, bool driveserial)
        {
            return BuildPrimaryToken(bios, hdserial, cpuid, partition, adapter, driveserial, true);
        }

        /// <summary>
        /// Compares the hardware ID of the settings with this machine's, part by part; the parts
        /// stand in BuildPrimaryToken's order, which takes BuildHardwareId's adapter, bios,
        /// hdserial, cpuid, partition and driveserial. An ID that does not split into the six
        /// parts is compared whole.
        /// </summary>
        internal static bool CheckHardwareId(int index, LicenseSettings settings, ref bool cpuid, ref bool partition, ref bool bios, ref bool adapter, ref bool hdserial, ref bool driveserial)
        {
            string separator = StringResources.StringTable.KqT1ttjTA(1412);
            string machineId = BuildHardwareId(true, true, true, true, true, true);
            string[] mine = separator.Length > 0 ? machineId.Split(separator) : new[] { machineId };
            string[] theirs = separator.Length > 0 ? (settings.HardwareID ?? "").Split(separator) : new[] { settings.HardwareID ?? "" };
            bool[] matches = new bool[6];
            for (int i = 0; i < 6; i++)
            {
                matches[i] = mine.Length == 6 && theirs.Length == 6 ? mine[i] == theirs[i] : machineId == settings.HardwareID;
            }
            adapter = matches[0];
            bios = matches[1];
            hdserial = matches[2];
            cpuid = matches[3];
            partition = matches[4];
            driveserial = matches[5];
            return (!settings.contextAttr || cpuid) && (!settings.m_SetterPublisher || partition) && (!settings.m_ProcPublisher || bios)
                && (!settings._WorkerAttr || adapter) && (!settings._CollectionPublisher || hdserial) && (!settings.m_BroadcasterAttr || driveserial);
        }

        /// <summary>
        /// The options of a deactivation as a row of 0 and 1.
        /// </summary>
        internal static string BuildDeactivationOptions(bool product, bool serial, bool topComment, bool bottomComment, bool customData, bool sendAnonymousInformation)
        {
            return string.Concat(Array.ConvertAll(new[] { product, serial, topComment, bottomComment, customData, sendAnonymousInformation }, option => option ? "1" : "0"));
        }

        /// <summary>
        /// The hardware token on macOS, over the machine's serial number.
        /// </summary>
        private static string gpTQD1Jhmi(bool l, bool u, bool x, bool y, bool z, bool aa, bool ab)
        {
            byte[] bytes = StringResources.StringTable.xUvBH0yf5(Encoding.Unicode.GetBytes(MachineSerialReader.GetMachineSerial()));
            bool[] parts = { z, l, u, x, y, aa };
            string result = "";
            for (int i = 0; i < parts.Length; i++)
            {
                result += (i > 0 ? StringResources.StringTable.KqT1ttjTA(1412) : "") + (parts[i] ? bytes[2 * i].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + bytes[2 * i + 1].ToString(StringResources.StringTable.KqT1ttjTA(3408)) : "0000");
            }
            return result;
        }

        internal static void ShowMessage(string message)
        {
            MessageBox(IntPtr.Zero, message, "", 0x10);
        }

        /// <summary>
        /// One part of a key: an Int32 length and that many bytes.
        /// </summary>
        private static byte[] ReadKeyPart(ref int offset, byte[] data)
        {
            int length = BitConverter.ToInt32(data, offset);
            offset += 4;
            byte[] part = data[offset..(offset + length)];
            offset += length;
            return part;
        }

        /// <summary>
        /// The usage record of the evaluation: the days and runs used, the last time seen, the
        /// custom data and whether the licence was given back.
        /// </summary>
        internal class UsageState
        {
            internal string CustomData = "";

            internal DateTime interceptorPublisher = DateTime.Now;

            internal DateTime m_ProccesorPublisher = DateTime.Now;

            internal int m_TagPublisher;

            internal int m_TestsPublisher;

            internal bool Deactivated;

            internal string Serialize()
            {
                string text = string.Join("|", Convert.ToBase64String(Encoding.UTF8.GetBytes(CustomData)), interceptorPublisher.Ticks, m_ProccesorPublisher.Ticks, m_TagPublisher, m_TestsPublisher, Deactivated);
                return Convert.ToBase64String(DataSignHelper.EncryptData(Encoding.UTF8.GetBytes(text)));
            }

            internal static UsageState Parse(string stored)
            {
                try
                {
                    string[] parts = Encoding.UTF8.GetString(DataSignHelper.DecryptData(Convert.FromBase64String(stored))).Split('|');
                    return new UsageState
                    {
                        CustomData = Encoding.UTF8.GetString(Convert.FromBase64String(parts[0])),
                        interceptorPublisher = new DateTime(long.Parse(parts[1])),
                        m_ProccesorPublisher = new DateTime(long.Parse(parts[2])),
                        m_TagPublisher = int.Parse(parts[3]),
                        m_TestsPublisher = int.Parse(parts[4]),
                        Deactivated = bool.Parse(parts[5])
                    };
                }
                catch
                {
                    return null;
                }
            }
        }

        private static string UsageDirectory => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Keeps the newer of the given state and the one stored under the name.
        /// </summary>
        private static void ReadNewerUsageState(ref UsageState state, string directory, string store)
        {
            UsageState stored = UsageState.Parse(TryReadTextFromFile(directory, store));
            if (stored != null && (state == null || stored.m_ProccesorPublisher > state.m_ProccesorPublisher))
            {
                state = stored;
            }
        }

        internal static void ReadUsageState(ref UsageState state, string directory, string licenseKey, string secureLicenseKey)
        {
            ReadNewerUsageState(ref state, directory ?? UsageDirectory, licenseKey);
            ReadNewerUsageState(ref state, directory ?? UsageDirectory, secureLicenseKey);
        }

        internal static void ReadTypeUsageState(ref UsageState state, Type type, string directory)
        {
            ReadNewerUsageState(ref state, directory ?? UsageDirectory, ToHexHash(type.FullName));
        }

        internal static void ReadAlternateUsageState(ref UsageState state, string directory, string licenseKey, string secureLicenseKey)
        {
            ReadNewerUsageState(ref state, directory ?? Path.GetTempPath(), licenseKey);
            ReadNewerUsageState(ref state, directory ?? Path.GetTempPath(), secureLicenseKey);
        }

        internal static void SaveUsageState(ref UsageState state, Type type, string store)
        {
            TryWriteTextToFile(UsageDirectory, store, state.Serialize());
            TryWriteTextToFile(UsageDirectory, ToHexHash(type.FullName), state.Serialize());
        }

        /// <summary>
        /// What the runtime is told to do; the values are those of a runtime set up without
        /// options. The licence server is a setting that points at this machine.
        /// </summary>
        internal partial class LicenseSettings
        {
            internal static RsaKey _FilterAttr;

            internal bool ShowInvalidMessage;
            internal bool ShowBlockedMessage;
            internal bool CloseApplication;
            internal string InvalidLicenseMessage = "";
            internal string BlockedLicenseMessage = "";
            internal bool SendClientInfo;
            internal string ServerUrls = "http://127.0.0.1:9/";
            internal string ServerAddress = "net.tcp://127.0.0.1:9";

            internal bool Evaluation;
            internal bool HasExecutions;
            internal int Executions;
            internal bool HasExpirationDate;
            internal DateTime ExpirationDate = DateTime.Now;
            internal bool HasExpirationDays;
            internal int ExpirationDays;
            internal bool HasGlobalTime;
            internal int GlobalTime;
            internal bool HasInstances;
            internal int Instances;
            internal bool HasRuntime;
            internal int Runtime;
            internal SortedList LicenseInformation = new SortedList();
            internal bool ServerCheck;
            internal string LicenseServer = "";
            internal bool FloatingLicense;
            internal string SecondaryServer = "";
            internal string HardwareID = "";
            internal bool HasHardwareLock;
            internal bool Option1, Option2, Option3, Option4, Option5, Option6, Option7;
            internal int OptionValue;

            // The hardware parts that the lock compares, in the order of BuildHardwareId.
            internal bool contextAttr, m_SetterPublisher, m_ProcPublisher, _WorkerAttr, _CollectionPublisher, m_BroadcasterAttr;

            // The evaluation: tokenAttr asks for every started check to expire before acting,
            // publisherAttr reports the expiry as a blocked module, and the flags and texts are
            // the messages of the evaluation end, the date, the days and the runs.
            internal bool tokenAttr, publisherAttr, indexerAttr, m_InvocationAttr, importerAttr, itemAttr;
            internal string m_RoleAttr = "", taskAttr = "", resolverAttr = "", errorAttr = "";
        }

        /// <summary>
        /// Posts a request to a licence server over HTTP.
        /// </summary>
        internal class KeyVerifier
        {
            private readonly string url;

            public KeyVerifier(string url)
            {
                this.url = url;
            }

            public bool TryRequest(byte[] request, out byte[] response)
            {
                try
                {
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                    {
                        HttpResponseMessage message = client.PostAsync(url, new ByteArrayContent(request)).GetAwaiter().GetResult();
                        message.EnsureSuccessStatusCode();
                        response = message.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        return true;
                    }
                }
                catch
                {
                    response = new byte[0];
                    return false;
                }
            }

            public byte[] SendRequest(byte[] request)
            {
                TryRequest(request, out byte[] response);
                return response;
            }
        }

        /// <summary>
        /// The server session of a licence that the HTTP check validated; it polls like the
        /// floating licence's verifier.
        /// </summary>
        internal class ActiveLicenseSession : LicenseVerifier
        {
            internal static ActiveLicenseSession Current;

            internal ActiveLicenseSession(ulong nonce, byte[] machineId, Guid userId, int sessionValue, string serverUrl, int intervalSeconds, LicenseSettings settings)
                : base(nonce, machineId, userId, sessionValue, serverUrl, intervalSeconds, settings, null)
            {
            }

            internal Timer PollTimer
            {
                get => CheckTimer;
                set => CheckTimer = value;
            }

            internal void OnPollTimer(object state) => CheckLicense(state);

            internal void Stop() => StopTimer();
        }

        /// <summary>
        /// The session of a floating licence: CheckLicense confirms it with the server every
        /// interval, and the licence expires once no answer came for the grace time.
        /// </summary>
        internal partial class LicenseVerifier
        {
            private static readonly Dictionary<string, LicenseVerifier> _ParamsWorker;

            private readonly ulong listenerWorker;
            private readonly byte[] containerWorker;
            private readonly Guid _ServerWorker;
            private readonly int facadeWorker;
            private readonly string _InstanceWorker;
            private readonly LicenseSettings m_ParameterWorker;
            private ChallengeClient m_StateWorker;
            private DateTime mockWorker = DateTime.Now;
            private bool m_InfoWorker;

            internal string Server;
            internal System.Net.NetworkCredential Credentials;
            internal Timer CheckTimer;

            internal LicenseVerifier(ulong nonce, byte[] machineId, Guid userId, int sessionValue, string server, int intervalSeconds, LicenseSettings settings, ChallengeClient client)
            {
                listenerWorker = nonce;
                containerWorker = machineId;
                _ServerWorker = userId;
                _InstanceWorker = sessionValue.ToString();
                Server = server;
                facadeWorker = 2 * intervalSeconds;
                m_ParameterWorker = settings;
                m_StateWorker = client;
            }

            internal string SessionId => _InstanceWorker;

            internal static void Register(string sessionId, LicenseVerifier verifier)
            {
                lock (_ParamsWorker)
                {
                    _ParamsWorker[sessionId] = verifier;
                }
            }

            /// <summary>
            /// Stops every session; with release, each tells the server that its licence is free.
            /// </summary>
            internal static void ReleaseAll(bool release)
            {
                lock (_ParamsWorker)
                {
                    foreach (LicenseVerifier verifier in _ParamsWorker.Values)
                    {
                        verifier.StopTimer();
                        if (release)
                        {
                            verifier.CheckLicense(true);
                        }
                        verifier.m_InfoWorker = true;
                        verifier.CloseClient();
                    }
                    _ParamsWorker.Clear();
                }
            }

            internal static void StopAll() => ReleaseAll(false);

            private void OpenClient()
            {
                m_StateWorker = new ChallengeClient(EventWatcher.ExtractHostName(Server), EventWatcher.ParseTrailingNumber(Server));
                m_StateWorker.Connect();
            }

            private void CloseClient()
            {
                m_StateWorker?.Disconnect();
                m_StateWorker = null;
            }

            internal void StopTimer()
            {
                CheckTimer?.Dispose();
                CheckTimer = null;
            }

            private static void HandleServerExpiry(LicenseSettings settings) => HandleInvalidLicense(settings);
        }

        /// <summary>
        /// A connection to a licence server over TCP; each message is an Int32 length and that
        /// many bytes, both ways.
        /// </summary>
        internal class ServiceClient
        {
            private TcpClient tcpClient;

            public event EventHandler<ResponseArgs> ResponseReceived;

            public ServiceClient Connect(string host, int port)
            {
                tcpClient = new TcpClient(host, port);
                return this;
            }

            public void Send(byte[] data) => WriteMessage(tcpClient.GetStream(), data);

            /// <summary>
            /// Waits at most timeout seconds for the next message.
            /// </summary>
            public ResponseArgs WaitForResponse(int timeout)
            {
                tcpClient.ReceiveTimeout = timeout * 1000;
                ResponseArgs response = new ResponseArgs(ReadMessage(tcpClient.GetStream()), null);
                ResponseReceived?.Invoke(this, response);
                return response;
            }

            public ResponseArgs Request(byte[] data, int timeout)
            {
                Send(data);
                return WaitForResponse(timeout);
            }

            public void Close() => tcpClient?.Close();

            internal static void WriteMessage(Stream stream, byte[] data)
            {
                stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                stream.Write(data, 0, data.Length);
            }

            internal static byte[] ReadMessage(Stream stream)
            {
                byte[] length = new byte[4];
                stream.ReadExactly(length, 0, 4);
                byte[] data = new byte[BitConverter.ToInt32(length, 0)];
                stream.ReadExactly(data, 0, data.Length);
                return data;
            }
        }

        /// <summary>
        /// One client connected to a listener.
        /// </summary>
        internal class BindingEventArgs : EventArgs
        {
            internal readonly TcpClient Client;

            internal BindingEventArgs(TcpClient client)
            {
                Client = client;
            }

            internal void Reply(byte[] data) => ServiceClient.WriteMessage(Client.GetStream(), data);

            /// <summary>
            /// Closes the connection.
            /// </summary>
            internal void tX0VzB3Ecn() => Client.Close();
        }

        /// <summary>
        /// One listening address of a pool: it accepts clients and hands their messages to the pool.
        /// </summary>
        internal partial class AdapterList
        {
            internal AdapterList(ListenerPool pool, IPAddress address, int port)
            {
                m_InfoPublisher = pool;
                m_ProxyPublisher = address;
                _PoolPublisher = port;
                adapterPublisher = new List<BindingEventArgs>();
                databasePublisher = new ActiveListener(address, port);
                databasePublisher.Start();
                m_ClientPublisher = new Thread(AcceptClients) { IsBackground = true };
                m_ClientPublisher.Start();
            }

            internal ActiveListener lF1V8F017F() => databasePublisher;

            /// <summary>
            /// Stops listening.
            /// </summary>
            internal void bWRVum0Rsl(bool stop)
            {
                m_IdentifierPublisher = stop;
                databasePublisher.Stop();
            }

            private void AcceptClients()
            {
                try
                {
                    while (!m_IdentifierPublisher)
                    {
                        BindingEventArgs client = new BindingEventArgs(databasePublisher.AcceptTcpClient());
                        lock (adapterPublisher)
                        {
                            adapterPublisher.Add(client);
                        }
                        m_InfoPublisher.OnRegistryChanged(this, client);
                        new Thread(() => ReadMessages(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }

            private void ReadMessages(BindingEventArgs client)
            {
                try
                {
                    while (true)
                    {
                        m_InfoPublisher.OnResponseReceived(new ResponseArgs(ServiceClient.ReadMessage(client.Client.GetStream()), client));
                    }
                }
                catch (Exception)
                {
                    lock (adapterPublisher)
                    {
                        adapterPublisher.Remove(client);
                    }
                    m_InfoPublisher.OnErrorOccurred(this, client);
                }
            }
        }

        internal partial class ListenerPool
        {
            private readonly List<AdapterList> testPublisher = new List<AdapterList>();

            private EventHandler<ResponseArgs> rolePublisher;

            private EventHandler<BindingEventArgs> _RegistryPublisher;

            private EventHandler<BindingEventArgs> m_ErrorPublisher;

            internal string _InitializerPublisher = "";

            public event EventHandler<ResponseArgs> MessageReceived
            {
                add => rolePublisher += value;
                remove => rolePublisher -= value;
            }

            /// <summary>
            /// IPv4 before IPv6, other addresses before loopback.
            /// </summary>
            private static int DbS6EwGwsJ(IPAddress address)
            {
                return (IPAddress.IsLoopback(address) ? 0 : 2) + (address.AddressFamily == AddressFamily.InterNetwork ? 1 : 0);
            }
        }

        internal interface IQueryResult : IEnumerable<IPropertyContainer>
        {
        }

        /// <summary>
        /// The objects of a WMI query, read once from the enumerator and then kept, so that the
        /// result can be enumerated again.
        /// </summary>
        internal class QueryResult : IQueryResult
        {
            internal WbemEnumerator Enumerator;

            private List<IPropertyContainer> items;

            public IEnumerator<IPropertyContainer> GetEnumerator()
            {
                if (items == null)
                {
                    items = new List<IPropertyContainer>();
                    while (Enumerator != null)
                    {
                        Enumerator.Next(-1, 1u, out WbemObject item, out uint returned);
                        if (returned == 0u)
                        {
                            break;
                        }
                        items.Add(new WbemProperties(item));
                    }
                }
                return items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        private class WbemProperties : IPropertyContainer
        {
            private readonly WbemObject item;

            internal WbemProperties(WbemObject item)
            {
                this.item = item;
            }

            public PropertyValue this[string name] => new PropertyValue(item.GetProperty(name));

            public IPropertyContainer Properties => this;
        }

        internal partial class ManagementQuery
        {
            internal ManagementQuery(string queryText, string className = null, string condition = null)
            {
                _queryText = queryText;
                _className = className;
                _condition = condition;
            }

            private static unsafe WbemServices ConnectServer(IntPtr locator)
            {
                IntPtr* vtable = (IntPtr*)locator.ToPointer();
                NativeMethods.ConnectServerDelegate connect = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*vtable, IntPtr.Size * NativeMethods.ConnectServerSlot));
                IntPtr resource = NativeMethods.SysAllocString(StringResources.StringTable.Get(12208));
                try
                {
                    return connect(locator, resource, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero, out IntPtr services) < 0 ? null : new WbemServices(services);
                }
                finally
                {
                    NativeMethods.SysFreeString(resource);
                    Marshal.Release(locator);
                }
            }
        }

        internal partial class RsaKey
        {
            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters parameters = new RSAParameters { Modulus = regWorker.GetBytes(), Exponent = _ServiceWorker.GetBytes() };
                if (includePrivateParameters)
                {
                    parameters.D = m_RepositoryWorker.GetBytes();
                    parameters.P = m_ProcessWorker.GetBytes();
                    parameters.Q = m_TokenizerWorker.GetBytes();
                    parameters.DP = _RulesWorker.GetBytes();
                    parameters.DQ = exceptionWorker.GetBytes();
                    parameters.InverseQ = _ProccesorWorker.GetBytes();
                }
                return parameters;
            }

            public override void ImportParameters(RSAParameters parameters)
            {
                regWorker = new BigNumber(parameters.Modulus);
                _ServiceWorker = new BigNumber(parameters.Exponent);
                if (parameters.D != null)
                {
                    m_RepositoryWorker = new BigNumber(parameters.D);
                    m_ProcessWorker = new BigNumber(parameters.P);
                    m_TokenizerWorker = new BigNumber(parameters.Q);
                    _RulesWorker = new BigNumber(parameters.DP);
                    exceptionWorker = new BigNumber(parameters.DQ);
                    _ProccesorWorker = new BigNumber(parameters.InverseQ);
                }
            }

            /// <summary>
            /// Checks a PKCS#1 SHA-1 signature with the public part of this key.
            /// </summary>
            internal bool VerifyData(byte[] data, byte[] signature)
            {
                using (RSA rsa = RSA.Create(ExportParameters(false)))
                {
                    return rsa.VerifyData(data, signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
                }
            }
        }

        /// <summary>
        /// Unsigned big integer: m_SpecificationWorker holds the words, lowest first, and
        /// _InterceptorWorker the count of words in use. The arithmetic goes through BigInteger.
        /// </summary>
        internal partial class BigNumber
        {
            internal enum Sign { Positive }

            internal uint[] m_SpecificationWorker;

            internal uint _InterceptorWorker;

            internal BigNumber(Sign sign, uint length)
            {
                m_SpecificationWorker = new uint[Math.Max(length, 1u)];
                _InterceptorWorker = (uint)m_SpecificationWorker.Length;
            }

            internal BigNumber(BigNumber other)
            {
                m_SpecificationWorker = (uint[])other.m_SpecificationWorker.Clone();
                _InterceptorWorker = other._InterceptorWorker;
            }

            /// <summary>
            /// Big-endian bytes, as RSAParameters holds them.
            /// </summary>
            internal BigNumber(byte[] bigEndian) : this(new BigInteger(bigEndian, true, true))
            {
            }

            private BigNumber(BigInteger value) : this(Sign.Positive, (uint)((value.GetByteCount(true) + 3) / 4))
            {
                byte[] bytes = value.ToByteArray(true, false);
                Buffer.BlockCopy(bytes, 0, m_SpecificationWorker, 0, bytes.Length);
                Normalize();
            }

            internal byte[] GetBytes() => ToBigInteger().ToByteArray(true, true);

            private BigInteger ToBigInteger()
            {
                byte[] bytes = new byte[_InterceptorWorker * 4];
                Buffer.BlockCopy(m_SpecificationWorker, 0, bytes, 0, bytes.Length);
                return new BigInteger(bytes, true, false);
            }

            public static explicit operator BigNumber(uint value) => new BigNumber(new BigInteger(value));

            public static explicit operator BigNumber(int value) => new BigNumber(new BigInteger(value));

            public static BigNumber operator *(BigNumber left, BigNumber right) => new BigNumber(left.ToBigInteger() * right.ToBigInteger());

            public static BigNumber operator %(BigNumber left, BigNumber right) => new BigNumber(left.ToBigInteger() % right.ToBigInteger());

            public static uint operator %(BigNumber left, uint right) => (uint)(left.ToBigInteger() % right);

            public static bool operator ==(BigNumber left, uint right) => left.ToBigInteger() == right;

            public static bool operator !=(BigNumber left, uint right) => !(left == right);

            /// <summary>
            /// Quotient and remainder.
            /// </summary>
            internal static BigNumber[] DivideWithRemainder(BigNumber dividend, BigNumber divisor)
            {
                BigInteger quotient = BigInteger.DivRem(dividend.ToBigInteger(), divisor.ToBigInteger(), out BigInteger remainder);
                return new[] { new BigNumber(quotient), new BigNumber(remainder) };
            }

            /// <summary>
            /// Arithmetic modulo one number.
            /// </summary>
            internal class ModularReducer
            {
                private readonly BigInteger modulus;

                internal ModularReducer(BigNumber modulus)
                {
                    this.modulus = modulus.ToBigInteger();
                }

                internal BigNumber SubtractMod(BigNumber left, BigNumber right)
                {
                    BigInteger difference = (left.ToBigInteger() - right.ToBigInteger()) % modulus;
                    return new BigNumber(difference < 0 ? difference + modulus : difference);
                }
            }

            internal void Normalize()
            {
                while (_InterceptorWorker > 1 && m_SpecificationWorker[_InterceptorWorker - 1] == 0)
                {
                    _InterceptorWorker--;
                }
            }
        }

        internal sealed partial class BroadcastMessenger
        {
            /// <summary>
            /// A predefined hive (HKEY_* value) in the given registry view; the handle is not owned.
            /// </summary>
            internal static BroadcastMessenger Create(uint hive, int view) => new BroadcastMessenger(new UIntPtr(hive), view, false);

            public void Dispose()
            {
                if (exceptionPublisher && tokenizerPublisher != UIntPtr.Zero)
                {
                    RegCloseKey(tokenizerPublisher);
                }
                tokenizerPublisher = UIntPtr.Zero;
            }
        }

        internal enum ClassContext
        {
            InprocServer = 1,
            LocalServer = 4
        }

        /// <summary>
        /// VARTYPE codes of a COM VARIANT; Vector, Array and ByRef combine with a base code.
        /// </summary>
        [Flags]
        internal enum VariantTypeFlags : ushort
        {
            Empty = 0, Null = 1, I2 = 2, I4 = 3, R4 = 4, R8 = 5, Currency = 6, Date = 7, BStr = 8, Dispatch = 9,
            Error = 10, Bool = 11, Unknown = 13, Decimal = 14, I1 = 16, UI1 = 17, UI2 = 18, UI4 = 19, I8 = 20,
            UI8 = 21, Int = 22, UInt = 23, HResult = 25, Ptr = 26, SafeArray = 27, CArray = 28, UserDefined = 29,
            LPStr = 30, LPWStr = 31, Record = 36, FileTime = 64, Blob = 65, Stream = 66, Storage = 67,
            StreamedObject = 68, StoredObject = 69, BlobObject = 70, ClipboardFormat = 71, Clsid = 72,
            Vector = 0x1000, Array = 0x2000, ByRef = 0x4000, TypeMask = 0xFFF
        }
    }
}
