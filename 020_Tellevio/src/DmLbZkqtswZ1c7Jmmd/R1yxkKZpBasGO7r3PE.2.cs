using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using MFB93gyQDlJJFtLYO8;
using IntelliLock.Licensing;

namespace DmLbZkqtswZ1c7Jmmd
{
    internal partial class R1yxkKZpBasGO7r3PE : LicenseProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.ComponentModel.License cOTekmOVQs(LicenseContext context, System.Type type, object instance, bool reserved, bool checkFile, bool createRequest, bool verifyRequest, string requestKey, string licensePath, byte[] licenseBytes, bool checkOnly, bool verifySignature, bool readSignedData)
        {
            if (!checkOnly)
            {
                _ = EvaluationMonitor.consumerMethod;
                EvaluationMonitor.consumerMethod = true;
                NcUeiTu9Tg(false);
                if (!(checkFile | createRequest | verifyRequest | verifySignature | readSignedData))
                {
                    try
                    {
                        WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
                        if (m_AdapterClass[type.Assembly.FullName] != null)
                        {
                            if (!(bool)m_TokenizerClass[type.Assembly.FullName])
                                return null;
                            return (KFIlCErvxXe4ZLjm56)m_AdapterClass[type.Assembly.FullName];
                        }
                        if (m_AdapterClass[typeof(R1yxkKZpBasGO7r3PE).Assembly.FullName] != null)
                        {
                            AssemblyName[] references = typeof(R1yxkKZpBasGO7r3PE).Assembly.GetReferencedAssemblies();
                            for (int i = 0; i < references.Length; i++)
                            {
                                if (type.Assembly.GetName().FullName == references[i].FullName)
                                {
                                    if (!(bool)m_TokenizerClass[typeof(R1yxkKZpBasGO7r3PE).Assembly.FullName])
                                        return null;
                                    return (KFIlCErvxXe4ZLjm56)m_AdapterClass[typeof(R1yxkKZpBasGO7r3PE).Assembly.FullName];
                                }
                            }
                        }
                        else
                        {
                            AssemblyName[] references = typeof(R1yxkKZpBasGO7r3PE).Assembly.GetReferencedAssemblies();
                            for (int i = 0; i < references.Length; i++)
                            {
                                if (typeof(R1yxkKZpBasGO7r3PE).Assembly.GetName().FullName == references[i].FullName)
                                {
                                    type = typeof(R1yxkKZpBasGO7r3PE);
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

            PPua9KxTNeWnH6mx5n settings = new PPua9KxTNeWnH6mx5n();
            new KFIlCErvxXe4ZLjm56(this, "");
            BinaryReader resourceReader = new BinaryReader(typeof(W1Xofmeh7kquCJUhOd).Assembly.GetManifestResourceStream(W1Xofmeh7kquCJUhOd.V4A8Uws69(836)));
            resourceReader.BaseStream.Position = 0;
            byte[] decrypted = new byte[0];
            byte[] encrypted = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);
            m_ServerConfiguration = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");
            classConfiguration = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");

            if (!checkOnly)
            {
                try
                {
                    if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + AQwuJMieEQ5EerFE0L.printerConfiguration))
                        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + AQwuJMieEQ5EerFE0L.printerConfiguration);
                }
                catch { }
            }

            if (createRequest)
            {
                string previousPath = m_ConfigurationConfiguration;
                m_ConfigurationConfiguration = "";
                try
                {
                    iKbefbWdxA(true);
                    a2utw5sJdmV9gXsiby requestState = null;
                    JWneDnx0Tw(ref requestState, null, true);
                    zpieGlO0Zi(ref requestState, type, null);
                    rUleaJRbGF(ref requestState, null, true);
                    if (requestState == null)
                        requestState = new a2utw5sJdmV9gXsiby();
                    bl5emI8cln(Environment.TickCount);
                    requestState.advisorUtils = ynjeZq2XOS(10000000, 2147483646);
                    w08ewROOFj(ref requestState, type, true, null);
                    SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                    algorithm.Mode = CipherMode.CBC;
                    ICryptoTransform encryptor = algorithm.CreateEncryptor(m_ServerConfiguration, classConfiguration);
                    MemoryStream requestStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(requestStream, encryptor, CryptoStreamMode.Write);
                    byte[] requestData = new byte[0];
                    if (requestKey.Length > 0)
                        requestData = Encoding.ASCII.GetBytes(requestKey + requestState.advisorUtils.ToString());
                    else
                        requestData = Encoding.ASCII.GetBytes(npEeJ8qV1u(true, true, true, true, true, true) + requestState.advisorUtils.ToString());
                    cryptoStream.Write(requestData, 0, requestData.Length);
                    cryptoStream.FlushFinalBlock();
                    decrypted = requestStream.ToArray();
                    License_DeActivator.interceptorMethod = Convert.ToBase64String(decrypted);
                    requestStream.Close();
                    cryptoStream.Close();
                    requestState = null;
                }
                catch { }
                m_ConfigurationConfiguration = previousPath;
                return null;
            }

            if (verifyRequest)
            {
                string previousPath = m_ConfigurationConfiguration;
                m_ConfigurationConfiguration = "";
                try
                {
                    iKbefbWdxA(true);
                    a2utw5sJdmV9gXsiby requestState = null;
                    JWneDnx0Tw(ref requestState, null, true);
                    zpieGlO0Zi(ref requestState, type, null);
                    rUleaJRbGF(ref requestState, null, true);
                    if (requestState.advisorUtils == 0)
                    {
                        m_ConfigurationConfiguration = previousPath;
                        return new KFIlCErvxXe4ZLjm56(this, "");
                    }
                    byte[] request = Convert.FromBase64String(requestKey);
                    SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                    algorithm.Mode = CipherMode.CBC;
                    ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                    MemoryStream responseStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(responseStream, decryptor, CryptoStreamMode.Write);
                    cryptoStream.Write(request, 0, request.Length);
                    cryptoStream.FlushFinalBlock();
                    decrypted = responseStream.ToArray();
                    responseStream.Close();
                    cryptoStream.Close();
                    string response = Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
                    if (response != null && response.Length > 0 && response.IndexOf(requestState.advisorUtils.ToString()) >= 0)
                    {
                        requestState.advisorUtils = 0;
                        w08ewROOFj(ref requestState, type, true, null);
                        m_ConfigurationConfiguration = previousPath;
                        return new KFIlCErvxXe4ZLjm56(this, "");
                    }
                    m_ConfigurationConfiguration = previousPath;
                    return null;
                }
                catch
                {
                    m_ConfigurationConfiguration = previousPath;
                    return null;
                }
            }

            try
            {
                SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                MemoryStream settingsStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(settingsStream, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                cryptoStream.FlushFinalBlock();
                decrypted = settingsStream.ToArray();
                settingsStream.Close();
                cryptoStream.Close();
                resourceReader.Close();
            }
            catch (Exception)
            {
                if (checkOnly)
                    return null;
            }
            if (!settings.hBph2ZIPWM(decrypted))
            {
                if (checkOnly)
                    return null;
                try
                {
                    UTAe96ZEaL(M9CecBhpCV(), 1);
                }
                catch { }
                return null;
            }
            if (!settings.DXmhO3P3dT(decrypted))
            {
                if (checkOnly)
                    return null;
                try
                {
                    UTAe96ZEaL(M9CecBhpCV(), 1);
                }
                catch { }
                return null;
            }
            if (!settings._QueueAuthentication)
            {
                if (checkOnly)
                    return null;
                try
                {
                    UTAe96ZEaL(M9CecBhpCV(), 1);
                }
                catch { }
                return null;
            }

            if (!checkOnly)
            {
                specificationConfiguration = settings;
                if (m_ContextConfiguration == -1)
                {
                    m_ContextConfiguration = settings.reponseAuthentication * 1000;
                    _ListConfiguration = settings.singletonAuthentication;
                }
            }
            if (settings._DefinitionAuthentication)
            {
                utilsConfiguration = settings.specificationAuthentication;
            }

            if (verifySignature)
            {
                try
                {
                    SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                    algorithm.Mode = CipherMode.CBC;
                    ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                    MemoryStream signatureStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(signatureStream, decryptor, CryptoStreamMode.Write);
                    cryptoStream.Write(licenseBytes, 0, licenseBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    byte[] signed = signatureStream.ToArray();
                    signatureStream.Close();
                    cryptoStream.Close();
                    if (settings.hBph2ZIPWM(signed))
                        return new KFIlCErvxXe4ZLjm56(this, "");
                    return null;
                }
                catch { }
            }

            if (readSignedData)
            {
                try
                {
                    SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                    algorithm.Mode = CipherMode.CBC;
                    ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                    MemoryStream signedStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(signedStream, decryptor, CryptoStreamMode.Write);
                    cryptoStream.Write(licenseBytes, 0, licenseBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    byte[] signed = signedStream.ToArray();
                    signedStream.Close();
                    cryptoStream.Close();
                    MemoryStream dataStream = new MemoryStream(signed);
                    BinaryReader reader = new BinaryReader(dataStream);
                    dataStream.Position = 0;
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    byte[] data = reader.ReadBytes((int)(dataStream.Length - 4 - signature.Length));
                    reader.Close();
                    DataSignHelper.m_TemplateMethod = data;
                    return new KFIlCErvxXe4ZLjm56(this, "");
                }
                catch { }
            }

            try
            {
                if (!checkOnly)
                {
                    settings._ResolverAuthentication = "";
                    settings.workerAuthentication = 28;
                    settings.m_StatusAuthentication = false;
                    settings.m_ManagerAuthentication = 5;
                    settings.exporterAuthentication = 0;
                    settings.methodAuthentication = false;
                    settings.m_ContainerAuthentication = false;
                    settings.m_ExceptionAuthentication = false;
                    settings._QueueAuthentication = false;
                    settings.initializerAuthentication = false;
                    settings.repositoryAuthentication = false;
                }
            }
            catch { }

            PPua9KxTNeWnH6mx5n license = null;
            PPua9KxTNeWnH6mx5n lastLicense = null;
            bool serverChecked = false;
            if (!settings._WatcherAuthentication && !settings.m_ObserverAuthentication && !settings.mappingAuthentication
                && !settings.infoAuthentication && !settings.valAuthentication && !settings.m_ListenerAuthentication
                && !settings._ProductAuthentication)
            {
                WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
                m_TokenizerClass[type.Assembly.FullName] = true;
                m_AdapterClass[type.Assembly.FullName] = new KFIlCErvxXe4ZLjm56(this, "");
                return new KFIlCErvxXe4ZLjm56(this, "");
            }
            WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();

            bool deactivated = false;
            bool invalidSignature = false;
            bool hardwareMismatch = false;
            bool validationFailed = false;
            a2utw5sJdmV9gXsiby state = null;
            LicenseStatus failedStatus = LicenseStatus.Undefined;

            if (!checkOnly)
            {
                m_TokenizerClass[type.Assembly.FullName] = true;
                m_AdapterClass[type.Assembly.FullName] = new KFIlCErvxXe4ZLjm56(this, "");
                EvaluationMonitor.CreateClass().CloneServer(LicenseLocation.Inbuilt);
                iKbefbWdxA(true);
                try
                {
                    m_InstanceClass = 0u;
                    while (m_InstanceClass < 2u)
                    {
                        if (m_InstanceClass > 0u && !settings._DefinitionAuthentication)
                            break;
                        state = null;
                        if (m_InstanceClass != 0u)
                        {
                            m_ConfigurationConfiguration = utilsConfiguration;
                            iKbefbWdxA(true);
                        }
                        else
                        {
                            m_ConfigurationConfiguration = "";
                            iKbefbWdxA(true);
                        }
                        a2utw5sJdmV9gXsiby taskState = null;
                        a2utw5sJdmV9gXsiby printerState = null;
                        a2utw5sJdmV9gXsiby mapState = null;
                        ulong newest = 0ul;
                        bool stateChanged = false;
                        JWneDnx0Tw(ref state, AQwuJMieEQ5EerFE0L._DispatcherConfiguration, true);
                        if (state != null)
                            newest = state.wrapperUtils;
                        JWneDnx0Tw(ref taskState, AQwuJMieEQ5EerFE0L.taskConfiguration, true);
                        if (taskState != null && taskState.wrapperUtils > newest)
                        {
                            stateChanged = true;
                            state = taskState;
                            newest = state.wrapperUtils;
                        }
                        rUleaJRbGF(ref printerState, AQwuJMieEQ5EerFE0L.printerConfiguration, true);
                        rUleaJRbGF(ref mapState, AQwuJMieEQ5EerFE0L._MapConfiguration, true);
                        if (mapState != null)
                        {
                            if (printerState == null)
                            {
                                printerState = mapState;
                            }
                            else if (mapState.wrapperUtils > printerState.wrapperUtils)
                            {
                                printerState = mapState;
                                stateChanged = true;
                            }
                        }
                        if (printerState != null && printerState.wrapperUtils > newest)
                        {
                            state = printerState;
                            newest = state.wrapperUtils;
                        }
                        zpieGlO0Zi(ref state, type, null);
                        if (stateChanged)
                            w08ewROOFj(ref state, type, true, null);
                        if (state == null)
                            state = new a2utw5sJdmV9gXsiby();
                        if (m_InstanceClass == 0u && state.advisorUtils > 0)
                        {
                            EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.Deactivated);
                            EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Deactivated);
                            EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Deactivated);
                            deactivated = true;
                            m_TokenizerClass[type.Assembly.FullName] = true;
                            m_AdapterClass[type.Assembly.FullName] = new KFIlCErvxXe4ZLjm56(this, "");
                        }
                        m_InstanceClass++;
                    }
                }
                catch { }
            }

            if (!deactivated)
            {
                byte[] savedLicense = new byte[0];
                if (context != null && !checkOnly && settings._CandidateAuthentication)
                {
                    try
                    {
                        if (context.UsageMode == LicenseUsageMode.Runtime)
                        {
                            string savedKey = context.GetSavedLicenseKey(typeof(ILLicenseModule), null);
                            if (savedKey == null || savedKey.Length == 0)
                            {
                                Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                                for (int i = 0; i < loaded.Length; i++)
                                {
                                    string assemblyKey = context.GetSavedLicenseKey(typeof(ILLicenseModule), loaded[i]);
                                    if (assemblyKey != null && assemblyKey.Length > 0)
                                    {
                                        savedKey = assemblyKey;
                                        break;
                                    }
                                }
                            }
                            if (savedKey != null && savedKey.Length > 0)
                                savedLicense = Convert.FromBase64String(savedKey);
                        }
                    }
                    catch { }
                    try
                    {
                        if (savedLicense.Length == 0)
                        {
                            string licenseName = LAmePMQlA2(W1Xofmeh7kquCJUhOd.V4A8Uws69(912));
                            string primaryFile = m5CeebEj46(licenseName);
                            string secondaryFile = qr6e0FMgtn(licenseName);
                            string checksumFile = LKpey2xoZD(licenseName);
                            if (File.Exists(primaryFile))
                            {
                                bool usePrimary = true;
                                try
                                {
                                    if (File.Exists(checksumFile))
                                    {
                                        string[] lines = File.ReadAllLines(checksumFile);
                                        if (lines != null && lines.Length == 2 && File.Exists(lines[0]))
                                        {
                                            if (Convert.ToBase64String(W1Xofmeh7kquCJUhOd.JWOqDI1ZM(File.ReadAllBytes(lines[0]))) != lines[1])
                                                usePrimary = false;
                                        }
                                    }
                                }
                                catch { }
                                if (usePrimary)
                                {
                                    savedLicense = zKVygFQ549(primaryFile);
                                    context.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(savedLicense));
                                }
                            }
                            else if (File.Exists(secondaryFile))
                            {
                                savedLicense = zKVygFQ549(secondaryFile);
                                context.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(savedLicense));
                            }
                        }
                    }
                    catch (Exception) { }
                }

                if (checkFile)
                {
                    byte[] licenseData = new byte[0];
                    if (licensePath.Length > 0)
                    {
                        try
                        {
                            licenseData = zKVygFQ549(licensePath);
                        }
                        catch { }
                    }
                    else
                    {
                        licenseData = licenseBytes;
                    }
                    if (licenseData == null)
                        licenseData = new byte[0];
                    if (licenseData.Length != 0)
                    {
                        PPua9KxTNeWnH6mx5n candidate = new PPua9KxTNeWnH6mx5n();
                        byte[] candidateData = new byte[0];
                        try
                        {
                            SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                            algorithm.Mode = CipherMode.CBC;
                            ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                            MemoryStream licenseStream = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(licenseStream, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(licenseData, 0, licenseData.Length);
                            cryptoStream.FlushFinalBlock();
                            candidateData = licenseStream.ToArray();
                            licenseStream.Close();
                            cryptoStream.Close();
                        }
                        catch
                        {
                            if (checkOnly)
                                return null;
                            candidateData = new byte[0];
                        }
                        if (candidateData.Length != 0)
                        {
                            if (!candidate.hBph2ZIPWM(candidateData) || !candidate.DXmhO3P3dT(candidateData))
                            {
                                if (checkOnly)
                                    return null;
                                EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.InvalidSignature);
                                invalidSignature = true;
                            }
                            else
                            {
                                bool candidateValid = true;
                                if (checkOnly)
                                {
                                    try
                                    {
                                        return new KFIlCErvxXe4ZLjm56(null, null) { m_ObserverMethod = candidate };
                                    }
                                    catch
                                    {
                                        return null;
                                    }
                                }
                                try
                                {
                                    lastLicense = candidate;
                                    if (candidate.m_AuthenticationAuthentication && context != null && context.UsageMode == LicenseUsageMode.Runtime)
                                        candidate.m_ContainerAuthentication = false;
                                    if (candidate.m_ContainerAuthentication)
                                    {
                                        bool hardwareFlag = false;
                                        if (!QZeexd3ReO(candidate.exporterAuthentication, candidate, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag))
                                        {
                                            hardwareMismatch = true;
                                            candidateValid = false;
                                            EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.HardwareNotMatched);
                                        }
                                    }
                                    if (candidateValid && context != null)
                                    {
                                        if (context.UsageMode == LicenseUsageMode.Runtime && !candidate.m_ConfigurationAuthentication)
                                        {
                                            EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Undefined);
                                            candidateValid = false;
                                        }
                                        if (context.UsageMode == LicenseUsageMode.Designtime && !candidate.m_UtilsAuthentication)
                                        {
                                            EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Undefined);
                                            candidateValid = false;
                                        }
                                    }
                                    if (candidate._QueueAuthentication)
                                        candidateValid = false;
                                    if (candidateValid)
                                        license = candidate;
                                }
                                catch { }

                                if (candidateValid)
                                {
                                    Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                                    bool matched = false;
                                    try
                                    {
                                        for (int i = 0; i < loaded.Length; i++)
                                        {
                                            bool allMatch = true;
                                            IDictionaryEnumerator entries = license.processAuthentication.GetEnumerator();
                                            while (entries.MoveNext())
                                            {
                                                string key = entries.Key.ToString();
                                                string value = entries.Value.ToString();
                                                if (key == AQwuJMieEQ5EerFE0L.m_ServiceConfiguration)
                                                {
                                                    string version = NxXedYsm7U(typeof(R1yxkKZpBasGO7r3PE).Assembly, typeof(AssemblyVersionAttribute));
                                                    if (value.Contains(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)))
                                                        value = value.Substring(0, value.IndexOf(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)));
                                                    if (version.IndexOf(value) != 0)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L.valueConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyCopyrightAttribute)) != value)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L.m_ProccesorConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyTrademarkAttribute)) != value)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L.consumerConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyCompanyAttribute)) != value)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L.tokenizerConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyProductAttribute)) != value)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L.adapterConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyDescriptionAttribute)) != value)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L.m_MockConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyTitleAttribute)) != value)
                                                        allMatch = false;
                                                }
                                                else if (key == AQwuJMieEQ5EerFE0L._ConfigConfiguration)
                                                {
                                                    if (NxXedYsm7U(loaded[i], typeof(AssemblyName)) != value)
                                                        allMatch = false;
                                                }
                                            }
                                            if (allMatch)
                                            {
                                                matched = true;
                                                break;
                                            }
                                        }
                                    }
                                    catch { }
                                    if (!matched)
                                        license = null;
                                    if (license == null)
                                    {
                                        EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.InvalidSignature);
                                        invalidSignature = true;
                                    }
                                }

                                try
                                {
                                    if (candidateValid && license != null && candidate.initializerAuthentication)
                                    {
                                        LicenseStatus checkStatus = LicenseStatus.Undefined;
                                        bool checkPassed = false;
                                        if (candidate.repositoryAuthentication)
                                        {
                                            string serverMessage = "";
                                            checkPassed = Time6Ro1w2(m_ServerConfiguration, classConfiguration, candidate, settings, ref checkStatus, false, true, out serverMessage, null);
                                        }
                                        else
                                        {
                                            checkPassed = USLeu5S5Uy(m_ServerConfiguration, classConfiguration, licenseBytes, candidate, settings, ref checkStatus, false);
                                        }
                                        if (!checkPassed)
                                        {
                                            EvaluationMonitor.CreateClass().DisableServer(checkStatus);
                                            failedStatus = checkStatus;
                                            validationFailed = true;
                                            candidateValid = false;
                                            license = null;
                                        }
                                    }
                                }
                                catch { }

                                if (candidateValid && license != null && candidate.methodAuthentication)
                                {
                                    bool checkServer = true;
                                    if (candidate.m_StatusAuthentication && !state._ReaderUtils)
                                    {
                                        TimeSpan elapsed = DateTime.Now - state._ProcessUtils;
                                        if (Math.Abs(elapsed.TotalDays) < candidate.workerAuthentication)
                                            checkServer = false;
                                    }
                                    if (checkServer)
                                    {
                                        try
                                        {
                                            XGFibgcA1w0cx08ROO client = new XGFibgcA1w0cx08ROO(candidate._ResolverAuthentication);
                                            byte[] nonce = new byte[16];
                                            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                                                random.GetBytes(nonce);
                                            byte[] request = new byte[licenseBytes.Length + 16];
                                            Array.Copy(nonce, 0, request, 0, nonce.Length);
                                            Array.Copy(licenseBytes, 0, request, nonce.Length, licenseBytes.Length);
                                            nonce = request;
                                            byte[] response = client.IEdZN5YBgf(nonce);
                                            byte[] answer = new byte[0];
                                            SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                            algorithm.Mode = CipherMode.CBC;
                                            ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                            MemoryStream answerStream = new MemoryStream();
                                            CryptoStream cryptoStream = new CryptoStream(answerStream, decryptor, CryptoStreamMode.Write);
                                            cryptoStream.Write(response, 0, response.Length);
                                            cryptoStream.FlushFinalBlock();
                                            answer = answerStream.ToArray();
                                            answerStream.Close();
                                            cryptoStream.Close();
                                            if (!settings.hBph2ZIPWM(answer))
                                            {
                                                EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                candidateValid = false;
                                                license = null;
                                                state._ReaderUtils = true;
                                            }
                                            else
                                            {
                                                MemoryStream answerData = new MemoryStream(answer);
                                                BinaryReader reader = new BinaryReader(answerData);
                                                answerData.Position = 0;
                                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                                byte[] payload = reader.ReadBytes((int)(answerData.Length - 4 - signature.Length));
                                                reader.Close();
                                                if (Convert.ToBase64String(nonce, 0, 16) != Convert.ToBase64String(payload, 0, 16))
                                                {
                                                    EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                    candidateValid = false;
                                                    license = null;
                                                    state._ReaderUtils = true;
                                                }
                                                else if (payload[16] != 0)
                                                {
                                                    state._ProcessUtils = DateTime.Now;
                                                    state._ReaderUtils = false;
                                                    serverChecked = true;
                                                }
                                                else
                                                {
                                                    EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                    candidateValid = false;
                                                    license = null;
                                                    state._ReaderUtils = true;
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                            candidateValid = false;
                                            license = null;
                                            state._ReaderUtils = true;
                                        }
                                    }
                                }

                                if (candidateValid && license != null)
                                    _ = candidate.initializerAuthentication;

                                if (license != null)
                                {
                                    if (licenseData != null)
                                        _BroadcasterClass = licenseData;
                                    if (license._DefinitionAuthentication)
                                        m_ConfigurationConfiguration = license.specificationAuthentication;
                                    else
                                        m_ConfigurationConfiguration = utilsConfiguration;
                                    EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Undefined);
                                    EvaluationMonitor.CreateClass().CloneServer(LicenseLocation.HDD);
                                }
                            }
                        }
                    }
                    if (checkOnly)
                        return null;
                }
                else
                {
                    if (license == null && settings._CandidateAuthentication && savedLicense.Length != 0)
                    {
                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.LicenseFileNotFound);
                        try
                        {
                            PPua9KxTNeWnH6mx5n savedCandidate = new PPua9KxTNeWnH6mx5n();
                            byte[] savedData = new byte[0];
                            byte[] savedRaw = new byte[0];
                            try
                            {
                                savedRaw = savedLicense;
                                SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                algorithm.Mode = CipherMode.CBC;
                                ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                MemoryStream savedStream = new MemoryStream();
                                CryptoStream cryptoStream = new CryptoStream(savedStream, decryptor, CryptoStreamMode.Write);
                                cryptoStream.Write(savedLicense, 0, savedLicense.Length);
                                cryptoStream.FlushFinalBlock();
                                savedData = savedStream.ToArray();
                                savedStream.Close();
                                cryptoStream.Close();
                            }
                            catch (Exception)
                            {
                                savedData = new byte[0];
                            }
                            if (savedData.Length != 0)
                            {
                                if (savedCandidate.hBph2ZIPWM(savedData) && savedCandidate.DXmhO3P3dT(savedData))
                                {
                                    bool savedValid = true;
                                    try
                                    {
                                        lastLicense = savedCandidate;
                                        if (savedCandidate.m_AuthenticationAuthentication && context != null && context.UsageMode == LicenseUsageMode.Runtime)
                                            savedCandidate.m_ContainerAuthentication = false;
                                        if (savedCandidate.m_ContainerAuthentication)
                                        {
                                            bool hardwareFlag = false;
                                            if (!QZeexd3ReO(savedCandidate.exporterAuthentication, savedCandidate, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag))
                                            {
                                                EvaluationMonitor.CreateClass().PostServer(LicenseStatus.HardwareNotMatched);
                                                savedValid = false;
                                                hardwareMismatch = true;
                                            }
                                        }
                                        if (savedValid && context != null)
                                        {
                                            if (context.UsageMode == LicenseUsageMode.Runtime && !savedCandidate.m_ConfigurationAuthentication)
                                            {
                                                EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Undefined);
                                                savedValid = false;
                                            }
                                            if (context.UsageMode == LicenseUsageMode.Designtime && !savedCandidate.m_UtilsAuthentication)
                                            {
                                                EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Undefined);
                                                savedValid = false;
                                            }
                                        }
                                        if (savedCandidate._QueueAuthentication)
                                            savedValid = false;
                                        if (savedValid)
                                            license = savedCandidate;
                                    }
                                    catch { }

                                    try
                                    {
                                        if (savedValid)
                                        {
                                            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                                            bool matched = false;
                                            for (int i = 0; i < loaded.Length; i++)
                                            {
                                                bool allMatch = true;
                                                IDictionaryEnumerator entries = license.processAuthentication.GetEnumerator();
                                                while (entries.MoveNext())
                                                {
                                                    string key = entries.Key.ToString();
                                                    string value = entries.Value.ToString();
                                                    if (key == AQwuJMieEQ5EerFE0L.m_ServiceConfiguration)
                                                    {
                                                        string version = NxXedYsm7U(typeof(R1yxkKZpBasGO7r3PE).Assembly, typeof(AssemblyVersionAttribute));
                                                        if (value.Contains(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)))
                                                            value = value.Substring(0, value.IndexOf(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)));
                                                        if (version.IndexOf(value) != 0)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L.valueConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyCopyrightAttribute)) != value)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L.m_ProccesorConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyTrademarkAttribute)) != value)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L.consumerConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyCompanyAttribute)) != value)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L.tokenizerConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyProductAttribute)) != value)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L.adapterConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyDescriptionAttribute)) != value)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L.m_MockConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyTitleAttribute)) != value)
                                                            allMatch = false;
                                                    }
                                                    else if (key == AQwuJMieEQ5EerFE0L._ConfigConfiguration)
                                                    {
                                                        if (NxXedYsm7U(loaded[i], typeof(AssemblyName)) != value)
                                                            allMatch = false;
                                                    }
                                                }
                                                if (allMatch)
                                                {
                                                    matched = true;
                                                    break;
                                                }
                                            }
                                            if (!matched)
                                                license = null;
                                            if (license == null)
                                            {
                                                EvaluationMonitor.CreateClass().PostServer(LicenseStatus.InvalidSignature);
                                                invalidSignature = true;
                                            }
                                        }
                                    }
                                    catch { }

                                    try
                                    {
                                        if (savedValid && license != null && savedCandidate.initializerAuthentication)
                                        {
                                            LicenseStatus checkStatus = LicenseStatus.Undefined;
                                            bool checkPassed = false;
                                            if (savedCandidate.repositoryAuthentication)
                                            {
                                                string serverMessage = "";
                                                checkPassed = Time6Ro1w2(m_ServerConfiguration, classConfiguration, savedCandidate, settings, ref checkStatus, false, true, out serverMessage, null);
                                            }
                                            else
                                            {
                                                checkPassed = USLeu5S5Uy(m_ServerConfiguration, classConfiguration, savedRaw, savedCandidate, settings, ref checkStatus, false);
                                            }
                                            if (!checkPassed)
                                            {
                                                EvaluationMonitor.CreateClass().PostServer(checkStatus);
                                                failedStatus = checkStatus;
                                                validationFailed = true;
                                                savedValid = false;
                                                license = null;
                                            }
                                        }
                                    }
                                    catch { }

                                    if (savedValid && license != null && savedCandidate.methodAuthentication)
                                    {
                                        bool checkServer = true;
                                        if (savedCandidate.m_StatusAuthentication && !state._ReaderUtils)
                                        {
                                            TimeSpan elapsed = DateTime.Now - state._ProcessUtils;
                                            if (Math.Abs(elapsed.TotalDays) < savedCandidate.workerAuthentication)
                                                checkServer = false;
                                        }
                                        if (checkServer)
                                        {
                                            try
                                            {
                                                XGFibgcA1w0cx08ROO client = new XGFibgcA1w0cx08ROO(savedCandidate._ResolverAuthentication);
                                                byte[] nonce = new byte[16];
                                                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                                                    random.GetBytes(nonce);
                                                byte[] request = new byte[savedRaw.Length + 16];
                                                Array.Copy(nonce, 0, request, 0, nonce.Length);
                                                Array.Copy(savedRaw, 0, request, nonce.Length, savedRaw.Length);
                                                nonce = request;
                                                byte[] response = client.IEdZN5YBgf(nonce);
                                                byte[] answer = new byte[0];
                                                SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                                algorithm.Mode = CipherMode.CBC;
                                                ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                                MemoryStream answerStream = new MemoryStream();
                                                CryptoStream cryptoStream = new CryptoStream(answerStream, decryptor, CryptoStreamMode.Write);
                                                cryptoStream.Write(response, 0, response.Length);
                                                cryptoStream.FlushFinalBlock();
                                                answer = answerStream.ToArray();
                                                answerStream.Close();
                                                cryptoStream.Close();
                                                if (!settings.hBph2ZIPWM(answer))
                                                {
                                                    EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                    savedValid = false;
                                                    license = null;
                                                    state._ReaderUtils = true;
                                                }
                                                else
                                                {
                                                    MemoryStream answerData = new MemoryStream(answer);
                                                    BinaryReader reader = new BinaryReader(answerData);
                                                    answerData.Position = 0;
                                                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                                    byte[] payload = reader.ReadBytes((int)(answerData.Length - 4 - signature.Length));
                                                    reader.Close();
                                                    if (Convert.ToBase64String(nonce, 0, 16) != Convert.ToBase64String(payload, 0, 16))
                                                    {
                                                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                        savedValid = false;
                                                        license = null;
                                                        state._ReaderUtils = true;
                                                    }
                                                    else if (payload[16] != 0)
                                                    {
                                                        state._ProcessUtils = DateTime.Now;
                                                        state._ReaderUtils = false;
                                                        serverChecked = true;
                                                    }
                                                    else
                                                    {
                                                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                        savedValid = false;
                                                        license = null;
                                                        state._ReaderUtils = true;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                savedValid = false;
                                                license = null;
                                                state._ReaderUtils = true;
                                            }
                                        }
                                    }

                                    if (license != null)
                                    {
                                        if (license._DefinitionAuthentication)
                                            m_ConfigurationConfiguration = license.specificationAuthentication;
                                        else
                                            m_ConfigurationConfiguration = utilsConfiguration;
                                        if (savedRaw != null)
                                            _BroadcasterClass = savedRaw;
                                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Undefined);
                                        EvaluationMonitor.CreateClass().CloneServer(LicenseLocation.ExternalAssembly);
                                    }
                                }
                                else
                                {
                                    EvaluationMonitor.CreateClass().PostServer(LicenseStatus.InvalidSignature);
                                    invalidSignature = true;
                                }
                            }
                        }
                        catch { }
                    }

                    if (license == null && settings._CandidateAuthentication)
                    {
                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.LicenseFileNotFound);
                        ArrayList assemblies = new ArrayList();
                        Hashtable knownAssemblies = new Hashtable();
                        try
                        {
                            if (Assembly.GetCallingAssembly() != null)
                            {
                                Assembly calling = Assembly.GetCallingAssembly();
                                knownAssemblies.Add(calling, calling);
                                assemblies.Add(calling);
                            }
                        }
                        catch { }
                        try
                        {
                            if (Assembly.GetEntryAssembly() != null)
                            {
                                Assembly entry = Assembly.GetEntryAssembly();
                                if (!knownAssemblies.ContainsKey(entry))
                                {
                                    knownAssemblies.Add(entry, entry);
                                    assemblies.Add(entry);
                                }
                            }
                        }
                        catch { }
                        try
                        {
                            if (Assembly.GetExecutingAssembly() != null)
                            {
                                Assembly executing = Assembly.GetExecutingAssembly();
                                if (!knownAssemblies.ContainsKey(executing))
                                {
                                    knownAssemblies.Add(executing, executing);
                                    assemblies.Add(executing);
                                }
                            }
                        }
                        catch { }
                        Assembly owner = type.Assembly;
                        if (!knownAssemblies.ContainsKey(owner))
                        {
                            knownAssemblies.Add(owner, owner);
                            assemblies.Add(owner);
                        }
                        for (int assemblyIndex = 0; assemblyIndex < assemblies.Count; assemblyIndex++)
                        {
                            try
                            {
                                string resourceName = settings.strategyAuthentication.Replace(AQwuJMieEQ5EerFE0L.m_RulesUtils, AQwuJMieEQ5EerFE0L.threadUtils);
                                if (resourceName != null & resourceName.Contains(W1Xofmeh7kquCJUhOd.V4A8Uws69(490)))
                                {
                                    int separatorIndex = resourceName.LastIndexOf(W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                                    if (separatorIndex + 1 < resourceName.Length)
                                        resourceName = resourceName.Substring(separatorIndex + 1);
                                }
                                string[] resourceNames = ((Assembly)assemblies[assemblyIndex]).GetManifestResourceNames();
                                for (int resourceIndex = 0; resourceIndex < resourceNames.Length; resourceIndex++)
                                {
                                    try
                                    {
                                        if (resourceNames[resourceIndex].ToUpper().IndexOf(resourceName.ToUpper()) >= 0)
                                        {
                                            PPua9KxTNeWnH6mx5n resourceCandidate = new PPua9KxTNeWnH6mx5n();
                                            byte[] resourceData = new byte[0];
                                            byte[] resourceRaw = new byte[0];
                                            try
                                            {
                                                Stream resourceStream = ((Assembly)assemblies[assemblyIndex]).GetManifestResourceStream(resourceNames[resourceIndex]);
                                                resourceStream.Position = 0;
                                                byte[] resourceBytes = new byte[resourceStream.Length];
                                                resourceStream.Read(resourceBytes, 0, resourceBytes.Length);
                                                resourceStream.Close();
                                                resourceRaw = resourceBytes;
                                                SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                                algorithm.Mode = CipherMode.CBC;
                                                ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                                MemoryStream licenseStream = new MemoryStream();
                                                CryptoStream cryptoStream = new CryptoStream(licenseStream, decryptor, CryptoStreamMode.Write);
                                                cryptoStream.Write(resourceBytes, 0, resourceBytes.Length);
                                                cryptoStream.FlushFinalBlock();
                                                resourceData = licenseStream.ToArray();
                                                licenseStream.Close();
                                                cryptoStream.Close();
                                            }
                                            catch
                                            {
                                                resourceData = new byte[0];
                                            }
                                            if (resourceData.Length != 0)
                                            {
                                                if (resourceCandidate.hBph2ZIPWM(resourceData) && resourceCandidate.DXmhO3P3dT(resourceData))
                                                {
                                                    bool resourceValid = true;
                                                    lastLicense = resourceCandidate;
                                                    if (resourceCandidate.m_AuthenticationAuthentication && context != null && context.UsageMode == LicenseUsageMode.Runtime)
                                                        resourceCandidate.m_ContainerAuthentication = false;
                                                    if (resourceCandidate.m_ContainerAuthentication)
                                                    {
                                                        bool hardwareFlag = false;
                                                        if (!QZeexd3ReO(resourceCandidate.exporterAuthentication, resourceCandidate, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag))
                                                        {
                                                            EvaluationMonitor.CreateClass().PostServer(LicenseStatus.HardwareNotMatched);
                                                            hardwareMismatch = true;
                                                            resourceValid = false;
                                                        }
                                                    }
                                                    if (resourceValid && context != null)
                                                    {
                                                        if (context.UsageMode == LicenseUsageMode.Runtime && !resourceCandidate.m_ConfigurationAuthentication)
                                                        {
                                                            EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Undefined);
                                                            resourceValid = false;
                                                        }
                                                        if (context.UsageMode == LicenseUsageMode.Designtime && !resourceCandidate.m_UtilsAuthentication)
                                                        {
                                                            EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Undefined);
                                                            resourceValid = false;
                                                        }
                                                    }
                                                    if (resourceCandidate._QueueAuthentication)
                                                        resourceValid = false;
                                                    if (resourceValid)
                                                        license = resourceCandidate;
                                                    if (resourceValid)
                                                    {
                                                        IDictionaryEnumerator entries = license.processAuthentication.GetEnumerator();
                                                        while (entries.MoveNext())
                                                        {
                                                            string key = entries.Key.ToString();
                                                            string value = entries.Value.ToString();
                                                            if (key == AQwuJMieEQ5EerFE0L.m_ServiceConfiguration)
                                                            {
                                                                string version = NxXedYsm7U(typeof(R1yxkKZpBasGO7r3PE).Assembly, typeof(AssemblyVersionAttribute));
                                                                if (value.Contains(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)))
                                                                    value = value.Substring(0, value.IndexOf(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)));
                                                                if (version.IndexOf(value) != 0)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.valueConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyCopyrightAttribute)) != value)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.m_ProccesorConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyTrademarkAttribute)) != value)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.consumerConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyCompanyAttribute)) != value)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.tokenizerConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyProductAttribute)) != value)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.adapterConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyDescriptionAttribute)) != value)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.m_MockConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyTitleAttribute)) != value)
                                                                    license = null;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L._ConfigConfiguration)
                                                            {
                                                                if (NxXedYsm7U((Assembly)assemblies[assemblyIndex], typeof(AssemblyName)) != value)
                                                                    license = null;
                                                            }
                                                        }
                                                        if (license == null)
                                                        {
                                                            EvaluationMonitor.CreateClass().PostServer(LicenseStatus.InvalidSignature);
                                                            invalidSignature = true;
                                                        }
                                                    }
                                                    if (resourceValid && license != null && resourceCandidate.initializerAuthentication)
                                                    {
                                                        LicenseStatus checkStatus = LicenseStatus.Undefined;
                                                        bool checkPassed = false;
                                                        if (resourceCandidate.repositoryAuthentication)
                                                        {
                                                            string serverMessage = "";
                                                            checkPassed = Time6Ro1w2(m_ServerConfiguration, classConfiguration, resourceCandidate, settings, ref checkStatus, false, true, out serverMessage, null);
                                                        }
                                                        else
                                                        {
                                                            checkPassed = USLeu5S5Uy(m_ServerConfiguration, classConfiguration, resourceRaw, resourceCandidate, settings, ref checkStatus, false);
                                                        }
                                                        if (!checkPassed)
                                                        {
                                                            EvaluationMonitor.CreateClass().PostServer(checkStatus);
                                                            failedStatus = checkStatus;
                                                            validationFailed = true;
                                                            resourceValid = false;
                                                            license = null;
                                                        }
                                                    }
                                                    if (resourceValid && license != null && resourceCandidate.methodAuthentication)
                                                    {
                                                        bool checkServer = true;
                                                        if (resourceCandidate.m_StatusAuthentication && !state._ReaderUtils)
                                                        {
                                                            TimeSpan elapsed = DateTime.Now - state._ProcessUtils;
                                                            if (Math.Abs(elapsed.TotalDays) < resourceCandidate.workerAuthentication)
                                                                checkServer = false;
                                                        }
                                                        if (checkServer)
                                                        {
                                                            try
                                                            {
                                                                XGFibgcA1w0cx08ROO client = new XGFibgcA1w0cx08ROO(resourceCandidate._ResolverAuthentication);
                                                                byte[] nonce = new byte[16];
                                                                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                                                                    random.GetBytes(nonce);
                                                                byte[] request = new byte[resourceRaw.Length + 16];
                                                                Array.Copy(nonce, 0, request, 0, nonce.Length);
                                                                Array.Copy(resourceRaw, 0, request, nonce.Length, resourceRaw.Length);
                                                                nonce = request;
                                                                byte[] response = client.IEdZN5YBgf(nonce);
                                                                byte[] answer = new byte[0];
                                                                SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                                                algorithm.Mode = CipherMode.CBC;
                                                                ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                                                MemoryStream answerStream = new MemoryStream();
                                                                CryptoStream cryptoStream = new CryptoStream(answerStream, decryptor, CryptoStreamMode.Write);
                                                                cryptoStream.Write(response, 0, response.Length);
                                                                cryptoStream.FlushFinalBlock();
                                                                answer = answerStream.ToArray();
                                                                answerStream.Close();
                                                                cryptoStream.Close();
                                                                if (!settings.hBph2ZIPWM(answer))
                                                                {
                                                                    EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                                    resourceValid = false;
                                                                    license = null;
                                                                    state._ReaderUtils = true;
                                                                }
                                                                else
                                                                {
                                                                    MemoryStream answerData = new MemoryStream(answer);
                                                                    BinaryReader reader = new BinaryReader(answerData);
                                                                    answerData.Position = 0;
                                                                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                                                    byte[] payload = reader.ReadBytes((int)(answerData.Length - 4 - signature.Length));
                                                                    reader.Close();
                                                                    if (Convert.ToBase64String(nonce, 0, 16) != Convert.ToBase64String(payload, 0, 16))
                                                                    {
                                                                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                                        resourceValid = false;
                                                                        license = null;
                                                                        state._ReaderUtils = true;
                                                                    }
                                                                    else if (payload[16] != 0)
                                                                    {
                                                                        state._ProcessUtils = DateTime.Now;
                                                                        state._ReaderUtils = false;
                                                                        serverChecked = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                                        resourceValid = false;
                                                                        license = null;
                                                                        state._ReaderUtils = true;
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                                EvaluationMonitor.CreateClass().PostServer(LicenseStatus.ServerValidationFailed);
                                                                resourceValid = false;
                                                                license = null;
                                                                state._ReaderUtils = true;
                                                            }
                                                        }
                                                    }
                                                    if (license != null)
                                                    {
                                                        if (license._DefinitionAuthentication)
                                                            m_ConfigurationConfiguration = license.specificationAuthentication;
                                                        else
                                                            m_ConfigurationConfiguration = utilsConfiguration;
                                                        if (resourceRaw != null)
                                                            _BroadcasterClass = resourceRaw;
                                                        EvaluationMonitor.CreateClass().PostServer(LicenseStatus.Undefined);
                                                        EvaluationMonitor.CreateClass().CloneServer(LicenseLocation.ExternalAssembly);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    EvaluationMonitor.CreateClass().PostServer(LicenseStatus.InvalidSignature);
                                                    invalidSignature = true;
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                        }
                    }

                    if (license == null && settings.m_CodeAuthentication)
                    {
                        EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.LicenseFileNotFound);
                        ArrayList folders = new ArrayList();
                        try
                        {
                            if (File.Exists(PxKeVFrXT5()))
                            {
                                folders.Add(Path.GetDirectoryName(PxKeVFrXT5()) + W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                            }
                            else if (W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString().Length > 0)
                            {
                                if (File.Exists(W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString()))
                                    folders.Add(Path.GetDirectoryName(W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString()) + W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                            }
                        }
                        catch { }
                        try
                        {
                            if (File.Exists(PxKeVFrXT5()))
                            {
                                if (W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString().Length > 0
                                    && File.Exists(W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString())
                                    && Path.GetDirectoryName(PxKeVFrXT5()).ToString() != Path.GetDirectoryName(W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString()).ToString())
                                {
                                    folders.Add(Path.GetDirectoryName(W1Xofmeh7kquCJUhOd.CsGnO7r3P(type.Assembly).ToString()) + W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                                }
                            }
                        }
                        catch { }
                        try
                        {
                            if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory))
                                if (folders.IndexOf(AppDomain.CurrentDomain.BaseDirectory) < 0)
                                    folders.Add(AppDomain.CurrentDomain.BaseDirectory);
                        }
                        catch { }
                        try
                        {
                            if (AppDomain.CurrentDomain.GetData(W1Xofmeh7kquCJUhOd.V4A8Uws69(528)) != null)
                            {
                                string dataFolder = AppDomain.CurrentDomain.GetData(W1Xofmeh7kquCJUhOd.V4A8Uws69(528)).ToString();
                                if (Directory.Exists(dataFolder))
                                    folders.Add(dataFolder + W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                            }
                        }
                        catch { }
                        try
                        {
                            if (AppDomain.CurrentDomain.GetData(W1Xofmeh7kquCJUhOd.V4A8Uws69(558)) != null)
                            {
                                string dataFolder = AppDomain.CurrentDomain.GetData(W1Xofmeh7kquCJUhOd.V4A8Uws69(558)).ToString();
                                if (Directory.Exists(dataFolder))
                                    folders.Add(dataFolder + W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                            }
                        }
                        catch { }
                        string filePattern = settings.strategyAuthentication;
                        if (filePattern != null & filePattern.Contains(W1Xofmeh7kquCJUhOd.V4A8Uws69(490)))
                        {
                            try
                            {
                                int separatorIndex = filePattern.LastIndexOf(W1Xofmeh7kquCJUhOd.V4A8Uws69(490));
                                if (separatorIndex > 0)
                                {
                                    string folder = filePattern.Substring(0, separatorIndex);
                                    folder = folder.Replace(W1Xofmeh7kquCJUhOd.V4A8Uws69(632), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).Replace(W1Xofmeh7kquCJUhOd.V4A8Uws69(670), Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                                    folder = folder.Replace(W1Xofmeh7kquCJUhOd.V4A8Uws69(720), Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
                                    folder = folder.Replace(W1Xofmeh7kquCJUhOd.V4A8Uws69(798), Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
                                    folder = folder.Replace(W1Xofmeh7kquCJUhOd.V4A8Uws69(750), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                                    string applicationFolder = W1Xofmeh7kquCJUhOd.V4A8Uws69(592);
                                    if (folder.Contains(applicationFolder))
                                        folder = folder.Replace(applicationFolder, Path.GetDirectoryName(typeof(R1yxkKZpBasGO7r3PE).Assembly.Location));
                                    folders.Add(folder);
                                }
                                if (separatorIndex + 1 < filePattern.Length)
                                    filePattern = filePattern.Substring(separatorIndex + 1);
                            }
                            catch { }
                        }
                        for (int folderIndex = 0; folderIndex < folders.Count; folderIndex++)
                        {
                            try
                            {
                                string[] files = Directory.GetFiles((string)folders[folderIndex], filePattern);
                                Array.Sort<string>(files, StringComparer.InvariantCulture);
                                for (int fileIndex = 0; fileIndex < files.Length; fileIndex++)
                                {
                                    try
                                    {
                                        PPua9KxTNeWnH6mx5n fileCandidate = new PPua9KxTNeWnH6mx5n();
                                        byte[] fileData = new byte[0];
                                        byte[] fileRaw = new byte[0];
                                        try
                                        {
                                            FileStream fileStream = new FileStream(files[fileIndex], FileMode.Open, FileAccess.Read) { Position = 0 };
                                            byte[] fileBytes = new byte[fileStream.Length];
                                            fileStream.Read(fileBytes, 0, fileBytes.Length);
                                            fileStream.Close();
                                            fileRaw = fileBytes;
                                            SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                            algorithm.Mode = CipherMode.CBC;
                                            ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                            MemoryStream licenseStream = new MemoryStream();
                                            CryptoStream cryptoStream = new CryptoStream(licenseStream, decryptor, CryptoStreamMode.Write);
                                            cryptoStream.Write(fileBytes, 0, fileBytes.Length);
                                            cryptoStream.FlushFinalBlock();
                                            fileData = licenseStream.ToArray();
                                            licenseStream.Close();
                                            cryptoStream.Close();
                                        }
                                        catch
                                        {
                                            fileData = new byte[0];
                                        }
                                        if (fileData.Length != 0)
                                        {
                                            if (fileCandidate.hBph2ZIPWM(fileData) && fileCandidate.DXmhO3P3dT(fileData))
                                            {
                                                bool fileValid = true;
                                                lastLicense = fileCandidate;
                                                if (fileCandidate.m_AuthenticationAuthentication && context != null && context.UsageMode == LicenseUsageMode.Runtime)
                                                    fileCandidate.m_ContainerAuthentication = false;
                                                if (fileCandidate.m_ContainerAuthentication)
                                                {
                                                    bool hardwareFlag = false;
                                                    if (!QZeexd3ReO(fileCandidate.exporterAuthentication, fileCandidate, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag, ref hardwareFlag))
                                                    {
                                                        EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.HardwareNotMatched);
                                                        fileValid = false;
                                                        hardwareMismatch = true;
                                                    }
                                                }
                                                if (fileValid && context != null)
                                                {
                                                    if (context.UsageMode == LicenseUsageMode.Runtime && !fileCandidate.m_ConfigurationAuthentication)
                                                    {
                                                        EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Undefined);
                                                        fileValid = false;
                                                    }
                                                    if (context.UsageMode == LicenseUsageMode.Designtime && !fileCandidate.m_UtilsAuthentication)
                                                    {
                                                        EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Undefined);
                                                        fileValid = false;
                                                    }
                                                }
                                                if (fileCandidate._QueueAuthentication)
                                                    fileValid = false;
                                                if (fileValid)
                                                    license = fileCandidate;
                                                if (fileValid)
                                                {
                                                    Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                                                    bool matched = false;
                                                    for (int i = 0; i < loaded.Length; i++)
                                                    {
                                                        bool allMatch = true;
                                                        IDictionaryEnumerator entries = license.processAuthentication.GetEnumerator();
                                                        while (entries.MoveNext())
                                                        {
                                                            string key = entries.Key.ToString();
                                                            string value = entries.Value.ToString();
                                                            if (key == AQwuJMieEQ5EerFE0L.m_ServiceConfiguration)
                                                            {
                                                                string version = NxXedYsm7U(typeof(R1yxkKZpBasGO7r3PE).Assembly, typeof(AssemblyVersionAttribute));
                                                                if (value.Contains(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)))
                                                                    value = value.Substring(0, value.IndexOf(W1Xofmeh7kquCJUhOd.V4A8Uws69(522)));
                                                                if (version.IndexOf(value) != 0)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.valueConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyCopyrightAttribute)) != value)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.m_ProccesorConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyTrademarkAttribute)) != value)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.consumerConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyCompanyAttribute)) != value)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.tokenizerConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyProductAttribute)) != value)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.adapterConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyDescriptionAttribute)) != value)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L.m_MockConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyTitleAttribute)) != value)
                                                                    allMatch = false;
                                                            }
                                                            else if (key == AQwuJMieEQ5EerFE0L._ConfigConfiguration)
                                                            {
                                                                if (NxXedYsm7U(loaded[i], typeof(AssemblyName)) != value)
                                                                    allMatch = false;
                                                            }
                                                        }
                                                        if (allMatch)
                                                        {
                                                            matched = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!matched)
                                                        license = null;
                                                    if (license == null)
                                                    {
                                                        EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.InvalidSignature);
                                                        invalidSignature = true;
                                                    }
                                                }
                                                if (fileValid && license != null && fileCandidate.initializerAuthentication)
                                                {
                                                    LicenseStatus checkStatus = LicenseStatus.Undefined;
                                                    bool checkPassed = false;
                                                    if (fileCandidate.repositoryAuthentication)
                                                    {
                                                        string serverMessage = "";
                                                        checkPassed = Time6Ro1w2(m_ServerConfiguration, classConfiguration, fileCandidate, settings, ref checkStatus, false, true, out serverMessage, null);
                                                    }
                                                    else
                                                    {
                                                        checkPassed = USLeu5S5Uy(m_ServerConfiguration, classConfiguration, fileRaw, fileCandidate, settings, ref checkStatus, false);
                                                    }
                                                    if (!checkPassed)
                                                    {
                                                        EvaluationMonitor.CreateClass().DisableServer(checkStatus);
                                                        failedStatus = checkStatus;
                                                        validationFailed = true;
                                                        fileValid = false;
                                                        license = null;
                                                    }
                                                }
                                                if (fileValid && license != null && fileCandidate.methodAuthentication)
                                                {
                                                    bool checkServer = true;
                                                    if (fileCandidate.m_StatusAuthentication && !state._ReaderUtils)
                                                    {
                                                        TimeSpan elapsed = DateTime.Now - state._ProcessUtils;
                                                        if (Math.Abs(elapsed.TotalDays) < fileCandidate.workerAuthentication)
                                                            checkServer = false;
                                                    }
                                                    if (checkServer)
                                                    {
                                                        try
                                                        {
                                                            XGFibgcA1w0cx08ROO client = new XGFibgcA1w0cx08ROO(fileCandidate._ResolverAuthentication);
                                                            byte[] nonce = new byte[16];
                                                            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                                                                random.GetBytes(nonce);
                                                            byte[] request = new byte[fileRaw.Length + 16];
                                                            Array.Copy(nonce, 0, request, 0, nonce.Length);
                                                            Array.Copy(fileRaw, 0, request, nonce.Length, fileRaw.Length);
                                                            nonce = request;
                                                            byte[] response = client.IEdZN5YBgf(nonce);
                                                            byte[] answer = new byte[0];
                                                            SymmetricAlgorithm algorithm = W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                                                            algorithm.Mode = CipherMode.CBC;
                                                            ICryptoTransform decryptor = algorithm.CreateDecryptor(m_ServerConfiguration, classConfiguration);
                                                            MemoryStream answerStream = new MemoryStream();
                                                            CryptoStream cryptoStream = new CryptoStream(answerStream, decryptor, CryptoStreamMode.Write);
                                                            cryptoStream.Write(response, 0, response.Length);
                                                            cryptoStream.FlushFinalBlock();
                                                            answer = answerStream.ToArray();
                                                            answerStream.Close();
                                                            cryptoStream.Close();
                                                            if (!settings.hBph2ZIPWM(answer))
                                                            {
                                                                EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                                fileValid = false;
                                                                license = null;
                                                                state._ReaderUtils = true;
                                                            }
                                                            else
                                                            {
                                                                MemoryStream answerData = new MemoryStream(answer);
                                                                BinaryReader reader = new BinaryReader(answerData);
                                                                answerData.Position = 0;
                                                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                                                byte[] payload = reader.ReadBytes((int)(answerData.Length - 4 - signature.Length));
                                                                reader.Close();
                                                                if (Convert.ToBase64String(nonce, 0, 16) != Convert.ToBase64String(payload, 0, 16))
                                                                {
                                                                    EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                                    fileValid = false;
                                                                    license = null;
                                                                    state._ReaderUtils = true;
                                                                }
                                                                else if (payload[16] != 0)
                                                                {
                                                                    state._ProcessUtils = DateTime.Now;
                                                                    state._ReaderUtils = false;
                                                                    serverChecked = true;
                                                                }
                                                                else
                                                                {
                                                                    EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                                    fileValid = false;
                                                                    license = null;
                                                                    state._ReaderUtils = true;
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                            EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.ServerValidationFailed);
                                                            fileValid = false;
                                                            license = null;
                                                            state._ReaderUtils = true;
                                                        }
                                                    }
                                                }
                                                if (license != null)
                                                {
                                                    if (license._DefinitionAuthentication)
                                                        m_ConfigurationConfiguration = license.specificationAuthentication;
                                                    else
                                                        m_ConfigurationConfiguration = utilsConfiguration;
                                                    if (fileRaw != null)
                                                        _BroadcasterClass = fileRaw;
                                                    EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.Undefined);
                                                    EvaluationMonitor.CreateClass().CloneServer(LicenseLocation.HDD);
                                                    if (settings._CandidateAuthentication && LicenseManager.CurrentContext != null && LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                                                    {
                                                        EvaluationMonitor.StoreLicenseAsResource(_BroadcasterClass, files[fileIndex]);
                                                    }
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                EvaluationMonitor.CreateClass().DisableServer(LicenseStatus.InvalidSignature);
                                                invalidSignature = true;
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }

            bool licenseFound = false;
            bool evaluationActive = true;
            WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
            if (serverChecked)
                w08ewROOFj(ref state, type, true, null);

            if (license != null)
            {
                try
                {
                    if (license._DefinitionAuthentication)
                        m_ConfigurationConfiguration = license.specificationAuthentication;
                    else
                        m_ConfigurationConfiguration = utilsConfiguration;
                    licenseFound = true;
                    settings.methodAuthentication = license.methodAuthentication;
                    settings._ResolverAuthentication = license._ResolverAuthentication;
                    settings.initializerAuthentication = license.initializerAuthentication;
                    settings.serializerAuthentication = license.serializerAuthentication;
                    settings.tokenAuthentication = license.tokenAuthentication;
                    settings.repositoryAuthentication = license.repositoryAuthentication;
                    settings.exporterAuthentication = license.exporterAuthentication;
                    settings.m_ExceptionAuthentication = license.m_ExceptionAuthentication;
                    settings.processAuthentication = license.processAuthentication;
                    settings.m_ContainerAuthentication = license.m_ContainerAuthentication;
                    settings._GetterAuthentication = license._GetterAuthentication;
                    settings.m_FieldAuthentication = license.m_FieldAuthentication;
                    settings.m_EventAuthentication = license.m_EventAuthentication;
                    settings.filterAuthentication = license.filterAuthentication;
                    settings.m_BridgeAuthentication = license.m_BridgeAuthentication;
                    settings.m_ObjectAuthentication = license.m_ObjectAuthentication;
                    settings.recordAuthentication = license.recordAuthentication;
                    settings._ContextAuthentication = license._ContextAuthentication;
                }
                catch { }
                try
                {
                    if (!license._WatcherAuthentication && !license.m_ObserverAuthentication && !license.mappingAuthentication
                        && !license.infoAuthentication && !license.valAuthentication && !license.m_ListenerAuthentication
                        && !license._ProductAuthentication)
                    {
                        evaluationActive = false;
                    }
                    if (license.m_ExceptionAuthentication)
                    {
                        settings._ProductAuthentication = license._ProductAuthentication;
                        settings._WatcherAuthentication = license._WatcherAuthentication;
                        settings.m_RoleAuthentication = license.m_RoleAuthentication;
                        settings.m_ObserverAuthentication = license.m_ObserverAuthentication;
                        settings._FacadeAuthentication = license._FacadeAuthentication;
                        settings.mappingAuthentication = license.mappingAuthentication;
                        settings._SchemaAuthentication = license._SchemaAuthentication;
                        settings.infoAuthentication = license.infoAuthentication;
                        settings._AnnotationAuthentication = license._AnnotationAuthentication;
                        settings.valAuthentication = license.valAuthentication;
                        settings._MessageAuthentication = license._MessageAuthentication;
                        settings.m_ListenerAuthentication = license.m_ListenerAuthentication;
                        settings._CustomerAuthentication = license._CustomerAuthentication;
                        settings._AttributeAuthentication = license._AttributeAuthentication;
                        settings.modelAuthentication = license.modelAuthentication;
                        settings.mapperAuthentication = license.mapperAuthentication;
                        settings.composerAuthentication = license.composerAuthentication;
                        settings.comparatorAuthentication = license.comparatorAuthentication;
                        settings.m_PoolAuthentication = license.m_PoolAuthentication;
                        settings._FactoryAuthentication = license._FactoryAuthentication;
                        settings.callbackAuthentication = license.callbackAuthentication;
                    }
                    else
                    {
                        evaluationActive = false;
                    }
                }
                catch { }
            }
            else
            {
                try
                {
                    settings.m_ContainerAuthentication = false;
                    settings._GetterAuthentication = AQwuJMieEQ5EerFE0L._ParserConfiguration;
                    settings.m_FieldAuthentication = false;
                    settings.m_EventAuthentication = false;
                    settings.filterAuthentication = false;
                    settings.m_BridgeAuthentication = false;
                    settings.m_ObjectAuthentication = false;
                    settings.recordAuthentication = false;
                    settings.methodAuthentication = false;
                    settings._ResolverAuthentication = "";
                    settings.initializerAuthentication = false;
                    settings.repositoryAuthentication = false;
                    settings.exporterAuthentication = 0;
                    settings._ContextAuthentication = false;
                }
                catch { }
                if (!settings.m_IteratorAuthentication)
                {
                    if (_ListConfiguration)
                    {
                        OtfAUy2Z8ZsdQSFS6b.classMethod = new System.Threading.Timer(new System.Threading.TimerCallback(new OtfAUy2Z8ZsdQSFS6b().tscqwcjg29), null, m_ContextConfiguration, 30000);
                    }
                    if (settings.pageAuthentication)
                    {
                        string message = settings._PropertyAuthentication;
                        try
                        {
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                        catch { }
                        ShowMessage(message);
                    }
                    try
                    {
                        UTAe96ZEaL(M9CecBhpCV(), 1);
                    }
                    catch { }
                    return null;
                }
            }

            try
            {
                if (evaluationActive && settings._ProductAuthentication)
                {
                    settings._WatcherAuthentication = false;
                    settings.m_RoleAuthentication = DateTime.Now;
                    settings.m_ObserverAuthentication = false;
                    settings._FacadeAuthentication = 28;
                    settings.mappingAuthentication = false;
                    settings._SchemaAuthentication = 20;
                    settings.infoAuthentication = false;
                    settings._AnnotationAuthentication = 10;
                    settings.valAuthentication = false;
                    settings._MessageAuthentication = 60;
                    settings.m_ListenerAuthentication = false;
                    settings._CustomerAuthentication = 1;
                }
            }
            catch { }

            try
            {
                if (licenseFound)
                {
                    if (evaluationActive && !settings._ContextAuthentication)
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationMode);
                    else
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.Licensed);
                }
                else if (settings._ProductAuthentication)
                {
                    if (deactivated)
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.Deactivated);
                    else if (hardwareMismatch)
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.HardwareNotMatched);
                    else if (invalidSignature)
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.InvalidSignature);
                    else if (validationFailed)
                        EvaluationMonitor.CreateClass().InvokeServer(failedStatus);
                    else
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.LicenseFileNotFound);
                }
                else if (evaluationActive)
                {
                    EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationMode);
                }
                else
                {
                    EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.Undefined);
                }
                if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.HDD)
                    EvaluationMonitor.CreateClass().DisableServer(EvaluationMonitor.CreateClass().ListServer());
                if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.ExternalAssembly)
                    EvaluationMonitor.CreateClass().PostServer(EvaluationMonitor.CreateClass().ListServer());
            }
            catch (Exception) { }

            try
            {
                EvaluationMonitor.CreateClass().DefineClass(settings._ProductAuthentication);
                EvaluationMonitor.CreateClass().PopServer(settings.mappingAuthentication);
                EvaluationMonitor.CreateClass().Executions = settings._SchemaAuthentication;
                EvaluationMonitor.CreateClass().StopServer(0);
                EvaluationMonitor.CreateClass().QueryServer(settings._WatcherAuthentication);
                EvaluationMonitor.CreateClass().ExpirationDate = settings.m_RoleAuthentication;
                EvaluationMonitor.CreateClass().CountServer(settings.m_ObserverAuthentication);
                EvaluationMonitor.CreateClass().ExpirationDays = settings._FacadeAuthentication;
                EvaluationMonitor.CreateClass().ManageServer(0);
                EvaluationMonitor.CreateClass().AddServer(settings.valAuthentication);
                EvaluationMonitor.CreateClass().GlobalTime = settings._MessageAuthentication;
                EvaluationMonitor.CreateClass().CollectServer(0);
                EvaluationMonitor.CreateClass().WriteClass(settings.m_ListenerAuthentication);
                EvaluationMonitor.CreateClass().Instances = settings._CustomerAuthentication;
                EvaluationMonitor.CreateClass().PrintServer(settings.infoAuthentication);
                EvaluationMonitor.CreateClass().Runtime = settings._AnnotationAuthentication;
                EvaluationMonitor.CreateClass().RateClass().Clear();
                if (license != null)
                {
                    EvaluationMonitor.CreateClass().LicenseServer = settings._ResolverAuthentication;
                    EvaluationMonitor.CreateClass().NewServer(settings.serializerAuthentication);
                    IDictionaryEnumerator entries = settings.processAuthentication.GetEnumerator();
                    while (entries.MoveNext())
                        EvaluationMonitor.CreateClass().RateClass().Add(entries.Key.ToString(), entries.Value.ToString());
                }
                else if (lastLicense != null)
                {
                    EvaluationMonitor.CreateClass().LicenseServer = lastLicense._ResolverAuthentication;
                    EvaluationMonitor.CreateClass().NewServer(lastLicense.serializerAuthentication);
                    IDictionaryEnumerator entries = lastLicense.processAuthentication.GetEnumerator();
                    while (entries.MoveNext())
                        EvaluationMonitor.CreateClass().RateClass().Add(entries.Key.ToString(), entries.Value.ToString());
                }
            }
            catch (Exception) { }

            try
            {
                EvaluationMonitor.CreateClass().MoveServer(settings.methodAuthentication);
                EvaluationMonitor.CreateClass().FloatingLicense = settings.initializerAuthentication;
                EvaluationMonitor.CreateClass().HardwareID = settings._GetterAuthentication;
                EvaluationMonitor.CreateClass().FindClass(settings.m_ContainerAuthentication);
                EvaluationMonitor.CreateClass().DisableClass(settings.m_FieldAuthentication);
                EvaluationMonitor.CreateClass().CloneClass(settings.m_EventAuthentication);
                EvaluationMonitor.CreateClass().PostClass(settings.filterAuthentication);
                EvaluationMonitor.CreateClass().SelectClass(settings.m_BridgeAuthentication);
                EvaluationMonitor.CreateClass().MoveClass(settings.recordAuthentication);
                EvaluationMonitor.CreateClass().ViewClass(settings.m_ObjectAuthentication);
                EvaluationMonitor.CreateClass().FlushClass(settings.exporterAuthentication);
                EvaluationMonitor.CreateClass().LogoutClass(settings.m_ExceptionAuthentication);
                iKbefbWdxA(true);
                if (Cg80vqOuevZGyU6XKH._SpecificationMethod != null)
                    Cg80vqOuevZGyU6XKH._SpecificationMethod.IgdqKscQSa();
                if (X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication != null)
                    X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication.NXEqTCAFXl();
                if (iWXkV0WQWX9seUpE8q.configurationMethod != null)
                    iWXkV0WQWX9seUpE8q.configurationMethod.LZZqkI9Uth();
                if (J1udGY1xf20nfm7pC3.containerMethod != null)
                    J1udGY1xf20nfm7pC3.containerMethod.cDdq3qAr9a();
            }
            catch (Exception) { }

            if (!evaluationActive)
            {
                WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
                m_TokenizerClass[type.Assembly.FullName] = true;
                m_AdapterClass[type.Assembly.FullName] = new KFIlCErvxXe4ZLjm56(this, "");
                return new KFIlCErvxXe4ZLjm56(this, "");
            }

            if (settings._ProductAuthentication)
            {
                if (settings._AttributeAuthentication && !settings._ContextAuthentication)
                    ShowMessage(settings.modelAuthentication);
                m_TokenizerClass[type.Assembly.FullName] = true;
                m_AdapterClass[type.Assembly.FullName] = new KFIlCErvxXe4ZLjm56(this, "");
                return new KFIlCErvxXe4ZLjm56(this, "");
            }

            if (settings.m_ListenerAuthentication)
            {
                try
                {
                    if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > settings._CustomerAuthentication)
                    {
                        if (settings._TestsAuthentication)
                        {
                            string message = settings.registryAuthentication;
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_TemplateConfiguration, settings._CustomerAuthentication.ToString());
                            if (settings.tagAuthentication)
                            {
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch { }
                            }
                            ShowMessage(message);
                        }
                        EvaluationMonitor.LicenseExpiredCall();
                        if (settings.tagAuthentication)
                        {
                            try
                            {
                                UTAe96ZEaL(M9CecBhpCV(), 1);
                            }
                            catch { }
                            return null;
                        }
                    }
                }
                catch { }
            }

            try
            {
                iKbefbWdxA(true);
                if (m_ConfigurationConfiguration != null && m_ConfigurationConfiguration.Length > 0)
                {
                    state = null;
                    JWneDnx0Tw(ref state, AQwuJMieEQ5EerFE0L._DispatcherConfiguration, true);
                    zpieGlO0Zi(ref state, type, null);
                    rUleaJRbGF(ref state, AQwuJMieEQ5EerFE0L.printerConfiguration, true);
                    JWneDnx0Tw(ref state, AQwuJMieEQ5EerFE0L.taskConfiguration, true);
                    rUleaJRbGF(ref state, AQwuJMieEQ5EerFE0L._MapConfiguration, true);
                }
                if (state == null)
                    state = new a2utw5sJdmV9gXsiby();
            }
            catch { }
            try
            {
                state.wrapperUtils++;
            }
            catch
            {
                state.wrapperUtils = 0ul;
            }
            DateTime now = DateTime.Now;
            if (settings.m_ObserverAuthentication && now.CompareTo(state._ComparatorUtils) > 0)
            {
                TimeSpan elapsed = now.Subtract(state._ComparatorUtils);
                state._AlgoUtils = state._AlgoUtils + Math.Abs(elapsed.Days);
            }
            state._ComparatorUtils = now;
            if (!settings._WatcherAuthentication || DateTime.Compare(now, state.attributeUtils) >= 0)
                state.attributeUtils = now;

            if (settings.mappingAuthentication)
                state.interpreterUtils++;
            int limitCount = 0;
            int exceededCount = 0;
            bool dateExpired = false;
            bool daysExpired = false;
            bool executionsExpired = false;
            bool runtimeExpired = false;
            try
            {
                if (settings.infoAuthentication && settings._PolicyAuthentication)
                    limitCount++;
                if (settings.valAuthentication)
                {
                    limitCount++;
                    if (state.m_ImporterUtils >= settings._MessageAuthentication)
                    {
                        exceededCount++;
                        runtimeExpired = true;
                    }
                }
                if (settings.mappingAuthentication)
                {
                    limitCount++;
                    if (state.interpreterUtils > settings._SchemaAuthentication)
                    {
                        exceededCount++;
                        executionsExpired = true;
                    }
                }
                if (settings.m_ObserverAuthentication)
                {
                    limitCount++;
                    if (state._AlgoUtils > settings._FacadeAuthentication)
                    {
                        exceededCount++;
                        daysExpired = true;
                    }
                }
                if (settings._WatcherAuthentication)
                {
                    limitCount++;
                    if (state.attributeUtils >= settings.m_RoleAuthentication)
                    {
                        exceededCount++;
                        dateExpired = true;
                    }
                }
            }
            catch { }

            try
            {
                if (settings.mappingAuthentication && executionsExpired && state.interpreterUtils > settings._SchemaAuthentication + 1
                    && (settings._PolicyAuthentication ? limitCount == exceededCount : exceededCount > 0))
                {
                    if (settings._ContextAuthentication)
                        EvaluationMonitor.CreateClass().InvokeServer((LicenseStatus)12);
                    else
                        EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationExpired);
                    if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.HDD)
                        EvaluationMonitor.CreateClass().DisableServer(EvaluationMonitor.CreateClass().ListServer());
                    if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.ExternalAssembly)
                        EvaluationMonitor.CreateClass().PostServer(EvaluationMonitor.CreateClass().ListServer());
                    if (settings.tagAuthentication)
                        state.interpreterUtils--;
                }
                EvaluationMonitor.CreateClass().StopServer(state.interpreterUtils);
                EvaluationMonitor.CreateClass().ManageServer(state._AlgoUtils);
                EvaluationMonitor.CreateClass().CollectServer(state.m_ImporterUtils);
                w08ewROOFj(ref state, type, true, null);
            }
            catch { }

            try
            {
                if (settings._AttributeAuthentication && !settings._ContextAuthentication)
                {
                    string message = settings.modelAuthentication.Replace(AQwuJMieEQ5EerFE0L.itemConfiguration, settings.m_RoleAuthentication.ToString());
                    message = message.Replace(AQwuJMieEQ5EerFE0L.globalConfiguration, DateTime.Now.ToString());
                    int daysLeft = settings._FacadeAuthentication - state._AlgoUtils;
                    if (daysLeft < 0)
                        daysLeft = 0;
                    message = message.Replace(AQwuJMieEQ5EerFE0L.m_StructConfiguration, state._AlgoUtils.ToString()).Replace(AQwuJMieEQ5EerFE0L._DescriptorConfiguration, settings._FacadeAuthentication.ToString()).Replace(AQwuJMieEQ5EerFE0L.m_BroadcasterConfiguration, daysLeft.ToString());
                    int executionsLeft = settings._SchemaAuthentication - state.interpreterUtils;
                    if (executionsLeft < 0)
                        executionsLeft = 0;
                    message = message.Replace(AQwuJMieEQ5EerFE0L.databaseConfiguration, state.interpreterUtils.ToString()).Replace(AQwuJMieEQ5EerFE0L.instanceConfiguration, settings._SchemaAuthentication.ToString()).Replace(AQwuJMieEQ5EerFE0L.m_InterceptorConfiguration, executionsLeft.ToString());
                    int minutesLeft = settings._MessageAuthentication - state.m_ImporterUtils;
                    if (minutesLeft < 0)
                        minutesLeft = 0;
                    ShowMessage(message.Replace(AQwuJMieEQ5EerFE0L.m_IdentifierConfiguration, state.m_ImporterUtils.ToString()).Replace(AQwuJMieEQ5EerFE0L.m_ProxyConfiguration, settings._MessageAuthentication.ToString()).Replace(AQwuJMieEQ5EerFE0L.m_BaseConfiguration, minutesLeft.ToString()));
                }
            }
            catch { }

            if ((settings._PolicyAuthentication && limitCount <= exceededCount) || (!settings._PolicyAuthentication && exceededCount > 0))
            {
                if (dateExpired)
                {
                    try
                    {
                        if (settings._ContextAuthentication)
                            EvaluationMonitor.CreateClass().InvokeServer((LicenseStatus)12);
                        else
                            EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationExpired);
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.HDD)
                            EvaluationMonitor.CreateClass().DisableServer(EvaluationMonitor.CreateClass().ListServer());
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.ExternalAssembly)
                            EvaluationMonitor.CreateClass().PostServer(EvaluationMonitor.CreateClass().ListServer());
                        if (settings.m_RulesAuthentication)
                        {
                            string message = settings.refAuthentication;
                            message = message.Replace(AQwuJMieEQ5EerFE0L.itemConfiguration, settings.m_RoleAuthentication.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L.globalConfiguration, DateTime.Now.ToString());
                            if (settings.tagAuthentication)
                            {
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch { }
                            }
                            ShowMessage(message);
                        }
                        EvaluationMonitor.LicenseExpiredCall();
                        if (settings.tagAuthentication)
                        {
                            try
                            {
                                UTAe96ZEaL(M9CecBhpCV(), 1);
                            }
                            catch { }
                            return null;
                        }
                    }
                    catch { }
                }
                else if (daysExpired)
                {
                    try
                    {
                        if (settings._ContextAuthentication)
                            EvaluationMonitor.CreateClass().InvokeServer((LicenseStatus)12);
                        else
                            EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationExpired);
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.HDD)
                            EvaluationMonitor.CreateClass().DisableServer(EvaluationMonitor.CreateClass().ListServer());
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.ExternalAssembly)
                            EvaluationMonitor.CreateClass().PostServer(EvaluationMonitor.CreateClass().ListServer());
                        if (settings._PrototypeAuthentication)
                        {
                            int daysLeft = settings._FacadeAuthentication - state._AlgoUtils;
                            if (daysLeft < 0)
                                daysLeft = 0;
                            string message = settings.m_AccountAuthentication;
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_StructConfiguration, state._AlgoUtils.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L._DescriptorConfiguration, settings._FacadeAuthentication.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_BroadcasterConfiguration, daysLeft.ToString());
                            if (settings.tagAuthentication)
                            {
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch { }
                            }
                            ShowMessage(message);
                        }
                        EvaluationMonitor.LicenseExpiredCall();
                        if (settings.tagAuthentication)
                        {
                            try
                            {
                                UTAe96ZEaL(M9CecBhpCV(), 1);
                            }
                            catch { }
                            return null;
                        }
                    }
                    catch { }
                }
                else if (executionsExpired)
                {
                    try
                    {
                        if (settings._ContextAuthentication)
                            EvaluationMonitor.CreateClass().InvokeServer((LicenseStatus)12);
                        else
                            EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationExpired);
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.HDD)
                            EvaluationMonitor.CreateClass().DisableServer(EvaluationMonitor.CreateClass().ListServer());
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.ExternalAssembly)
                            EvaluationMonitor.CreateClass().PostServer(EvaluationMonitor.CreateClass().ListServer());
                        if (settings.m_ThreadAuthentication)
                        {
                            int executionsLeft = settings._SchemaAuthentication - state.interpreterUtils;
                            if (executionsLeft < 0)
                                executionsLeft = 0;
                            string message = settings.m_ClientAuthentication;
                            message = message.Replace(AQwuJMieEQ5EerFE0L.databaseConfiguration, state.interpreterUtils.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L.instanceConfiguration, settings._SchemaAuthentication.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_InterceptorConfiguration, executionsLeft.ToString());
                            if (settings.tagAuthentication)
                            {
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch { }
                            }
                            ShowMessage(message);
                        }
                        EvaluationMonitor.LicenseExpiredCall();
                        if (settings.tagAuthentication)
                        {
                            try
                            {
                                UTAe96ZEaL(M9CecBhpCV(), 1);
                            }
                            catch { }
                            return null;
                        }
                    }
                    catch { }
                }
                else if (runtimeExpired)
                {
                    try
                    {
                        if (settings._ContextAuthentication)
                            EvaluationMonitor.CreateClass().InvokeServer((LicenseStatus)12);
                        else
                            EvaluationMonitor.CreateClass().InvokeServer(LicenseStatus.EvaluationExpired);
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.HDD)
                            EvaluationMonitor.CreateClass().DisableServer(EvaluationMonitor.CreateClass().ListServer());
                        if (EvaluationMonitor.CreateClass().SetupServer() == LicenseLocation.ExternalAssembly)
                            EvaluationMonitor.CreateClass().PostServer(EvaluationMonitor.CreateClass().ListServer());
                        if (settings.m_MerchantAuthentication)
                        {
                            int minutesLeft = settings._MessageAuthentication - state.m_ImporterUtils;
                            if (minutesLeft < 0)
                                minutesLeft = 0;
                            string message = settings.regAuthentication;
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_IdentifierConfiguration, state.m_ImporterUtils.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_ProxyConfiguration, settings._MessageAuthentication.ToString());
                            message = message.Replace(AQwuJMieEQ5EerFE0L.m_BaseConfiguration, minutesLeft.ToString());
                            if (settings.tagAuthentication)
                            {
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch { }
                            }
                            ShowMessage(message);
                        }
                        EvaluationMonitor.LicenseExpiredCall();
                        if (settings.tagAuthentication)
                        {
                            try
                            {
                                UTAe96ZEaL(M9CecBhpCV(), 1);
                            }
                            catch { }
                            return null;
                        }
                    }
                    catch { }
                }
            }
            else
            {
                vKFrXTo5rmdU5EOcOT usage = new vKFrXTo5rmdU5EOcOT();
                usage._DatabaseAuthentication = limitCount;
                usage.instanceAuthentication = exceededCount;
                if (settings.valAuthentication)
                {
                    if (Cg80vqOuevZGyU6XKH._SpecificationMethod != null)
                        Cg80vqOuevZGyU6XKH._SpecificationMethod.IgdqKscQSa();
                    Cg80vqOuevZGyU6XKH._SpecificationMethod = new Cg80vqOuevZGyU6XKH(settings, state, type, m_ServerConfiguration, classConfiguration);
                    Cg80vqOuevZGyU6XKH._SpecificationMethod._ResolverMethod = usage;
                    Cg80vqOuevZGyU6XKH._SpecificationMethod.m_BridgeMethod = new System.Threading.Timer(new System.Threading.TimerCallback(Cg80vqOuevZGyU6XKH._SpecificationMethod.VpjqzLevZC), null, 60000, 60000);
                }
                else if (Cg80vqOuevZGyU6XKH._SpecificationMethod != null)
                {
                    Cg80vqOuevZGyU6XKH._SpecificationMethod.IgdqKscQSa();
                }
                if (settings.infoAuthentication)
                {
                    if (X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication != null)
                        X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication.NXEqTCAFXl();
                    X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication = new X6ZEaLJ99CBhpCVTqn(settings, type.Assembly);
                    X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication.identifierAuthentication = usage;
                    X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication.templateAuthentication = new System.Threading.Timer(new System.Threading.TimerCallback(X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication.oxAqGrLN48), null, settings._AnnotationAuthentication * 60000, settings._AnnotationAuthentication * 60000);
                }
                else if (X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication != null)
                {
                    X6ZEaLJ99CBhpCVTqn._InterceptorAuthentication.NXEqTCAFXl();
                }
                try
                {
                    if (settings._WatcherAuthentication && !dateExpired)
                    {
                        if (iWXkV0WQWX9seUpE8q.configurationMethod != null)
                            iWXkV0WQWX9seUpE8q.configurationMethod.LZZqkI9Uth();
                        iWXkV0WQWX9seUpE8q.configurationMethod = new iWXkV0WQWX9seUpE8q(settings, state, type, m_ServerConfiguration, classConfiguration);
                        iWXkV0WQWX9seUpE8q.configurationMethod._AuthenticationMethod = usage;
                        iWXkV0WQWX9seUpE8q.configurationMethod.utilsMethod = new System.Threading.Timer(new System.Threading.TimerCallback(iWXkV0WQWX9seUpE8q.configurationMethod.fw2qdW8VuA), null, 60000, 60000);
                    }
                    if (settings.m_ObserverAuthentication && !daysExpired)
                    {
                        if (J1udGY1xf20nfm7pC3.containerMethod != null)
                            J1udGY1xf20nfm7pC3.containerMethod.cDdq3qAr9a();
                        J1udGY1xf20nfm7pC3.containerMethod = new J1udGY1xf20nfm7pC3(settings, state, type, m_ServerConfiguration, classConfiguration);
                        J1udGY1xf20nfm7pC3.containerMethod._ObjectMethod = usage;
                        J1udGY1xf20nfm7pC3.containerMethod.filterMethod = new System.Threading.Timer(new System.Threading.TimerCallback(J1udGY1xf20nfm7pC3.containerMethod.OF1qoiK441), null, 60000, 60000);
                    }
                }
                catch { }
            }

            WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
            m_TokenizerClass[type.Assembly.FullName] = true;
            m_AdapterClass[type.Assembly.FullName] = new KFIlCErvxXe4ZLjm56(this, "");
            return new KFIlCErvxXe4ZLjm56(this, "");
        }
    }
}
