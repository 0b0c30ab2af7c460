/*
 * Parses key=value command-line arguments and, when /SettingsPath names an existing file, stores
 * that path and turns on a process-wide command-line mode flag. Parse errors are logged, not
 * thrown.
 */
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
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _externalSettingPath;
        /// <summary>
        /// Static, so every instance shares this flag and it can be read without an instance; it
        /// stays false until a valid /SettingsPath is seen.
        /// </summary>
        private static bool _commandLineModeActive;

        public string ExternalSettingPath
        {
            get => _externalSettingPath;
            set => _externalSettingPath = value;
        }

        public static bool CommandLineModeActive
        {
            get => _commandLineModeActive;
            set => _commandLineModeActive = value;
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
                    // An argument without '=' throws here, and a repeated key makes Add throw;
                    // either ends the call in the catch before any setting is applied.
                    clArgsMapped.Add(parsedArg[0], parsedArg[1]);
                }

                foreach (var kvp in clArgsMapped)
                    if (kvp.Key == "/SettingsPath")
                    {
                        if (File.Exists(kvp.Value))
                        {
                            ExternalSettingPath = kvp.Value;
                            CommandLineModeActive = true;
                        }
                        else
                        {
                            // A missing file clears a flag set by an earlier call.
                            CommandLineModeActive = false;
                            Log.ErrorFormat("Not a valid path: {0}", kvp.Value);
                        }
                    }
            }
            catch (Exception ex)
            {
                Log.Error("Error reading CommandLineSettings: " + ex);
            }
        }
    }
}
