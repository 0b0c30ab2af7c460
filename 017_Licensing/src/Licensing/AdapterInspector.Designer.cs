namespace Licensing
{
    internal partial class AdapterInspector : System.ComponentModel.LicenseProvider
    {
        internal static string GetLicenseKey(bool includePrimary, bool includeNetwork, bool includeProcessor, bool includeFallback, bool includeBoard, bool includeDisk, bool useCache)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return BuildMachineKey(includePrimary, includeNetwork, includeProcessor, includeFallback, includeBoard, includeDisk, true);
            }
            lock (m_PublisherVisitor)
            {
                if (useCache && roleVisitor != null && roleVisitor.Length >= 29)
                {
                    return FormatKey(roleVisitor, includePrimary, includeNetwork, includeProcessor, includeFallback, includeBoard, includeDisk);
                }
                string key = "";
                if (includeBoard)
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryBoardSerial()));
                    key = hash[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    key = StringTable.CodeHelpers.Lookup(2082);
                }
                if (includePrimary)
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryPrimaryWmiValue()));
                    key += hash[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[7].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeNetwork)
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryMacAddress()));
                    key += hash[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[15].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[7].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeProcessor)
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryProcessorIds()));
                    key += hash[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[2].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[14].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeFallback)
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryFallbackId()));
                    key += hash[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[1].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[9].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeDisk)
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryDiskSerial()));
                    key += hash[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[11].ToString(StringTable.CodeHelpers.Lookup(2074));
                }
                else
                {
                    byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(StringTable.CodeHelpers.Lookup(2074));
                    key += hash[8].ToString(StringTable.CodeHelpers.Lookup(2074));
                }
                return key;
            }
        }

        internal static string FormatKey(string storedKey, bool includePrimary, bool includeNetwork, bool includeProcessor, bool includeFallback, bool includeBoard, bool includeDisk)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return BuildMachineKey(includePrimary, includeNetwork, includeProcessor, includeFallback, includeBoard, includeDisk, true);
            }
            string @as = "";
            if (includeBoard)
            {
                @as = storedKey.Substring(0, 4) + StringTable.CodeHelpers.Lookup(104);
            }
            else
            {
                @as = StringTable.CodeHelpers.Lookup(2082);
            }
            if (includePrimary)
            {
                @as += storedKey.Substring(5, 4) + StringTable.CodeHelpers.Lookup(104);
            }
            else
            {
                byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(@as));
                @as += hash[6].ToString(StringTable.CodeHelpers.Lookup(2074));
                @as += hash[7].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
            }
            if (includeNetwork)
            {
                @as += storedKey.Substring(10, 4) + StringTable.CodeHelpers.Lookup(104);
            }
            else
            {
                byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(@as));
                @as += hash[15].ToString(StringTable.CodeHelpers.Lookup(2074));
                @as += hash[7].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
            }
            if (includeProcessor)
            {
                @as += storedKey.Substring(15, 4) + StringTable.CodeHelpers.Lookup(104);
            }
            else
            {
                byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(@as));
                @as += hash[2].ToString(StringTable.CodeHelpers.Lookup(2074));
                @as += hash[14].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
            }
            if (includeFallback)
            {
                @as += storedKey.Substring(20, 4) + StringTable.CodeHelpers.Lookup(104);
            }
            else
            {
                byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(@as));
                @as += hash[1].ToString(StringTable.CodeHelpers.Lookup(2074));
                @as += hash[9].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
            }
            if (includeDisk)
            {
                @as += storedKey.Substring(25, 4);
            }
            else
            {
                byte[] hash = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(@as));
                @as += hash[6].ToString(StringTable.CodeHelpers.Lookup(2074));
                @as += hash[8].ToString(StringTable.CodeHelpers.Lookup(2074));
            }
            return @as;
        }

        internal static string ComputeLicenseKey(bool includePrimary, bool includeNetwork, bool includeProcessor, bool includeFallback, bool includeBoard, bool includeDisk, bool useCache)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return BuildMachineKey(includePrimary, includeNetwork, includeProcessor, includeFallback, includeBoard, includeDisk, true);
            }
            lock (m_PublisherVisitor)
            {
                if (useCache && m_RuleVisitor != null && m_RuleVisitor.Length >= 29)
                {
                    return FormatKey(m_RuleVisitor, includePrimary, includeNetwork, includeProcessor, includeFallback, includeBoard, includeDisk);
                }
                string dl = "";
                if (includeBoard)
                {
                    byte[] dm = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryBoardSerial()));
                    dl = dm[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dm[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    dl = StringTable.CodeHelpers.Lookup(2082);
                }
                if (includePrimary)
                {
                    byte[] dn = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryPrimaryWmiValue()));
                    dl += dn[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dn[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] @do = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(dl));
                    dl += @do[6].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += @do[7].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeNetwork)
                {
                    byte[] dp = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(ComputeNetworkId()));
                    dl += dp[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dp[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] dq = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(dl));
                    dl += dq[15].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dq[7].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeProcessor)
                {
                    byte[] dr = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryProcessorIds()));
                    dl += dr[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dr[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] ds = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(dl));
                    dl += ds[2].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += ds[14].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeFallback)
                {
                    byte[] dt = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(ResolveKey()));
                    dl += dt[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dt[11].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                else
                {
                    byte[] du = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(dl));
                    dl += du[1].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += du[9].ToString(StringTable.CodeHelpers.Lookup(2074)) + StringTable.CodeHelpers.Lookup(104);
                }
                if (includeDisk)
                {
                    byte[] dv = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(QueryDiskSerial()));
                    dl += dv[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dv[11].ToString(StringTable.CodeHelpers.Lookup(2074));
                }
                else
                {
                    byte[] dw = StringTable.CodeHelpers.HashBytes(System.Text.Encoding.Unicode.GetBytes(dl));
                    dl += dw[6].ToString(StringTable.CodeHelpers.Lookup(2074));
                    dl += dw[8].ToString(StringTable.CodeHelpers.Lookup(2074));
                }
                return dl;
            }
        }
    }
}
