using System;
using System.ComponentModel;
using Licensing;
using Tellevio.Licensing;
namespace Tellevio.Photoshop.Export
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    /// <summary>
    /// Scramble text for demo license
    /// </summary>
    public class ScrambleText
    {
        /// <summary>
        /// If validation fails here, every later use of the type throws a
        /// TypeInitializationException.
        /// </summary>
        static ScrambleText()
        {
            LicenseManager.Validate(typeof(ScrambleText));
        }

        /// <summary>
        /// Remove the start of the text and put _Trial_ at a random position
        /// </summary>
        public static string Scramble(string origText)
        {
            //don't scramble with full license
            if (TellevioLicensing.LicensingTasks.AppActivated || origText.Length <= 10)
                return origText;

            int l = ("_Trial_".Length);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(origText);
            Random r = new Random();
            // The bound is the length before the first seven characters are removed, so the insert
            // position always falls inside the shortened text, at most at its end. For an
            // 11-character text, next is 0 to 3, and the result keeps 11 characters.
            int next = r.Next(0, sb.Length - l);
            sb.Remove(0, l);
            sb.Insert(next, "_Trial_");
            return sb.ToString();
        }
    }
}
