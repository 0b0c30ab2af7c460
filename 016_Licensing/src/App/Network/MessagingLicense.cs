/*
 * Finds and stores copies of a serialized license under one file name in several places: the
 * owning assembly's folder, a subfolder of the user's Documents, matching folders on drives that
 * pass two encoded checks, and a file under the common application data folder. Each load step
 * deserializes a candidate and keeps it only if the ref settings is still null or the candidate
 * has a larger m_IssuerModel, so the copy with the highest m_IssuerModel wins and ties keep the
 * earlier one. Saving serializes the same settings to each of those places. Every location sits in
 * its own try with an empty catch, so a failure in one place never stops the rest.
 */
namespace App.Network
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;

    partial class MessagingLicense : LicenseProvider
    {
        /// <summary>
        /// Searches the assembly folder first, then Documents, then each qualifying drive, merging
        /// each copy found into settings; fileName overrides the default name only when it is
        /// non-empty.
        /// </summary>
        internal static void LoadLicense(ref MessagingLicense.ServiceSettings settings, Type ownerType, string fileName)
        {
            string licenseName = _CustomerDecorator;
            if (fileName != null && fileName.Length > 0)
            {
                licenseName = fileName;
            }
            try
            {
                // An empty Location skips the assembly-folder copy.
                if (ownerType.Assembly.Location.ToString().Length > 0 && File.Exists(ownerType.Assembly.Location.ToString()))
                {
                    MessagingLicense.ServiceSettings candidate = new MessagingLicense.ServiceSettings();
                    string content = ReadLicenseFromDirectory(Path.GetDirectoryName(ownerType.Assembly.Location.ToString()), licenseName);
                    if (content != null && content.Length > 0)
                    {
                        candidate.Deserialize(content, _MethodDecorator, structDecorator);
                        if (settings == null)
                        {
                            settings = candidate;
                        }
                        // Runs right after the null check, so a candidate just taken is compared
                        // with itself and stays.
                        if (candidate.m_IssuerModel > settings.m_IssuerModel)
                        {
                            settings = candidate;
                        }
                    }
                }
            }
            catch
            {
            }
            try
            {
                // Derives the first search letter from the name's first byte. For "L" (76 = 0x4C),
                // 76 is over 26 and becomes 76 & 0x0F = 12, then 12 + 64 = 76, so the search
                // starts after 'L'. An empty name makes this index throw, and the catch then skips
                // the Documents and drive search.
                int startLetter = Encoding.UTF8.GetBytes(licenseName)[0];
                startLetter &= 0xff;
                if (startLetter > 26)
                {
                    startLetter &= 0x0f;
                }
                startLetter += 64;
                LoadFromDirectories(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), licenseName, startLetter, ref settings);
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    try
                    {
                        // Both checks compare against encoded strings, and either check throwing
                        // only skips that drive.
                        if (drive.IsReady && drive.DriveFormat == LicenseResources.CryptoResources.DecryptString(340))
                        {
                            if (drive.DriveType.ToString().ToUpper() == LicenseResources.CryptoResources.DecryptString(352))
                            {
                                LoadFromDirectories(drive.Name, licenseName, startLetter, ref settings);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Tries up to 26 letters, each followed by an encoded suffix, as directory search patterns
        /// under rootPath. It reads a license from the first directory that matches, then stops
        /// whether or not that read succeeds.
        /// </summary>
        private static void LoadFromDirectories(string rootPath, string licenseName, int startLetter, ref MessagingLicense.ServiceSettings settings)
        {
            try
            {
                byte letter = (byte)startLetter;
                for (int attempt = 0; attempt < 26; attempt++)
                {
                    // The increment comes before use, so startLetter itself is tried last. Start
                    // 76 gives 77 'M' through 90 'Z', wraps to 65 'A' and ends on 76 'L', which
                    // covers every letter once.
                    letter++;
                    if (letter > 90)
                    {
                        letter = 65;
                    }
                    // If rootPath is missing or unreadable this throws, and the outer catch ends
                    // the whole search.
                    string[] directories = Directory.GetDirectories(rootPath, Encoding.ASCII.GetString(new byte[] { letter }) + LicenseResources.CryptoResources.DecryptString(366));
                    if (directories != null && directories.Length > 0)
                    {
                        try
                        {
                            MessagingLicense.ServiceSettings candidate = new MessagingLicense.ServiceSettings();
                            string content = ReadLicenseFromDirectory(directories[0], licenseName);
                            if (content != null && content.Length > 0)
                            {
                                candidate.Deserialize(content, _MethodDecorator, structDecorator);
                                if (settings == null)
                                {
                                    settings = candidate;
                                }
                                if (candidate.m_IssuerModel > settings.m_IssuerModel)
                                {
                                    settings = candidate;
                                }
                            }
                            // Breaks even when the content is empty, so later letters are never
                            // tried once a directory matches.
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Always loads the primary name. The secondary name can replace it only with a larger
        /// m_IssuerModel.
        /// </summary>
        internal static void LoadLicenseFiles(ref MessagingLicense.ServiceSettings settings, string folderName, bool includeSecondary)
        {
            LoadFromAppData(ref settings, folderName, _CustomerDecorator);
            if (includeSecondary)
            {
                LoadFromAppData(ref settings, folderName, codeDecorator);
            }
        }
        /// <summary>
        /// A null folderName falls back to the default folder string. The path is plain
        /// concatenation, so folder must supply its own separators.
        /// </summary>
        internal static void LoadFromAppData(ref MessagingLicense.ServiceSettings settings, string folderName, string fileName)
        {
            try
            {
                string folder = MessagingLicense.EncodedStringTable.m_IdentifierModel;
                if (folderName != null)
                {
                    folder = folderName;
                }
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + folder + fileName))
                {
                    MessagingLicense.ServiceSettings candidate = new MessagingLicense.ServiceSettings();
                    // The file bytes are decoded as UTF-16 little-endian, which matches how
                    // SaveLicense writes them.
                    candidate.Deserialize(Encoding.Unicode.GetString(ReadFileBytes(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + folder + fileName)), _MethodDecorator, structDecorator);
                    if (settings == null)
                    {
                        settings = candidate;
                    }
                    if (candidate.m_IssuerModel > settings.m_IssuerModel)
                    {
                        settings = candidate;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the serialized settings to the same places LoadLicense reads. The common
        /// application data copy always uses the default folder, not a caller folder. A null
        /// settings makes each Serialize call throw inside its try, so nothing is written.
        /// </summary>
        internal static void SaveLicense(ref MessagingLicense.ServiceSettings settings, Type ownerType, bool includeSecondary, string fileName)
        {
            string licenseName = _CustomerDecorator;
            if (fileName != null && fileName.Length > 0)
            {
                licenseName = fileName;
            }
            try
            {
                if (ownerType.Assembly.Location.ToString().Length > 0 && File.Exists(ownerType.Assembly.Location.ToString()))
                {
                    WriteLicenseToDirectory(Path.GetDirectoryName(ownerType.Assembly.Location.ToString()), licenseName, settings.Serialize(_MethodDecorator, structDecorator));
                }
            }
            catch
            {
            }
            try
            {
                // Uses the same letter derivation as LoadLicense, so saving and loading pick the
                // same directory first.
                int startLetter = Encoding.UTF8.GetBytes(licenseName)[0];
                startLetter &= 0xff;
                if (startLetter > 26)
                {
                    startLetter &= 0x0f;
                }
                startLetter += 64;
                // Serialized once here and shared by the Documents and drive writes.
                string content = settings.Serialize(_MethodDecorator, structDecorator);
                SaveToDirectories(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), licenseName, content, startLetter);
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    try
                    {
                        if (drive.IsReady && drive.DriveFormat == LicenseResources.CryptoResources.DecryptString(340))
                        {
                            if (drive.DriveType.ToString().ToUpper() == LicenseResources.CryptoResources.DecryptString(352))
                            {
                                SaveToDirectories(drive.Name, licenseName, content, startLetter);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            try
            {
                // FileMode.Create truncates any existing file, so the old copy is replaced rather
                // than merged.
                FileStream stream = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + MessagingLicense.EncodedStringTable.m_IdentifierModel + licenseName, FileMode.Create, FileAccess.ReadWrite);
                // Written as UTF-16 so that LoadFromAppData can decode it with Encoding.Unicode.
                byte[] data = Encoding.Unicode.GetBytes(settings.Serialize(_MethodDecorator, structDecorator));
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Uses the same letter order as LoadFromDirectories. Unlike loading, a failed write moves
        /// on to the next matching letter, and only a successful write stops the loop.
        /// </summary>
        private static void SaveToDirectories(string rootPath, string licenseName, string content, int startLetter)
        {
            try
            {
                byte letter = (byte)startLetter;
                for (int attempt = 0; attempt < 26; attempt++)
                {
                    letter++;
                    if (letter > 90)
                    {
                        letter = 65;
                    }
                    string[] directories = Directory.GetDirectories(rootPath, Encoding.ASCII.GetString(new byte[] { letter }) + LicenseResources.CryptoResources.DecryptString(366));
                    if (directories != null && directories.Length > 0)
                    {
                        try
                        {
                            WriteLicenseToDirectory(directories[0], licenseName, content);
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
