/*
 * Gathers machine-identifying strings from result-set queries, the machine's network interfaces, a
 * raw firmware table and disk records, for use by a license provider. Most lookups keep a static
 * flag and value pair, so their query runs at most once per process and later calls return the
 * stored string. GetPrimaryMacId and ReadDiskSerial also add short hash-derived keys to the
 * collections read by IsRegisteredAddress and IsKnownKey, so those checks only see keys after the
 * matching lookup has run. GetPrimaryMacId falls back to ReadFallbackIdentifier, which first tries
 * ReadRawFirmwareId and then a query. The nested ChannelSession sends byte requests over a
 * ChannelClient and reconnects once after a failed send. Small helpers read and write text files
 * through native file handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Data;
using System.ComponentModel;
using LicenseKeys;
using System.Runtime.InteropServices;


namespace LicenseKeys
{
    internal partial class HardwareIdentifier : LicenseProvider
    {
        private uint m_TaskWrapper = 1u;

        /// <summary>
        /// Performs no setup; every lookup below works on static state, so creating instances does
        /// not reset any stored value.
        /// </summary>
        public HardwareIdentifier()
        {
        }

        /// <summary>
        /// Записывает содержимое массива байтов в файл
        /// </summary>
        /// <param name="name">Путь</param>
        /// <param name="file">Массив байтов</param>
        public static void WriteBytesToFile(string name, byte[] file)
        {
            // FileMode.Create truncates an existing file or creates a new one, and FileShare.Read
            // lets other readers open it during the write. The using block closes the stream even
            // if Write throws, and a null array fails on file.Length before anything is written.
            using (System.IO.FileStream fs = new System.IO.FileStream(name, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
            {
                fs.Write(file, 0, file.Length);
            }
        }
        #region старт/стоп
        /// <summary>
        /// These members do no work and return fixed values: StopProcess, InvokeProcess and
        /// ResetProcess return true, while StartProcess, SetProcess and ConnectProcess return
        /// false, whatever the state.
        /// </summary>
        internal static bool StopProcess()
        {
            return true;
        }
        internal static bool StartProcess()
        {
            return false;
        } 
        #endregion        

        internal static bool InvokeProcess()
        {
            return true;
        }

        internal static bool SetProcess()
        {
            return false;
        }

        internal static bool ResetProcess()
        {
            return true;
        }
        internal static bool ConnectProcess()
        {
            return false;
        }

        internal partial class ChannelSession : System.IDisposable
        {
            #region FuncObj
            /// <summary>
            /// Subscribers are stored in listenerWrapper rather than on the client, so they stay
            /// attached when SendRequest replaces the ChannelClient after a failure.
            /// </summary>
            public event System.EventHandler<ChannelResponse> ResponseReceived
            {
                add { listenerWrapper += value; }
                remove { listenerWrapper -= value; }
            }
            #endregion

            #region Vars

            /// <summary>
            /// Сервер
            /// </summary>
            private string m_PoolWrapper;
            /// <summary>
            /// Порт
            /// </summary>
            private int connectionWrapper;
            /// <summary>
            /// Holds the current client, or null when none is open. SendRequest creates it lazily
            /// and sets it back to null whenever a send fails, so the next step or call starts a
            /// fresh connection.
            /// </summary>
            private ChannelClient m_PageWrapper;
            /// <summary>
            /// Invoked by OnResponseReceived for every response the client raises, with this
            /// session as the sender.
            /// </summary>
            private System.EventHandler<ChannelResponse> listenerWrapper;
            private bool instanceWrapper;
            #endregion

            #region Constructor

            /// <summary>
            /// конструктор
            /// </summary>
            /// <param name="host">Сервер</param>
            /// <param name="port">Порт</param>
            public ChannelSession(string host, int port)
            {
                // Only stores the endpoint; no connection is opened until the first SendRequest.
                m_PoolWrapper = host;
                connectionWrapper = port;
                m_PageWrapper = null;
            }
            #endregion
            /// <summary>
            /// Отправляет данные
            /// </summary>
            /// <param name="data">Данные</param>
            /// <param name="command">Команда</param>
            /// <returns>Ответ</returns>
            public byte[] SendRequest(byte[] data, int command)
            {
                // Соединение (если не установлено - пытается установить)

                // Создаём соединение 
                if (m_PageWrapper == null)
                {
                    // On first use, the client is created and connected here. If Connect throws,
                    // the call returns null before the response handler is attached.
                    m_PageWrapper = new ChannelClient();
                    try
                    {
                        m_PageWrapper.Connect(m_PoolWrapper, connectionWrapper);
                    }
                    catch { return null; }
                    // Attaching after a successful Connect means a response event from this client
                    // is forwarded to the session's own ResponseReceived subscribers.
                    m_PageWrapper.ResponseReceived +=
                        new EventHandler<ChannelResponse>(OnResponseReceived);
                }

                // Подключён
                if (m_PageWrapper != null)
                {
                    // Sends on the existing client. A null response is passed back as null without
                    // closing the connection, but any exception closes the client, ignoring errors
                    // from Close, and clears it so the block below reconnects.
                    try
                    {
                        ChannelResponse request = m_PageWrapper.Send(data, command);
                        if (request == null)
                            return null;
                        return request.GetData();
                    }
                    catch
                    {
                        try
                        {
                            m_PageWrapper.Close();
                        }
                        catch { }
                        m_PageWrapper = null;
                    }
                }

                // Не подключён
                if (m_PageWrapper == null)
                {
                    // Retry path, reached only after a send failed: a new client is connected and
                    // the same data and command are sent once more. For example, a dropped link
                    // makes the first Send throw, the old client is closed, and this block
                    // delivers the request a second time.
                    m_PageWrapper = new ChannelClient();
                    try
                    {
                        m_PageWrapper.Connect(m_PoolWrapper, connectionWrapper);
                    }
                    catch { return null; }
                    m_PageWrapper.ResponseReceived +=
                        new EventHandler<ChannelResponse>(OnResponseReceived);
                    // If this second send throws, control falls through to the block below, which
                    // closes the new client.
                    try
                    {
                        ChannelResponse request = m_PageWrapper.Send(data, command);
                        if (request == null)
                            return null;
                        return request.GetData();
                    }
                    catch { }
                }

                // Ошибка при подключении
                if (m_PageWrapper != null)
                {
                    // Closing and clearing here means the next SendRequest begins with a brand-new
                    // client instead of reusing the one that just failed.
                    try
                    {
                        m_PageWrapper.Close();
                    }
                    catch { }
                    m_PageWrapper = null;
                }

                return null;
            }

            /// <summary>
            /// Получает сообщение
            /// </summary>
            /// <param name="sender">Отправитель</param>
            /// <param name="args">Ответ</param>
            private void OnResponseReceived(object sender, ChannelResponse args)
            {
                
                // Replaces the client with this session as the event sender. With no subscribers,
                // the response is dropped.
                if (listenerWrapper != null)
                    listenerWrapper(this, args);
            }
        }

        /// <summary>
        /// Читает текстовый файл
        /// </summary>
        /// <param name="folder">Папка</param>
        /// <param name="name">Имя файла</param>
        /// <returns></returns>
        private static string ReadSharedText(string folder, string name)
        {
            // The path is built as folder, then GetString(2034), then name. A returned handle of
            // 0xFFFFFFFF is treated as failure and raises an Exception whose message is only the
            // folder.
            uint cmd = CreateFile(folder + StringHelpers.LicenseHelpers.GetString(2034) + name, consumerWrapper, 1, System.IntPtr.Zero, 3, 0, System.IntPtr.Zero);
            if (cmd != 0xFFFFFFFF)
            {
                // The buffer is sized from GetFileSize and filled by a single ReadFile call. The
                // handle is closed before decoding, and ASCII decoding turns any byte above 127
                // into '?'.
                uint size = GetFileSize(cmd, System.IntPtr.Zero);
                byte[] buf = new byte[size];
                uint readsize = 0;
                ReadFile(cmd, buf, size, ref readsize, System.IntPtr.Zero);
                CloseHandle(cmd);
                return System.Text.Encoding.ASCII.GetString(buf, 0, buf.Length);
            }
            else
                throw new Exception(folder);
        }
        /// <summary>
        /// Записывает данные в файл
        /// </summary>
        /// <param name="content">Данные</param>
        /// <param name="folder">Папка</param>
        /// <param name="name">Имя файла</param>
        /// <returns>Число записанных байтов или 33 при ошибке</returns>
        private static uint SubmitFactoryData(string content, string folder, string name)
        {

            uint written = 0;

            // ASCII encoding turns each non-ASCII character of content into '?' before writing, so
            // such text does not survive a write-then-read round trip through ReadSharedText.
            byte[] header = System.Text.Encoding.ASCII.GetBytes(content);

            // Uses the same path construction as ReadSharedText, with factoryWrapper as the access
            // value.
            uint handle = CreateFile(folder + StringHelpers.LicenseHelpers.GetString(2034) + name, factoryWrapper, 2, System.IntPtr.Zero, 2, 0, System.IntPtr.Zero);

            // Write the record.
            bool success = WriteFile(handle, header, (uint)header.Length, ref written, System.IntPtr.Zero);
            // The handle is closed before the result is chosen, whether or not the write
            // succeeded. The method returns the byte count WriteFile reported, or 33 when
            // WriteFile returned false.
            CloseHandle(handle);

            if (!success)
                return 33;
            else
                return written;
        }
        /// <summary>
        /// Получает ключ идентификатора
        /// </summary>
        /// <returns></returns>
        private static string ReadFirstRecordProperty()
        {
            // One attempt per process: the flag is set after the try, so a failed query is not
            // retried and _RecordWrapper keeps whatever it held before.
            if (!m_WriterWrapper)
            {
                try
                {
                    string unz = string.Empty;
                    string lid = string.Empty;

                    // The query is built from two strings, and GetString(2074) also names the
                    // property read from each item.
                    QueryResultSet mn = new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2040), StringHelpers.LicenseHelpers.GetString(2074)).Get();
                    foreach (QueryResultItem mo in mn)
                    {
                        // The value comes from the first item whose property reads as non-empty.
                        // An item whose property is null throws in ToString, the inner catch skips
                        // it, and the loop moves on to the next item.
                        if (unz == string.Empty)
                        {
                            try
                            {
                                unz = mo[StringHelpers.LicenseHelpers.GetString(2074)].ToString();
                                if (unz.Length == 0)
                                    unz = string.Empty;
                                else
                                    break;
                            }
                            catch { }
                        }
                    }

                    _RecordWrapper = unz;
                }
                catch { }
                m_WriterWrapper = true;
            }

            if (_RecordWrapper == string.Empty)
                _RecordWrapper = "";

            return _RecordWrapper;
        }
        /// <summary>
        /// Получает объединённые свойства
        /// </summary>
        /// <returns></returns>
        private static string ReadCombinedProperties()
        {
            // The flag is set before the query runs, so even a thrown query counts as the one
            // attempt.
            if (!facadeWrapper)
            {
                facadeWrapper = true;
                try
                {
                    QueryResultSet lId = ExecuteQuery(StringHelpers.LicenseHelpers.GetString(2100));
                    // The result joins three property values, each taken by GetFirstPropertyValue
                    // from the first item that has it. For example, values "A", "" and "C" produce
                    // "AC", and if the query throws, setterWrapper keeps its earlier value.
                    setterWrapper = GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2134)) + GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2152)) + GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2180));
                }
                catch { }

                if (setterWrapper == string.Empty)
                    setterWrapper = "";
            }

            return setterWrapper;
        }
        /// <summary>
        /// Получает резервный идентификатор
        /// </summary>
        /// <returns></returns>
        private static string ReadFallbackIdentifier()
        {
            // One attempt per process, set after the try. The firmware table is tried first, and
            // the query below runs only when ReadRawFirmwareId returns an empty string.
            if (!importerWrapper)
            {
                try
                {
                    string lid = ReadRawFirmwareId();
                    if (lid.Length == 0)
                    {
                        lid = string.Empty;

                        QueryResultSet mn = new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2208)).Get();

                        foreach (QueryResultItem mo in mn)
                        {
                            // The check sits at the top of the loop, so the first item that yields
                            // a value ends the search on the next pass.
                            if (lid != string.Empty)
                                break;

                            try
                            {
                                // An item qualifies only when property GetString(2278),
                                // lowercased, equals GetString(2300) and property GetString(2312)
                                // is non-empty. Its value is uppercased and every occurrence of
                                // GetString(2034) is removed.
                                if (mo[StringHelpers.LicenseHelpers.GetString(2278)] != null && mo[StringHelpers.LicenseHelpers.GetString(2278)].ToString().ToLower() == StringHelpers.LicenseHelpers.GetString(2300) && mo[StringHelpers.LicenseHelpers.GetString(2312)] != null && mo[StringHelpers.LicenseHelpers.GetString(2312)].ToString().Length > 0)
                                {
                                    lid = mo[StringHelpers.LicenseHelpers.GetString(2312)].ToString().ToUpper();
                                    lid = lid.Replace(StringHelpers.LicenseHelpers.GetString(2034), "");
                                }
                            }
                            catch { }
                        }
                    }
                    resolverWrapper = lid;
                }
                catch { }
                importerWrapper = true;
            }

            if (resolverWrapper == string.Empty)
                resolverWrapper = "";

            return resolverWrapper;
        }
        /// <summary>
        /// Определяет наличие адресса
        /// </summary>
        /// <param name="address">Адресс</param>
        /// <returns>Статус</returns>
        internal static bool IsRegisteredAddress(string address)
        {
            // Keys are added to m_ParamsWrapper by GetPrimaryMacId. Until that method has run,
            // every address is reported as unregistered.
            if (m_ParamsWrapper.Contains(address))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Получает адресс
        /// </summary>
        /// <returns></returns>
        private static string GetPrimaryMacId()
        {
            // Cached once, with the flag set after the try. Both a thrown exception and a run that
            // finds no matching interface fall back to ReadFallbackIdentifier.
            if (!m_FieldWrapper)
            {
                try
                {
                    System.Collections.Generic.List<string> isbn = new System.Collections.Generic.List<string>();
                    // First pass: collects, from the query results, property GetString(2582) with
                    // GetString(2034) removed, for each item whose GetString(2544) contains
                    // GetString(2570). These are the addresses that may be chosen below.
                    QueryResultSet lId = new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2336), StringHelpers.LicenseHelpers.GetString(2380), StringHelpers.LicenseHelpers.GetString(2428)).Get();
                    foreach (QueryResultItem lv in lId)
                    {
                        if (lv[StringHelpers.LicenseHelpers.GetString(2544)] != null &&
                            lv[StringHelpers.LicenseHelpers.GetString(2544)].ToString().Contains(StringHelpers.LicenseHelpers.GetString(2570)) && lv[StringHelpers.LicenseHelpers.GetString(2582)] != null)
                        {
                            string maccc = lv[StringHelpers.LicenseHelpers.GetString(2582)].ToString().Replace(StringHelpers.LicenseHelpers.GetString(2034), "");
                            isbn.Add(maccc);
                        }
                    }

                    string macm = "";
                    // Starts at Int32.MaxValue so the first matching interface always replaces it;
                    // the lowest IPv4 index seen wins.
                    Int32 miid = Int32.MaxValue;

                    string adrh = "";
                    foreach (System.Net.NetworkInformation.NetworkInterface ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                    {
                        {
                            // Only interfaces of the three Ethernet types that support IPv4 are
                            // looked at. Other adapters neither register a key nor take part in
                            // selection.
                            if (ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet ||
                                ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx ||
                                ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT)
                            {
                                if (ni.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4))
                                {
                                    // PhysicalAddress.ToString gives uppercase hex digits with no
                                    // separators, and this bare form is what is compared against
                                    // the list gathered from the query.
                                    string maclListCurent = ni.GetPhysicalAddress().ToString();
                                    try
                                    {
                                        if (maclListCurent != null && maclListCurent.Length > 0)
                                        {
                                            adrh = "";

                                            if (maclListCurent.Length > 0)
                                            {
                                                // Splits the digits into pairs joined by
                                                // GetString(104). A 12-digit address gives six pairs
                                                // with five separators, and an odd final digit is
                                                // dropped.
                                                for (int I = 0; I < maclListCurent.Length / 2; I++)
                                                {
                                                    if (I > 0)
                                                        adrh += StringHelpers.LicenseHelpers.GetString(104);
                                                    adrh += maclListCurent.Substring(I * 2, 2);
                                                }
                                                // The key registered for the address is built from
                                                // bytes 3 and 11 of the hash, each formatted with
                                                // GetString(1786), so a hash shorter than 12 bytes
                                                // throws and the interface registers nothing.
                                                byte[] hash = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(adrh));

                                                string d1 = hash[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                                                d1 += hash[11].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                                                // Any exception while formatting or registering is
                                                // swallowed here, so the interface is still
                                                // considered for selection below.
                                                m_ParamsWrapper.Add(d1, d1);
                                            }
                                        }
                                    }
                                    catch { }

                                    // For example, if two listed interfaces have IPv4 indexes 12
                                    // and 7, the one with index 7 is kept.
                                    if (isbn.Contains(maclListCurent))
                                    {
                                        System.Net.NetworkInformation.IPv4InterfaceProperties p = ni.GetIPProperties().GetIPv4Properties();
                                        if (p != null && p.Index < miid)
                                        {
                                            miid = p.Index;
                                            macm = maclListCurent;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    adrh = "";
                    if (macm.Length > 0)
                    {
                        // The chosen address is reformatted into the same pair-joined form used
                        // for hashing above.
                        for (int I = 0; I < macm.Length / 2; I++)
                        {
                            if (I > 0)
                                adrh += StringHelpers.LicenseHelpers.GetString(104);
                            adrh += macm.Substring(I * 2, 2);
                        }
                        descriptorWrapper = adrh;
                    }
                    else
                        descriptorWrapper = ReadFallbackIdentifier();
                }
                catch { descriptorWrapper = ReadFallbackIdentifier(); }
                m_FieldWrapper = true;


                if (descriptorWrapper == string.Empty)
                    descriptorWrapper = "";
            }

            return descriptorWrapper;
        }

        /// <summary>
        /// Получает значение свойства первой записи запроса
        /// </summary>
        /// <param name="query">Запрос</param>
        /// <param name="property">Свойство</param>
        /// <returns></returns>
        internal static string QueryFirstProperty(string query, string property)
        {
            // Returns the property of the first item whose read succeeds. A missing or null
            // property throws in ToString, is caught, and the next item is tried, and if the query
            // itself fails the result is "".
            string value = "";
            try
            {
                ManagementQuery lc = new ManagementQuery(query);

                foreach (QueryResultItem obj in lc.Get())
                {
                    if (value == "")
                    {
                        try
                        {
                            value = obj[property].ToString();
                            break;
                        }
                        catch { value = ""; }
                    }
                }
            }
            catch
            {
                value = "";
            }

            return value;
        }
        /// <summary>
        /// Получает значение свойства первой записи
        /// </summary>
        /// <param name="results">Набор записей</param>
        /// <param name="property">Свойство</param>
        /// <returns></returns>
        internal static string GetFirstPropertyValue(QueryResultSet results, string property)
        {
            // Same search as QueryFirstProperty but over a set that has already been fetched.
            // ReadCombinedProperties and ReadSystemInfoCode call it several times on one set, once
            // per property.
            string value = "";
            try
            {
                foreach (QueryResultItem obj in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = obj[property].ToString();
                            break;
                        }
                        catch { value = ""; }
                    }
                }
            }
            catch
            {
                value = "";
            }

            return value;
        }
        /// <summary>
        /// Выполняет запрос
        /// </summary>
        /// <param name="query">Запрос</param>
        /// <returns></returns>
        internal static QueryResultSet ExecuteQuery(string query)
        {
            // Has no exception handling of its own; callers wrap it in their try blocks.
            ManagementQuery lc = new ManagementQuery(query);
            return lc.Get();
        }
        /// <summary>
        /// Получает код сведений о системе
        /// </summary>
        /// <returns></returns>
        private static string ReadSystemInfoCode()
        {
            // The flag is set first inside the try, so a failure still counts as the one attempt
            // and stores "". The result joins four property values in the order listed.
            if (!_ErrorWrapper)
            {
                try
                {
                    _ErrorWrapper = true;
                    QueryResultSet lId = ExecuteQuery(StringHelpers.LicenseHelpers.GetString(2606));
                    _AttributeWrapper = GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2152)) + GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2630)) + GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2668)) + GetFirstPropertyValue(lId, StringHelpers.LicenseHelpers.GetString(2694));
                }
                catch { _AttributeWrapper = ""; }
            }
            return _AttributeWrapper;
        }
        /// <summary>
        /// Получает основное значение
        /// </summary>
        /// <returns></returns>
        private static string ReadPrimaryValue()
        {
            if (!_SchemaWrapper)
            {
                try
                {
                    _SchemaWrapper = true;
                    // QueryFirstProperty already turns query failures into "", so this returns ""
                    // when no item has property GetString(2180).
                    _AdvisorWrapper = QueryFirstProperty(StringHelpers.LicenseHelpers.GetString(2712), StringHelpers.LicenseHelpers.GetString(2180));
                }
                catch { _AdvisorWrapper = ""; }
            }
            return _AdvisorWrapper;
        }
        /// <summary>
        /// Получает ключ жёсткого диска
        /// </summary>
        /// <returns></returns>
        private static string FindMatchingSerial()
        {
            // Returns the cached value on later calls. It is set to "" before the search, so a
            // search that finds nothing also answers "" from then on.
            if (helperWrapper)
                return m_RepositoryWrapper;
            helperWrapper = true;
            m_RepositoryWrapper = "";

            try
            {
                System.Collections.ArrayList o19HardIds = new System.Collections.ArrayList();

                QueryResultSet owmiDiskDriveList = (new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2758))).Get();
                QueryResultSet memModuleList;

                foreach (QueryResultItem DiskInst in owmiDiskDriveList)
                {
                    // A drive is kept only when GetString(2820) is present and GetString(2840) is
                    // present and differs from both GetString(2870) and GetString(2880). The kept
                    // ids stay in query order.
                    if (DiskInst[StringHelpers.LicenseHelpers.GetString(2820)] != null && DiskInst[StringHelpers.LicenseHelpers.GetString(2840)] != null && DiskInst[StringHelpers.LicenseHelpers.GetString(2840)].ToString() != StringHelpers.LicenseHelpers.GetString(2870) && DiskInst[StringHelpers.LicenseHelpers.GetString(2840)].ToString() != StringHelpers.LicenseHelpers.GetString(2880))
                    {
                        // Используем логичекий разбивки смонтированные без выбогрки сетевых дисков
                        o19HardIds.Add(DiskInst[StringHelpers.LicenseHelpers.GetString(2820)].ToString());
                    }
                }
                ManagementQuery voResults = new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2892));
                memModuleList = voResults.Get();

                foreach (string Hid in o19HardIds)
                {

                    foreach (QueryResultItem tmpid in memModuleList)
                    {
                        // Items from the second query are matched to drives by comparing
                        // GetString(2962) with the drive id. Drives are tried in query order, and
                        // the first usable value wins.
                        if (tmpid[StringHelpers.LicenseHelpers.GetString(2962)] != null && tmpid[StringHelpers.LicenseHelpers.GetString(2962)].ToString() == Hid && tmpid[StringHelpers.LicenseHelpers.GetString(2180)] != null)
                        {
                            object vl = tmpid[StringHelpers.LicenseHelpers.GetString(2180)];
                            // An empty value, or one starting with character code 31, only ends
                            // the scan for this drive id; the outer loop then goes on to the next
                            // drive.
                            if (vl == null || vl.ToString() == string.Empty || vl.ToString()[0] == System.Convert.ToChar(31)) break; // для читабельности еще устанавливал символ 31, конец юнита.
                            m_RepositoryWrapper = vl.ToString().Trim();
                            return m_RepositoryWrapper;
                        }
                    }
                }
            }
            catch { m_RepositoryWrapper = ""; }

            // Reached when no drive yields a value; m_RepositoryWrapper keeps the "" set at the
            // start.
            return "";
        }
        /// <summary>
        /// Определяет наличие идентификатора
        /// </summary>
        /// <param name="key">Идентификатор</param>
        /// <returns>Статус</returns>
        internal static bool IsKnownKey(string key)
        {
            // Keys are added to _ComparatorWrapper by ReadDiskSerial, one per matched drive, so
            // this reports false for every key until that method has run.
            if (_ComparatorWrapper.Contains(key))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Получает серийный номер диска и запоминает ключи дисков
        /// </summary>
        /// <returns></returns>
        private static string ReadDiskSerial()
        {
            // Cached once, with the flag set before the search. A search that marks nothing
            // returns "" now and on every later call.
            if (valueWrapper)
                return _TestWrapper;
            valueWrapper = true;
            _TestWrapper = "";
            bool ismark = false;

            try
            {
                System.Collections.ArrayList o19HardIds = new System.Collections.ArrayList();
                System.Collections.Generic.Dictionary<string, string> id2v = new System.Collections.Generic.Dictionary<string, string>();

                QueryResultSet owmiDiskDriveList = (new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2758))).Get();
                System.Collections.Hashtable idListChekc = new System.Collections.Hashtable();
                QueryResultSet memModuleList;


                foreach (QueryResultItem DiskInst in owmiDiskDriveList)
                {
                    if (DiskInst[StringHelpers.LicenseHelpers.GetString(2820)] != null && DiskInst[StringHelpers.LicenseHelpers.GetString(2840)] != null && DiskInst[StringHelpers.LicenseHelpers.GetString(2840)].ToString() != StringHelpers.LicenseHelpers.GetString(2870) && DiskInst[StringHelpers.LicenseHelpers.GetString(2840)].ToString() != StringHelpers.LicenseHelpers.GetString(2880))
                    {
                        // A drive is flagged when GetString(2972) equals GetString(2994), or when
                        // its uppercased value contains GetString(3028) or GetString(3052).
                        // Flagged drives still register keys but can never become the returned
                        // serial.
                        bool check = true;
                        if (DiskInst[StringHelpers.LicenseHelpers.GetString(2972)] != null && DiskInst[StringHelpers.LicenseHelpers.GetString(2972)].ToString() == StringHelpers.LicenseHelpers.GetString(2994))
                        {
                            check = false;
                        }
                        if (check && DiskInst[StringHelpers.LicenseHelpers.GetString(2972)] != null)
                        {
                            string x = DiskInst[StringHelpers.LicenseHelpers.GetString(2972)].ToString().ToUpper();
                            if (x.IndexOf(StringHelpers.LicenseHelpers.GetString(3028)) >= 0 || x.IndexOf(StringHelpers.LicenseHelpers.GetString(3052)) >= 0)
                            {
                                check = false;
                            }
                        }
                        // Используем логичекий разбивки смонтированные без выбогрки сетевых дисков
                        o19HardIds.Add(DiskInst[StringHelpers.LicenseHelpers.GetString(2820)].ToString());

                        // Only drives with a non-blank GetString(2180) value get an entry; the
                        // value is stored trimmed. A flagged drive is also recorded in
                        // idListChekc.
                        if (DiskInst[StringHelpers.LicenseHelpers.GetString(2180)] != null && DiskInst[StringHelpers.LicenseHelpers.GetString(2180)].ToString().Trim().Length > 0)
                        {
                            id2v[DiskInst[StringHelpers.LicenseHelpers.GetString(2820)].ToString()] = DiskInst[StringHelpers.LicenseHelpers.GetString(2180)].ToString().Trim();
                            if (!check)
                                idListChekc.Add(DiskInst[StringHelpers.LicenseHelpers.GetString(2820)].ToString(), DiskInst[StringHelpers.LicenseHelpers.GetString(2820)].ToString());
                        }
                    }
                }

                ManagementQuery voResults = new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2892));
                memModuleList = voResults.Get();
                foreach (string Hid in o19HardIds)
                {
                    foreach (QueryResultItem tmpid in memModuleList)
                    {
                        if (tmpid[StringHelpers.LicenseHelpers.GetString(2962)] != null)
                        {
                            string HId = tmpid[StringHelpers.LicenseHelpers.GetString(2962)].ToString();
                            // Each drive id with a stored value that matches an item registers a
                            // key made from bytes 3 and 11 of its value's hash, formatted the same
                            // way as in GetPrimaryMacId.
                            if (HId == Hid && id2v.ContainsKey(HId))
                            {
                                byte[] hash = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(id2v[HId]));
                                string d1 = hash[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                                d1 += hash[11].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                                _ComparatorWrapper.Add(d1, d1);

                                // For example, with drive A flagged and drive B not, both register
                                // keys, but B's value becomes the result because ismark is set
                                // only by the first unflagged drive.
                                if (!ismark && !idListChekc.ContainsKey(HId))
                                {
                                    ismark = true;
                                    _TestWrapper = id2v[HId];
                                }

                            }
                        }
                    }
                }


            }
            catch { }

            if (ismark)
                return _TestWrapper;
            return "";
        }

        /// <summary>
        /// Получает последнюю часть имени
        /// </summary>
        /// <returns></returns>
        private static string ReadLeafName()
        {
            // Cached once, with the flag set before the query, so failures store "" and are not
            // retried.
            if (!m_TagWrapper)
            {
                m_TagWrapper = true;
                try
                {

                    string mk = string.Empty;
                    string lid = string.Empty;

                    ManagementQuery voResults = new ManagementQuery(StringHelpers.LicenseHelpers.GetString(2758));
                    QueryResultSet memModuleList = voResults.Get();


                    foreach (QueryResultItem tmpid in memModuleList)
                    {
                        try
                        {
                            if (mk == string.Empty)
                            {
                                // The value is cleared when it contains GetString(3100), or when
                                // the item's GetString(2840) equals GetString(2870) or
                                // GetString(2880). A cleared value lets the next item be tried.
                                if (tmpid.Properties[StringHelpers.LicenseHelpers.GetString(3074)] != null && tmpid.Properties[StringHelpers.LicenseHelpers.GetString(3074)].GetValue() != null)
                                {
                                    mk = tmpid.Properties[StringHelpers.LicenseHelpers.GetString(3074)].GetValue().ToString();
                                    if (mk.Length > 0)
                                    {
                                        if (mk.IndexOf(StringHelpers.LicenseHelpers.GetString(3100)) >= 0)
                                            mk = "";
                                    }
                                    if (tmpid.Properties[StringHelpers.LicenseHelpers.GetString(2840)] != null && tmpid.Properties[StringHelpers.LicenseHelpers.GetString(2840)].GetValue() != null)
                                    {
                                        if (tmpid.Properties[StringHelpers.LicenseHelpers.GetString(2840)].GetValue().ToString() == StringHelpers.LicenseHelpers.GetString(2870))
                                            mk = "";

                                        if (tmpid.Properties[StringHelpers.LicenseHelpers.GetString(2840)].GetValue().ToString() == StringHelpers.LicenseHelpers.GetString(2880))
                                            mk = "";
                                    }
                                    if (mk.Length == 0)
                                        mk = string.Empty;
                                    else
                                        break;
                                }
                            }
                        }
                        catch { }
                    }
                    if (mk == string.Empty)
                    {
                        mk = "";
                    }

                    configurationWrapper = mk;

                    if (configurationWrapper.Length > 0)
                    {
                        // Keeps only the text after the last backslash. For example "X\Y\Z"
                        // becomes "Z", and a value with no backslash is kept whole.
                        string[] List = configurationWrapper.Split(new char[] { '\\' });
                        configurationWrapper = List[List.Length - 1];
                    }

                }
                catch { configurationWrapper = ""; }
            }
            return configurationWrapper;
        }      
        
        /// <summary>
        /// Получает идентификатор из таблицы прошивки
        /// </summary>
        /// <returns></returns>
        internal static string ReadRawFirmwareId()
        {
            string s = string.Empty;
            try
            {
                // The first call uses a buffer the size of RawFirmwareTable. GetFirmwareTable
                // writes the needed size back through size.
                long size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RawFirmwareTable));
                nint p = System.Runtime.InteropServices.Marshal.AllocHGlobal(new IntPtr(size));
                int ret = GetFirmwareTable(p, ref size);
                // A return of 111 is handled by growing the buffer to the size reported and
                // calling once more. Any other non-zero result just frees the buffer and yields
                // "".
                if (ret == 111)
                {
                    p = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(p, new IntPtr(size));
                    ret = GetFirmwareTable(p, ref size);
                }
                if (ret == 0)
                {
                    RawFirmwareTable info = (RawFirmwareTable)System.Runtime.InteropServices.Marshal.PtrToStructure(p, typeof(RawFirmwareTable));
                    // Appends the first m_InstanceOrder bytes of _ClientOrder, each formatted with
                    // GetString(1786), in table order.
                    for (int i = 0; i < (long)info.m_InstanceOrder; i++)
                    {
                        s += info._ClientOrder[i].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
                }
                else
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
                }
            }
            catch { }

            // The result is not cached, so ReadFallbackIdentifier calls this again only on its
            // single run.
            if (s == string.Empty)
                s = "";
            return s;
        }
    }
}
