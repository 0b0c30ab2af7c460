/*
 * Gathers host identity values: adapter addresses, single properties from management queries, and
 * a name and a value taken from matched query records. Each Resolve method caches its result in
 * static fields and sets a flag, so it queries only on its first call, even when that call fails.
 * ResolveNetworkAddress prefers a wired IPv4 adapter whose address also appears in a query result.
 * Failing that, it falls back to ResolveAdapterAddress, which tries ReadFirmwareAddress and then a
 * second query. ResolveNetworkAddress and ResolveProductName also fill _AttributeHelper and
 * m_ClassHelper with short digests that IsKnownAddress and IsKnownHash test, so those scans should
 * run first. The nested CryptoService wraps a RemoteConnection: it opens it lazily, retries a
 * failed send once on a fresh connection, and raises MessageReceived for incoming data.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using log4net;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Licensing
{
	internal partial class HostLicenseProvider: LicenseProvider
    {
        private uint _FilterHelper = 1;

        /// <summary>
        /// 获取可用的mac地址
        /// </summary>
        /// <returns></returns>
        private static string ResolveAdapterAddress()
        {
            // Only the first call does any work. The result is kept in reponseHelper, and
            // codeHelper stays true afterward, even when every lookup failed.
            if (!codeHelper)
            {
                try
                {
                    // The address from ReadFirmwareAddress wins. The management query is consulted
                    // only when that comes back empty.
                    string imac = ReadFirmwareAddress();
                    if (imac.Length == 0) imac = string.Empty;
                    if (imac == string.Empty)
                    {
                        ManagementQuery displayDisabled = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(3588));
                        // Walks the query records looking for one whose 3658 property, lowercased,
                        // equals the 3680 text and whose 3692 property is non-empty. That value is
                        // uppercased and has every occurrence of the 3414 string removed.
                        foreach (ManagementRecord rol in displayDisabled.qOVZBu7Yg5())
                        {
                            // Once a value is found, the remaining records are skipped.
                            if (imac != string.Empty) break;
                            // A record whose property access throws is ignored, so one bad record
                            // does not stop the scan.
                            try
                            {

                                if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3658)] != null 
                                    && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3658)].ToString().ToLower() == ResourceStrings.CryptoUtilities.V4A8Uws69(3680) 
                                    && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3692)] != null 
                                    && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3692)].ToString().Length > 0)
                                {
                                    imac = rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3692)].ToString().ToUpper();
                                    imac = imac.Replace(ResourceStrings.CryptoUtilities.V4A8Uws69(3414), "");
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Stored even when empty. An exception before this point leaves reponseHelper
                    // unchanged.
                    reponseHelper = imac;
                }
                catch
                {
                }
                // Set outside the try, so a failed attempt is cached too and never retried.
                codeHelper = true;
            }
            if (reponseHelper == string.Empty) reponseHelper = "";
            return reponseHelper;
        }

        /// <summary>
        /// Tests a value against the digests that ResolveNetworkAddress adds to _AttributeHelper
        /// for each qualifying adapter. Call that method first, or none of its entries will be
        /// there.
        /// </summary>
        internal static bool IsKnownAddress(string mac)
        {
            if (_AttributeHelper.Contains(mac))
            {
                return true;
            }
            return false;
        }

        private static string ResolveNetworkAddress()
        {

            // Cached in the same way as ResolveAdapterAddress. _TagHelper is set after the first
            // attempt whatever its outcome, and every later call returns serverHelper.
            if (!_TagHelper)
            {
                try
                {
                    // ipMac collects the 3962 property of each record whose 3924 property contains
                    // the 3950 text. The 3414 string is removed, as in ResolveAdapterAddress,
                    // before the values are compared with PhysicalAddress strings below.
                    List<string> ipMac = new List<string>();

                    ManagementQuery displayDisabled = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(3716), ResourceStrings.CryptoUtilities.V4A8Uws69(3760), ResourceStrings.CryptoUtilities.V4A8Uws69(3808));
                    foreach (ManagementRecord rol in displayDisabled.qOVZBu7Yg5())
                    {

                        if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3924)] != null 
                            && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3924)].ToString().Contains(ResourceStrings.CryptoUtilities.V4A8Uws69(3950)) 
                            && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3962)] != null)
                        {
                            string macTime = rol[
                                ResourceStrings.CryptoUtilities.V4A8Uws69(3962)].ToString().Replace(ResourceStrings.CryptoUtilities.V4A8Uws69(3414), "");
                            ipMac.Add(macTime);
                        }
                    }

                    // localMac and keyIndex track the best match so far: the adapter with the
                    // smallest IPv4 interface index among those whose address appears in ipMac.
                    string localMac = "";
                    int keyIndex = int.MaxValue;
                    string macAddress = "";
                    // Only Ethernet, FastEthernetFx and FastEthernetT adapters that support IPv4
                    // are considered. Other interface types are skipped entirely and add no
                    // digest.
                    foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                            || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                            || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            //判断网络连接是否支持IPV4
                            if (networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                //获取mac地址
                                string macMac = networkInterface.GetPhysicalAddress().ToString();

                                try
                                {
                                    // Every qualifying adapter contributes a digest to
                                    // _AttributeHelper, whether or not it matches ipMac.
                                    if (macMac != null && macMac.Length > 0)
                                    {
                                        macAddress = "";
                                        //拼接mac的数据
                                        if (macMac.Length > 0)
                                        {
                                            // Splits the address into two-character pairs joined
                                            // by the 1484 string. For example, 001A2B3C4D5E gives
                                            // 00 1A 2B 3C 4D 5E with that string between each
                                            // pair. An odd trailing character is dropped because
                                            // the loop runs Length/2 times.
                                            for (int i = 0; i < macMac.Length / 2; i++)
                                            {
                                                if (i > 0) macAddress += ResourceStrings.CryptoUtilities.V4A8Uws69(1484);
                                                macAddress += macMac.Substring(i * 2, 2);
                                            }
                                            // The joined text is encoded as UTF-16 and passed to
                                            // JWOqDI1ZM. Bytes 3 and 11 of the result, each
                                            // formatted with the 3166 format, form the key. A
                                            // result shorter than 12 bytes throws, and the catch
                                            // below ignores it.
                                            byte[] digestBytes = ResourceStrings.CryptoUtilities.JWOqDI1ZM(Encoding.Unicode.GetBytes(macAddress));
                                            string hash = digestBytes[3].ToString(ResourceStrings.CryptoUtilities.V4A8Uws69(3166));
                                            hash += digestBytes[11].ToString(ResourceStrings.CryptoUtilities.V4A8Uws69(3166));
                                            // The same string is used as both key and value. A
                                            // duplicate key throws on Add, and the surrounding
                                            // catch ignores it.
                                            _AttributeHelper.Add(hash, hash);

                                        }
                                    }
                                }
                                catch { }

                                //MAC所在行的值如果包含ipMac地址
                                if (ipMac.Contains(macMac))
                                {
                                    //得到网路接口对应IPV4属性
                                    IPv4InterfaceProperties ipProperties = networkInterface.GetIPProperties().GetIPv4Properties();
                                    //判断索引
                                    if (ipProperties != null && ipProperties.Index < keyIndex)
                                    {
                                        // The lowest index wins. Because the comparison is strict,
                                        // a tie keeps the adapter seen first.
                                        keyIndex = ipProperties.Index;
                                        localMac = macMac;
                                    }
                                }

                            }
                        }
                    }
                    // macAddress is reused for the chosen adapter and built with the same
                    // pair-and-separator format as the digest input.
                    macAddress = "";
                    if (localMac.Length > 0)
                    {
                        for (int i = 0; i < localMac.Length / 2; i++)
                        {
                            if (i > 0) macAddress += ResourceStrings.CryptoUtilities.V4A8Uws69(1484);
                            macAddress += localMac.Substring(i * 2, 2);
                        }
                        serverHelper = macAddress;
                    }
                    else
                    {
                        // No wired adapter matched the query list, so the fallback through
                        // ReadFirmwareAddress and the second query is used.
                        serverHelper = ResolveAdapterAddress();
                    }
                }
                catch
                {
                    // An exception anywhere in the query or adapter scan also takes the fallback.
                    serverHelper = ResolveAdapterAddress();
                }

                _TagHelper = true;
                if (serverHelper == string.Empty) serverHelper = "";
            }
            return serverHelper;
        }

        /// <summary>
        /// Returns the named property, as text, from the first record that can be read. A failing
        /// query, no records, or properties that throw on every record all yield an empty string.
        /// </summary>
        internal static string QueryFirstValue(string name, string key)
        {

            string value = "";
            try
            {
                ManagementQuery cmdLine = new ManagementQuery(name);
                foreach (ManagementRecord rol in cmdLine.qOVZBu7Yg5())
                {
                    if (value == "")
                    {
                        try
                        {
                            // If reading throws, value stays empty and the loop moves on to the
                            // next record. The first successful read ends the loop, even when it
                            // yields an empty string.
                            value = rol[key].ToString();
                            break;
                        }
                        catch { value = ""; }
                    }
                }

            }
            catch { value = ""; }
            return value;
        }

        /// <summary>
        /// Applies the same first-successful-read rule as QueryFirstValue to results already
        /// fetched, so one query can supply several properties.
        /// </summary>
        internal static string FirstValueOf(ManagementResults licenses, string key)
        {
            string value = "";
            try
            {
                foreach (ManagementRecord rol in licenses)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = rol[key].ToString();
                            break;
                        }
                        catch { value = ""; }
                    }
                }

            }
            catch { value = ""; }
            return value;
        }

        /// <summary>
        /// Exceptions from the query are not caught here; they reach the caller.
        /// </summary>
        internal static ManagementResults RunQuery(string name)
        {
            ManagementQuery cmdLine = new ManagementQuery(name);
            return cmdLine.qOVZBu7Yg5();
        }

        private static string ResolveSystemId()
        {
            // structHelper is set inside the try before the query runs, so a query that throws is
            // still attempted only once.
            if (!structHelper)
            {
                try
                {
                    structHelper = true;
                    ManagementResults emailAddress = RunQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(3986));
                    // Concatenates four properties from the same result set in this fixed order. A
                    // missing property adds nothing, so the length of the combined value depends
                    // on the host.
                    _EventHelper = 
                        FirstValueOf(emailAddress, ResourceStrings.CryptoUtilities.V4A8Uws69(3532)) 
                        + FirstValueOf(emailAddress, ResourceStrings.CryptoUtilities.V4A8Uws69(4010)) 
                        + FirstValueOf(emailAddress, ResourceStrings.CryptoUtilities.V4A8Uws69(4048)) 
                        + FirstValueOf(emailAddress, ResourceStrings.CryptoUtilities.V4A8Uws69(4074));
                }
                catch { _EventHelper = ""; }

            }
            return _EventHelper;
        }


        private static string ResolveRegisteredValue()
        {

            // _PageHelper is set before querying. The result is the 3560 property of the first
            // readable record of the 4092 query, or empty.
            if (!_PageHelper)
            {
                try
                {
                    _PageHelper = true;
                    predicateHelper = QueryFirstValue(ResourceStrings.CryptoUtilities.V4A8Uws69(4092), ResourceStrings.CryptoUtilities.V4A8Uws69(3560));
                }
                catch { predicateHelper = ""; }

            }
            return predicateHelper;
        }

        private static string ResolveProcessorName()
        {
            // Later calls return the cached _AnnotationHelper, which holds the value found on the
            // first call or an empty string.
            if (printerHelper)
            {
                return _AnnotationHelper;
            }


            printerHelper = true;
            _AnnotationHelper = "";
            try
            {
                ArrayList arrayPrinters = new ArrayList();

                ManagementQuery cmdLine = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(4138));
                foreach (ManagementRecord rol in cmdLine.qOVZBu7Yg5())
                {
                    // A record is kept only if its 4200 property exists, and its 4220 property
                    // exists and differs from both the 4250 and 4260 texts.
                    if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)] != null 
                        && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)] != null 
                        && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].ToString() != ResourceStrings.CryptoUtilities.V4A8Uws69(4250) 
                        && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].ToString() != ResourceStrings.CryptoUtilities.V4A8Uws69(4260))
                    {
                        arrayPrinters.Add(rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)].ToString());
                    }
                }

                // The second query runs once, and its results are rescanned for each collected
                // name, in the order the names were collected.
                ManagementQuery ddCmdLine = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(4272));
                ManagementResults licenses = ddCmdLine.qOVZBu7Yg5();
                foreach (string printerName in arrayPrinters)
                {
                    foreach ( ManagementRecord rol in licenses)
                    {
                        if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4342)] != null
                            && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4342)].ToString() == printerName
                            && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3560)] != null) 
                        {
                            object vv = rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3560)];
                            // An empty value, or one starting with character 31, ends the search
                            // for this name only. The break leaves the inner loop, and the next
                            // name is tried.
                            if (vv == null || vv.ToString() == string.Empty || vv.ToString()[0] == Convert.ToChar(31)) break;
                            _AnnotationHelper = vv.ToString().Trim();
                            // The first acceptable value is trimmed, cached and returned at once.
                            return _AnnotationHelper;
                        }
                    }
                }
            }
            catch
            {
                _AnnotationHelper = "";
            }

            // Reached when no name produced a value. _AnnotationHelper is left empty.
            return "";
        }

        /// <summary>
        /// Checks m_ClassHelper, which ResolveProductName fills with one digest per matched record.
        /// Call that method first, or none of its entries will be there.
        /// </summary>
        internal static bool IsKnownHash(string mac)
        {
            if (m_ClassHelper.Contains(mac))
            {
                return true;
            }
            return false;
        }

        private static string ResolveProductName()
        {
            // Cached: customerHelper is set on the first call, and later calls return _ItemHelper,
            // which holds either the chosen value or an empty string.
            if (customerHelper)
            {
                return _ItemHelper;
            }

            customerHelper = true;
            _ItemHelper = "";
            // vv records whether a value has been chosen. It decides between returning _ItemHelper
            // and an empty string.
            bool vv = false;
            try
            {

                ArrayList arrayPrinters = new ArrayList();
                // listMsNumber maps each kept name to its trimmed, non-empty 3560 property. table
                // collects the names that are barred from being chosen.
                Dictionary<string, string> listMsNumber = new Dictionary<string, string>();

                ManagementQuery cmdLine = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(4138));
                Hashtable table = new Hashtable();
                foreach (ManagementRecord rol in cmdLine.qOVZBu7Yg5())
                {
                    if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)] != null 
                        && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)] != null 
                        && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].ToString() != ResourceStrings.CryptoUtilities.V4A8Uws69(4250) 
                        && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].ToString() != ResourceStrings.CryptoUtilities.V4A8Uws69(4260))
                    {
                        // The flag starts true. It is cleared when the 4352 property equals the
                        // 4374 text or, uppercased, contains the 4408 or 4432 text. Names with a
                        // cleared flag and a value go into table.
                        bool epsonPrinter = true;
                        if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4352)] != null 
                            && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4352)].ToString() == ResourceStrings.CryptoUtilities.V4A8Uws69(4374)) epsonPrinter = false;
                        else if (epsonPrinter && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4352)] != null)
                        {
                            string cmdLineCus = rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4352)].ToString().ToUpper();
                            if (cmdLineCus.IndexOf(ResourceStrings.CryptoUtilities.V4A8Uws69(4408)) >= 0 
                                || cmdLineCus.IndexOf(ResourceStrings.CryptoUtilities.V4A8Uws69(4432)) >= 0) epsonPrinter = false;

                        }

                        // Every kept name is listed, even one without a value. Only names with a
                        // value get a listMsNumber entry, so the ContainsKey check below skips the
                        // others.
                        arrayPrinters.Add(rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)].ToString());
                        if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3560)] != null 
                            && rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3560)].ToString().Trim().Length > 0)
                        {
                            // Indexer assignment lets a repeated name overwrite its earlier value
                            // instead of throwing.
                            listMsNumber[rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)].ToString()] = rol[ResourceStrings.CryptoUtilities.V4A8Uws69(3560)].ToString().Trim();
                            if (!epsonPrinter)
                            {
                                table.Add(rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)].ToString(), rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4200)].ToString());
                            }
                        }
                    }
                }


                ManagementQuery ddCmdLine = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(4272));
                ManagementResults licenses = ddCmdLine.qOVZBu7Yg5();
                // Names are visited in collection order. Each record of the second query whose
                // 4342 property equals a name that has a value adds a digest. The first such name
                // not in table becomes _ItemHelper.
                foreach (string name in arrayPrinters)
                {
                    foreach (ManagementRecord rol in licenses)
                    {
                        if (rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4342)] != null)
                        {
                            string product = rol[ResourceStrings.CryptoUtilities.V4A8Uws69(4342)].ToString();
                            if (product == name
                                 && listMsNumber.ContainsKey(product))
                            {
                                // The digest is built as in ResolveNetworkAddress: UTF-16 bytes
                                // through JWOqDI1ZM, then bytes 3 and 11 formatted with the 3166
                                // format.
                                byte[] digestBytes = ResourceStrings.CryptoUtilities.JWOqDI1ZM(Encoding.Unicode.GetBytes(listMsNumber[product]));
                                string hash = digestBytes[3].ToString(ResourceStrings.CryptoUtilities.V4A8Uws69(3166));
                                hash += digestBytes[11].ToString(ResourceStrings.CryptoUtilities.V4A8Uws69(3166));
                                m_ClassHelper.Add(hash, hash);
                                // Only the first eligible match is kept. Later matches still add
                                // their digests to m_ClassHelper.
                                if (!vv && !table.ContainsKey(product))
                                {
                                    vv = true;
                                    _ItemHelper = listMsNumber[product];
                                }
                            }
                        }
                    }
                }


            }
            catch
            {
            }

            // Returns empty when nothing matched or every matched name was in table, even though
            // digests may already have been recorded.
            if (vv) return _ItemHelper;
            else return "";
        }

        private static string ResolveExecutableName()
        {
            // Cached: _ProxyHelper is set before the scan, so the 4138 query runs at most once.
            if (!_ProxyHelper)
            {
                _ProxyHelper = true;
                try
                {
                    string fullName = string.Empty;

                    ManagementQuery printerCmdLine = new ManagementQuery(ResourceStrings.CryptoUtilities.V4A8Uws69(4138));
                    foreach (ManagementRecord rol in printerCmdLine.qOVZBu7Yg5())
                    {
                        try
                        {
                            if (fullName == string.Empty && rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4454)] != null 
                                && rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4454)].fDMZQUO0qP() != null)
                            {
                                // The 4454 property value, read through fDMZQUO0qP, is taken as
                                // text. Any of the three checks below can clear it, which sends
                                // the loop on to the next record.
                                fullName = rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4454)].fDMZQUO0qP().ToString();
                                if (fullName.Length > 0 && fullName.IndexOf(ResourceStrings.CryptoUtilities.V4A8Uws69(4480)) >= 0)
                                {
                                    fullName = "";
                                }
                                if (rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)] != null 
                                    && rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].fDMZQUO0qP() != null)
                                {
                                    if (rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].fDMZQUO0qP().ToString() == ResourceStrings.CryptoUtilities.V4A8Uws69(4250))
                                    {
                                        fullName = "";
                                    }
                                    if (rol.Properties[ResourceStrings.CryptoUtilities.V4A8Uws69(4220)].fDMZQUO0qP().ToString() == ResourceStrings.CryptoUtilities.V4A8Uws69(4260))
                                    {
                                        fullName = "";
                                    }
                                }

                                // A non-empty value ends the loop. An empty one keeps fullName
                                // empty so that the next record is tested.
                                if (fullName.Length == 0) fullName = string.Empty;
                                else break;
                            }
                        }
                        catch { }
                    }

                    if (fullName == string.Empty) fullName = "";
                    _ConsumerHelper = fullName;
                    if (_ConsumerHelper.Length > 0)
                    {
                        // Only the part after the last backslash is kept; for example, A\B\C gives
                        // C. A value with no backslash is kept whole.
                        string[] strs = _ConsumerHelper.Split('\\');
                        _ConsumerHelper = strs[strs.Length - 1];
                    }
                }
                catch
                {
                    _ConsumerHelper = "";
                }

            }
            return _ConsumerHelper;
        }
        /// <summary>
        /// Calls GetAdaptersInfo into an unmanaged buffer sized for one FirmwareBuffer and formats
        /// the address bytes of the first adapter returned. Errors and exceptions leave the result
        /// empty.
        /// </summary>
        internal static string ReadFirmwareAddress()
        {
            string fullName = string.Empty;
            try
            {
                Int64 inLen = Marshal.SizeOf(typeof(FirmwareBuffer));
                IntPtr inPtr = Marshal.AllocHGlobal(new IntPtr(inLen));
                int aiRet = GetAdaptersInfo(inPtr, ref inLen);
                // 111 is ERROR_BUFFER_OVERFLOW. The first call wrote the size it needs into inLen,
                // so the buffer is reallocated to that size and the call is made once more.
                if (aiRet == 111)
                {
                    inPtr = Marshal.ReAllocHGlobal(inPtr, new IntPtr(inLen));
                    aiRet = GetAdaptersInfo(inPtr, ref inLen);
                }
                if (aiRet == 0)
                {
                    FirmwareBuffer pAdapter = (FirmwareBuffer)Marshal.PtrToStructure(inPtr, typeof(FirmwareBuffer));
                    // m_TaskDispatcher sets how many bytes of descriptorDispatcher to format. Each
                    // byte uses the 3166 format, and they are appended in order. Only the first
                    // adapter's structure is read.
                    for (int i = 0; i < (long)pAdapter.m_TaskDispatcher; i++)
                    {
                        fullName += pAdapter.descriptorDispatcher[i].ToString(ResourceStrings.CryptoUtilities.V4A8Uws69(3166));
                    }
                    // The buffer is released on both the success branch and the failure branch.
                    Marshal.FreeHGlobal(inPtr);
                }
                else
                {
                    Marshal.FreeHGlobal(inPtr);
                }

            }
            catch { }
            if (fullName == string.Empty) fullName = "";
            return fullName;
        }

        /// <summary>
        /// 有关客户端上相关的context类，旨在实现为远程调用.
        /// </summary>
        internal partial class CryptoService : IDisposable
        {

            // 该服务的名称.
            private string _CreatorHelper;
            // 该服务的端口.
            private int m_AttrHelper;

            // 这是IPC 通道.
            private RemoteConnection m_StubHelper;

            private bool taskHelper;

            // 收到服务端数据时的事件.
            public event EventHandler<AddressFoundArgs> MessageReceived;

            /// <summary>
            /// 连接器的构造函数.
            /// </summary>
            public CryptoService(string name, int port)
            {
                // 初始化内部数据..
                _CreatorHelper = name;
                // No connection is opened here. The first SendWithRetry, TrySend or Connect call
                // creates it.
                m_AttrHelper = port;
                m_StubHelper = null;

            }


            /// <summary>
            /// 发送synchronous请求到服务器，并等待来自服务器的回答.
            /// </summary>
            /// <returns>The result of the remote procedure call if succeeded, NULL otherwise.</returns>
            public byte[] SendWithRetry(byte[] data, int timeout)
            {
                // A missing connection is created and opened with the stored name and port. If
                // opening throws, null is returned and the unopened object stays in m_StubHelper.
                // A later call then goes straight to sending, and a failure there leads to the
                // reconnect path.
                if (m_StubHelper == null)
                {
                    m_StubHelper = new RemoteConnection();

                    try
                    {
                        m_StubHelper.pYlEDfBjPn(_CreatorHelper, m_AttrHelper);
                    }
                    catch
                    {
                        return null;
                    }

                    // The handler is attached only after a successful open, so each
                    // RemoteConnection gets it once.
                    m_StubHelper.VilE3g48WJ += OnConnectionEvent;
                }

                if (m_StubHelper != null)
                {
                    try
                    {
                        // A null reply is returned as null without a retry. Only an exception
                        // triggers the reconnect below.
                        AddressFoundArgs unit = m_StubHelper.G2xEaQ4n34(data, timeout);

                        if (unit == null)
                            return null;
                        else
                        {
                            return unit.DFiPTLS5MQ();
                        }

                    }
                    catch
                    {
                        try
                        {
                            // Errors while closing are ignored. Clearing m_StubHelper lets the
                            // next block open a fresh connection.
                            m_StubHelper.M2hEGIj5YJ();
                        }
                        catch
                        {

                        }

                        m_StubHelper = null;
                    }
                }

                // Second and last attempt, on a new connection with the same data and timeout.
                // Failure to open returns null immediately.
                if (m_StubHelper == null)
                {
                    m_StubHelper = new RemoteConnection();

                    try
                    {
                        m_StubHelper.pYlEDfBjPn(_CreatorHelper, m_AttrHelper);
                    }
                    catch
                    {
                        return null;
                    }

                    m_StubHelper.VilE3g48WJ += OnConnectionEvent;

                    try
                    {
                        AddressFoundArgs unit = m_StubHelper.G2xEaQ4n34(data, timeout);

                        if (unit == null)
                            return null;
                        else
                        {
                            return unit.DFiPTLS5MQ();
                        }

                    }
                    catch
                    {
                    }
                }

                // Reached only when the retry's send threw. The connection is closed and cleared
                // so the next call starts over.
                if (m_StubHelper != null)
                {
                    try
                    {
                        m_StubHelper.M2hEGIj5YJ();
                    }
                    catch
                    {

                    }

                    m_StubHelper = null;
                }
                return null;

            }
            /// <summary>
            /// Send new data to the server.
            /// </summary>
            public bool TrySend(byte[] data)
            {
                // Follows the same open, send, reconnect and retry sequence as SendWithRetry. Here
                // W4nEvOd1J0 sends without waiting for a reply, and true means a send completed
                // without an exception.
                if (m_StubHelper == null)
                {
                    m_StubHelper = new RemoteConnection();

                    try
                    {
                        m_StubHelper.pYlEDfBjPn(_CreatorHelper, m_AttrHelper);
                    }
                    catch
                    {
                        return false;
                    }

                    m_StubHelper.VilE3g48WJ += OnConnectionEvent;
                }
                if (m_StubHelper != null)
                {
                    try
                    {
                        m_StubHelper.W4nEvOd1J0(data);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            m_StubHelper.M2hEGIj5YJ();
                        }
                        catch
                        {

                        }

                        m_StubHelper = null;
                    }

                }

                if (m_StubHelper == null)
                {
                    m_StubHelper = new RemoteConnection();

                    try
                    {
                        m_StubHelper.pYlEDfBjPn(_CreatorHelper, m_AttrHelper);
                    }
                    catch
                    {
                        return false;
                    }

                    m_StubHelper.VilE3g48WJ += OnConnectionEvent;

                    try
                    {
                        m_StubHelper.W4nEvOd1J0(data);
                        return true;
                    }
                    catch
                    {
                    }
                }

                // Both attempts failed, so the connection is closed and cleared and false is
                // reported.
                if (m_StubHelper != null)
                {
                    try
                    {
                        m_StubHelper.M2hEGIj5YJ();
                    }
                    catch
                    {

                    }

                    m_StubHelper = null;
                }
                return false;
            }

            // Invoke the data process event.
            private void OnConnectionEvent(object sender, AddressFoundArgs e)
            {
                // Re-raises data from the current connection with this service as the sender. With
                // no subscribers, nothing happens.
                if (MessageReceived != null)
                {
                    MessageReceived.Invoke(this, e);
                }
            }

            // Connect to the server.
            public void Connect()
            {
                // Creates and opens a connection only when none exists. Unlike the send methods,
                // it stores the value returned by the open call. Failures are swallowed and
                // m_StubHelper stays null, so callers learn about problems only from later sends.
                if (m_StubHelper == null)
                {
                    try
                    {
                        // Create IPC channel.
                        m_StubHelper = new RemoteConnection().pYlEDfBjPn(_CreatorHelper, m_AttrHelper);
                        m_StubHelper.VilE3g48WJ += OnConnectionEvent;
                    }
                    catch
                    {

                    }
                }
            }

            // read data synchronously
            private AddressFoundArgs GetResponseById(int id)
            {

                // Reads by id from an existing connection only. It never connects, and a missing
                // connection or any error yields null.
                if (m_StubHelper != null)
                {
                    try
                    {
                        return m_StubHelper.fK5E70dxqT(id);
                    }
                    catch
                    {

                    }
                }
                return null;
            }
            // Retrieve the data from the target service synchronously.
            // return null in case of communication problems.
            private AddressFoundArgs SendRequest(byte[] data, int timeout)
            {

                // Makes a single attempt with no connect and no retry. Errors give null, and
                // unlike SendWithRetry, the connection is left in place.
                if (m_StubHelper != null)
                {
                    try
                    {
                        return m_StubHelper.G2xEaQ4n34(data, timeout);
                    }
                    catch
                    {
                    }

                }
                return null;
            }
            // Disconnect from the target service.
            public void Disconnect()
            {

                // Errors while closing are ignored and the field is cleared, so a later send or
                // Connect opens a new connection.
                if (m_StubHelper != null)
                {
                    try
                    {
                        m_StubHelper.M2hEGIj5YJ();
                    }
                    catch
                    {

                    }

                    m_StubHelper = null;
                }
            }
        }
    }
}
