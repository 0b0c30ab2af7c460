using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Language;

namespace Tellevio.Photoshop.Export.Preflight
{
    /// <summary>
    /// Preflight of Photoshop files before export, as the preflight window calls it: the figures of
    /// the layer script's preflight and overflow scans, one result a file.
    /// </summary>
    public static class DocumentPreflight
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Starts Photoshop of the configured version, or returns null.
        /// </summary>
        public static dynamic StartPhotoshop()
        {
            return Photoshop_Tasks.StartPhotoshop();
        }

        /// <summary>
        /// Opens the file, reads its text layer figures and closes it unsaved. Missing fonts, or a
        /// check that could not run, make a Problem; empty, hidden, locked or overset layers a
        /// Warning.
        /// </summary>
        public static PreflightFileResult Check(dynamic app, string filePath)
        {
            PreflightFileResult result = new PreflightFileResult { FilePath = filePath };
            bool failed = false;
            dynamic doc = null;
            try
            {
                doc = app.Open(filePath);
                PsPreflightDto scan = PhotoshopTextScript.ReadPreflight(app, doc) ?? throw new InvalidOperationException("preflight scan failed");
                Dictionary<long, string> texts = PhotoshopTextScript.ReadLayerTexts(app, doc) ?? new Dictionary<long, string>();
                PsOverflowResultDto overflows = PhotoshopTextScript.FindOverflows(app, doc, texts.Keys.ToList());
                result.TextLayers = scan.TextLayers;
                result.Empty = scan.Empty;
                result.Hidden = scan.Hidden;
                result.Locked = scan.Locked;
                result.Vertical = scan.Vertical;
                result.SmartObjects = scan.SmartObjects;
                result.Overset = overflows?.Layers.Count ?? 0;
                result.MissingFonts.AddRange(scan.MissingFonts);
                result.Issues.AddRange(scan.Errors);
            }
            catch (Exception ex)
            {
                Log.Error("Preflight of " + filePath + " failed: " + ex.Message);
                result.Issues.Add(string.Format(Resources.Preflight_CheckFailed, ex.Message));
                failed = true;
            }
            finally
            {
                if (doc != null)
                {
                    doc.Close(global::Photoshop.PsSaveOptions.psDoNotSaveChanges);
                }
            }

            AddIssue(result, Resources.Preflight_ColEmpty, result.Empty);
            AddIssue(result, Resources.Preflight_ColHidden, result.Hidden);
            AddIssue(result, Resources.Preflight_ColLocked, result.Locked);
            AddIssue(result, Resources.Preflight_ColOverset, result.Overset);
            result.FontsText = string.Join(", ", result.MissingFonts);
            if (result.MissingFonts.Count > 0)
            {
                result.Issues.Add(Resources.Preflight_ColFonts + ": " + result.FontsText);
            }

            result.Status = failed || result.MissingFonts.Count > 0 ? PreflightStatus.Problem : result.Issues.Count > 0 ? PreflightStatus.Warning : PreflightStatus.OK;
            result.StatusText = result.Status.ToString();
            return result;
        }

        private static void AddIssue(PreflightFileResult result, string name, int count)
        {
            if (count > 0)
            {
                result.Issues.Add(name + ": " + count);
            }
        }
    }
}
