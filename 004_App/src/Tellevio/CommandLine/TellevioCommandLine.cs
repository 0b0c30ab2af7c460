using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;

//REM CommandLine input
namespace Tellevio.CommandLine
{

    public class TellevioCommandLine
    {
        private static readonly ILog m_Container_Getter = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _getterGetter;
        private static bool _proccesorGetter;

        public string ExternalSettingPath
        {
            get => _getterGetter;
            set => _getterGetter = value;
        }

        public static bool CommandLineModeActive
        {
            get => _proccesorGetter;
            set => _proccesorGetter = value;
        }

        //REM CommandLine settings
        public void CommandLineSettings(string[] clArgs)
        {
            var clArgsMapped = new Dictionary<string, string>();
            try
            {
                for (var i = 0; i != clArgs.Length; i++)
                {
                    var parsedArg = clArgs[i].Split("=");
                    // An argument without '=' throws here, and a repeated key makes Add throw, so
                    // parsing stops and the exception is only logged. Text after a second '=' is
                    // dropped.
                    clArgsMapped.Add(parsedArg[0], parsedArg[1]);
                }

                foreach (var kvp in clArgsMapped)
                    if (kvp.Key == "/SettingsPath")
                    {
                        if (File.Exists(kvp.Value))
                        {
                            ExternalSettingPath = kvp.Value;
                            // This flag is static, so it is shared by all instances, while the
                            // path is stored per instance.
                            CommandLineModeActive = true;
                        }
                        else
                        {
                            CommandLineModeActive = false;
                            m_Container_Getter.ErrorFormat("Not a valid path: {0}", kvp.Value);
                        }
                    }
            }
            catch (Exception ex)
            {
                m_Container_Getter.Error("Error reading CommandLineSettings: " + ex);
            }
        }
    }
}
