/*
 * Returns the text unchanged once the app is activated or when it has ten characters or fewer.
 * Otherwise it swaps the first markerLength characters for the GetString2(64) string, placed at a
 * random position.
 */
using Tellevio.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace Tellevio.Helpers
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class ScrambleText
    {
        static ScrambleText()
        {
            LicenseManager.Validate(typeof(ScrambleText));
        }

        public static string Scramble(string origText)
        {
            if (TellevioLicensing.LicensingTasks.AppActivated || origText.Length <= 10)
            {
                return origText;
            }
            var markerLength = ResourceLookup.AesFactory.GetString2(64).Length;

            StringBuilder textBuffer = new StringBuilder();
            textBuffer.Append(origText);

            // The bound is taken before the removal but still fits the result. For example, 20
            // characters with markerLength 8 give positions 0 to 11 in a 12-character buffer.
            int randomPosition = new Random().Next(0, textBuffer.Length - markerLength);
            textBuffer.Remove(0, markerLength);
            textBuffer.Insert(randomPosition, ResourceLookup.AesFactory.GetString2(64));

            return textBuffer.ToString();
        }

    }
}
