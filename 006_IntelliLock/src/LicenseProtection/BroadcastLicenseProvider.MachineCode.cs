/*
 * Produces a machine code of six four-character hex segments joined by asterisks, in the fixed
 * order os, cpu, mac, bios, disk, registry, so a full code is 6×4+5 = 29 characters.
 * GetMachineCode fills each enabled segment from two bytes of TransformBytes applied to the UTF-16
 * bytes of a hardware value, while BuildLicenseKey copies enabled segments out of an existing
 * code. In both methods a disabled segment is derived from the text built so far, using the same
 * byte indexes, so for the same preceding segments the two give the same filler. On macOS both
 * hand off to GetMacOsMachineCode.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace LicenseProtection
{
    /// <summary>
    /// WinForm控件使用，定义设计时Licesnse方式验证
    /// </summary>
    partial class BroadcastLicenseProvider : LicenseProvider
    {
        /// <summary>
        ///  获取机器码，以星号为分割，根据启用的策略返回机器码
        /// </summary>
        /// <param name="machineCode">机器码</param>
        /// <param name="cpu">是否启用CPU策略</param>
        /// <param name="mac">是否启用Mac地址策略</param>
        /// <param name="bios">是否启用BIOS策略</param>
        /// <param name="disk">是否启用Disk策略</param>
        /// <param name="os">是否启用OS策略</param>
        /// <param name="registry">是否启用Registry策略</param>
        internal static string BuildLicenseKey(string machineCode, bool cpu, bool mac, bool bios, bool disk, bool os, bool registry)
        {
            // On macOS the machineCode argument is ignored and the result comes from
            // GetMacOsMachineCode with the stored strategy flag passed as true.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return GetMacOsMachineCode(cpu, mac, bios, disk, os, registry, true);
            }
            string result = "";
            if (os)
            {
                // Segments sit at offsets 0, 5, 10, 15, 20 and 25, each four characters long, so
                // an enabled flag needs machineCode to reach its offset plus four; a shorter
                // string makes Substring throw ArgumentOutOfRangeException.
                result = machineCode.Substring(0, 4) + "*";
            }
            else
            {
                // A disabled os segment is the literal 0000, the only filler not computed from
                // earlier text.
                result = "0000*";
            }
            if (cpu)
            {
                result = result + machineCode.Substring(5, 4) + "*";
            }
            else
            {
                // The filler depends only on the prefix built so far; for example, with os enabled
                // and cpu disabled, the five-character prefix "ABCD*" is encoded as 10 UTF-16
                // bytes before TransformBytes, and bytes 6 and 7 of the result become the segment.
                // The order of the steps matters, since each later filler reads every earlier
                // segment.
                byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                // X2 formats each byte as two uppercase hex digits, so two bytes make one
                // four-character segment.
                result += bytes[6].ToString("X2");
                result = result + bytes[7].ToString("X2") + "*";
            }
            if (mac)
            {
                result = result + machineCode.Substring(10, 4) + "*";
            }
            else
            {
                byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                result += bytes[15].ToString("X2");
                result = result + bytes[7].ToString("X2") + "*";
            }
            if (bios)
            {
                result = result + machineCode.Substring(15, 4) + "*";
            }
            else
            {
                byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                result += bytes[2].ToString("X2");
                result = result + bytes[14].ToString("X2") + "*";
            }
            if (disk)
            {
                result = result + machineCode.Substring(20, 4) + "*";
            }
            else
            {
                byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                result += bytes[1].ToString("X2");
                result = result + bytes[9].ToString("X2") + "*";
            }
            if (registry)
            {
                // The last segment has no trailing asterisk, which gives five separators in total.
                result += machineCode.Substring(25, 4);
            }
            else
            {
                byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                result += bytes[6].ToString("X2");
                result += bytes[8].ToString("X2");
            }
            return result;
        }

         /// <summary>
        /// 获取机器码，以星号分割，返回启用硬件信息采集对应的机器码
        /// </summary>
        /// <param name="cpu">是否启用CPU策略</param>
        /// <param name="mac">是否启用Mac地址策略</param>
        /// <param name="bios">是否启用BIOS策略</param>
        /// <param name="disk">是否启用Disk策略</param>
        /// <param name="os">是否启用OS策略</param>
        /// <param name="registry">是否启用Registry策略</param>
        internal static string GetMachineCode(bool cpu, bool mac, bool bios, bool disk, bool os, bool registry, bool useStoredStrategy)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return GetMacOsMachineCode(cpu, mac, bios, disk, os, registry, true);
            }

            // The lock is held for the whole computation, so calls that lock on the same
            // propertyValue object run one at a time.
            lock (propertyValue)
            {
                // A stored strategy value is used only when it has at least 29 characters, the
                // length of a complete six-segment code.
                if (useStoredStrategy && _StrategyValue != null)
                {
                    if (_StrategyValue.Length >= 29)
                    {
                        BuildLicenseKey(_StrategyValue, cpu, mac, bios, disk, os, registry);
                    }
                }
                string result = "";
                if (os)
                {
                    // Each enabled segment takes bytes 3 and 11 of TransformBytes over the UTF-16
                    // bytes of its hardware value, here the value from GetProcessorId.
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetProcessorId()));
                    result = bytes[3].ToString("X2");
                    result = result + bytes[11].ToString("X2") + "*";
                }
                else
                {
                    result = "0000*";
                }
                if (cpu)
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetCpuId()));
                    result += bytes[3].ToString("X2");
                    result = result + bytes[11].ToString("X2") + "*";
                }
                else
                {
                    // This branch uses the same indexes as the matching branch of BuildLicenseKey,
                    // so a disabled segment here equals the one BuildLicenseKey recomputes for the
                    // same prefix.
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                    result += bytes[6].ToString("X2");
                    result = result + bytes[7].ToString("X2") + "*";
                }
                if (mac)
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetMacAddress()));
                    result += bytes[3].ToString("X2");
                    result = result + bytes[11].ToString("X2") + "*";
                }
                else
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                    result += bytes[15].ToString("X2");
                    result = result + bytes[7].ToString("X2") + "*";
                }
                if (bios)
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetBiosSerial()));
                    result += bytes[3].ToString("X2");
                    result = result + bytes[11].ToString("X2") + "*";
                }
                else
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                    result += bytes[2].ToString("X2");
                    result = result + bytes[14].ToString("X2") + "*";
                }
                if (disk)
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetPrimaryAdapterAddress()));
                    result += bytes[3].ToString("X2");
                    result = result + bytes[11].ToString("X2") + "*";
                }
                else
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                    result += bytes[1].ToString("X2");
                    result = result + bytes[9].ToString("X2") + "*";
                }
                if (registry)
                {
                    // As in BuildLicenseKey, the registry segment is appended without an asterisk.
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetRegistryValue()));
                    result += bytes[3].ToString("X2");
                    result += bytes[11].ToString("X2");
                }
                else
                {
                    byte[] bytes = StringLookup.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(result));
                    result += bytes[6].ToString("X2");
                    result += bytes[8].ToString("X2");
                }
                // The result is returned inside the lock block, and the lock is released as
                // control leaves it.
                return result;
            }
        }
    }
}
