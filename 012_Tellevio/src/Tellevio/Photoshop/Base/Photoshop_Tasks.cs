using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Language;
using Tellevio.Photoshop.Settings;
using log4net;
using Photoshop;

namespace Tellevio.Photoshop.Base
{
    /// <summary>
    /// Photoshop Tasks
    /// </summary>
    public class Photoshop_Tasks
    {
        /// <summary>
        /// returns the current photoshop number in string
        /// </summary>
        public static string PhotoshopVersionNumber { get; set; }

        /// <summary>
        /// checks if layer changed name
        /// </summary>
        public static bool psDocLayerRenamed { get; set; }

        /// <summary>
        /// checks if layer deleted
        /// </summary>
        public static bool psDocLayerDeleted { get; set; }

        /// <summary>
        /// checks if document layer was duplicated
        /// </summary>
        public static bool psDocLayerDuplicated { get; set; }

        /// <summary>
        /// checks if photoshop was started through the application
        /// </summary>
        public static bool PhotoshopStarted { get; set; }

        /// <summary>
        /// checks if document was changed and needs to be saved
        /// </summary>
        public static bool psDocChangedAndToBeSaved { get; set; }

        /// <summary>
        /// One logger is shared by all the static methods. It is named after this class through
        /// reflection, so renaming the class also renames the log source.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Starts Photoshop application
        /// </summary>
        /// <returns>filterApp object</returns>
        public static dynamic StartPhotoshop()
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();
            try
            {
                // set the photoshop version number in string
                PhotoshopVersionNumber = Convert.ToString((int)SettingsContainer.Instance.PhotoshopVersion);

                // detect photoshop installed 
                dynamic filterApp = Activator.CreateInstance(Tellevio.Helpers.ComServer.TypeFromProgID("Photoshop.Application." + PhotoshopVersionNumber));
                // The flag is set only after CreateInstance succeeds. If creation throws, it keeps
                // its previous value.
                PhotoshopStarted = true;
                Log.Info("Adobe Photoshop version: " + filterApp.Version);

                // Add new paragraph to word report - telling us photoshop started and adding the version number
                reporter.AddText(Reporting.reportPath, string.Format(Resources.Localize_Photoshop_Tasks_AppStarted, filterApp.Version));
                // The progress bar gets the same formatted text as the report, so both show the
                // running version.
                SettingsContainer.Instance.ProgressBarMessage = string.Format(Resources.Localize_Photoshop_Tasks_AppStarted, filterApp.Version);
                return filterApp;
            }
            catch (Exception) // if can't start photoshop then throw exception and catch it
            {
                // No exception leaves this method. Failure is signalled only by the null return
                // and the report line.
                Log.Info("Adobe Photoshop not started.");

                // informing the user that Photoshop wasn't started, the application closes then
                reporter.AddText(Reporting.reportPath, Resources.Localize_MainWindow_AppsNotStarted, true, true, 14);
            }
            // Null is returned only when starting fails. Callers must check for it before using
            // the application object.
            return null;
        }

        /// <summary>
        /// The given not-started message with the ProgID that the settings' Photoshop version asks for
        /// </summary>
        public static string NotStartedMessage(string message)
        {
            return message + " (Photoshop.Application." + (int)SettingsContainer.Instance.PhotoshopVersion + ")";
        }

        /// <summary>
        /// Opens a photoshop document file
        /// </summary>
        /// <param name="filterApp">photoshop application object</param>
        /// <param name="filePath">path to the photoshop document file</param>
        /// <returns></returns>
        public static dynamic OpenFilterDocument(dynamic filterApp, string filePath)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // disable dialogs when opening a file
            filterApp.DisplayDialogs = global::Photoshop.PsDialogModes.psDisplayNoDialogs;

            // DisplayDialogs is set before the try, so a failure there is not caught here and
            // reaches the caller.
            try
            {
                // Open the PS document and add to Word report
                reporter.AddText(Reporting.reportPath, Environment.NewLine);
                // The file path is also passed as the last argument to AddText, alongside the path
                // written as text on the next line.
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_OpenDoc, true, false, 12, filePath);
                reporter.AddText(Reporting.reportPath, Environment.NewLine + filePath + Environment.NewLine);

                // opens and returns the document object
                return filterApp.Open(filePath);
            }
            catch (FileNotFoundException e)
            {
                // The three specific catches come before the general catch, so the most specific
                // report message wins. Every failure returns null instead of throwing.
                Log.Error($"The file was not found: '{e}'");

                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_DocNotFound + Environment.NewLine);
                // Null here means the document was not opened, and the error has already been
                // reported.
                return null;
            }
            catch (DirectoryNotFoundException e)
            {
                Log.Error($"The directory was not found: '{e}'");

                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_PathNotFound + Environment.NewLine);
                return null;
            }
            catch (IOException e)
            {
                Log.Error($"The file could not be opened: '{e}'");

                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_FileNotOpen + Environment.NewLine);
                return null;
            }catch
            {
                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_AppNotOpen + Environment.NewLine);
                // Any other failure, including COM errors raised by Open, is reported with the
                // generic message.
                return null;
            }
        }

        /// <summary>
        /// Quits application
        /// </summary>
        /// <param name="filterApp">photoshop object to be closed</param>
        public static void QuitApp(dynamic filterApp)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // Quit happens only when the setting is on and exactly one process with this name is
            // running. With two or more instances, Photoshop is left open for the others.
            try
            {
                // check if the photoshop application needs to be closed after export
                if (SettingsContainer.Instance.PhothshopOpenTrueAfterExport && Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length == 1)
                {
                    // closing photoshop (quit)
                    filterApp.Quit();

                    // photoshop is no longer started
                    PhotoshopStarted = false;
                }
            }
            catch (Exception e) // closing Photoshop exception handling
            {
                // A failed Quit leaves PhotoshopStarted true.
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_AppNotClose + Environment.NewLine);
                Log.Error(e.Message);
            }
        }

        /// <summary>
        /// Closes photoshop document file without saving and informing us on the files status
        /// </summary>
        /// <param name="filteredDoc">photoshop document object to be closed</param>
        /// <param name="saveFilteredDoc">to save the file or not</param>
        public static void CloseFilterDocument(dynamic filteredDoc, bool saveFilteredDoc)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // Each branch writes its report line before Close runs. If Close throws, the report
            // already says closing happened, followed by the error line.
            try // closing the document
            {
                // check if we don't need to save the file
                if (!saveFilteredDoc)
                {
                    reporter.AddText(Reporting.reportPath, Environment.NewLine);
                    // The name is read before Close, because the document object should not be
                    // used once it is closed.
                    reporter.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_Photoshop_Tasks_ClosingDocument + filteredDoc.Name + Environment.NewLine, true);

                    // close the document without saving
                    filteredDoc.Close(global::Photoshop.PsSaveOptions.psDoNotSaveChanges);
                }
                else
                {
                    // informing the user the document file is closing and saving
                    reporter.AddText(Reporting.reportPath, Environment.NewLine);
                    reporter.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_Photoshop_Tasks_CloseSaveDocument + filteredDoc.Name + Environment.NewLine, true);

                    // close the document saving changes
                    filteredDoc.Close(global::Photoshop.PsSaveOptions.psSaveChanges);
                }
            }
            catch (Exception e)
            {
                Log.Error($"The file could not be closed or saved: '{e}'");

                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_FileNotCloseSave + Environment.NewLine);
            }
        }

        /// <summary>
        /// Save photoshop document file
        /// </summary>
        /// <param name="filteredDoc">photoshop document object to be saved</param>
        /// <param name="saveFilteredDoc">to save the file or not</param>
        public static void SaveFilterDocument(dynamic filteredDoc, [Optional] bool saveFilteredDoc)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // The optional saveFilteredDoc flag is never read. The method always saves.
            try // saving the document
            {
                // informing the user the document file is saving
                reporter.AddText(Reporting.reportPath, Environment.NewLine);
                // The same message as close-and-save is reused here, even though the document
                // stays open.
                reporter.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_Photoshop_Tasks_CloseSaveDocument + filteredDoc.Name + Environment.NewLine, true);

                // save the document changes
                filteredDoc.Save();
            }
            catch (Exception e)
            {
                Log.Error($"The file could not be closed or saved: '{e}'");

                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_FileNotCloseSave + Environment.NewLine);
            }
        }

        /// <summary>
        /// Create PDF file
        /// </summary>
        /// <param name="filepath">path to the PDF</param>
        /// <param name="filterDoc">filter document to be transformed into PDF</param>
        public static void CreatePDF(string filepath, dynamic filterDoc)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // The PDFSaveOptions ProgID uses PhotoshopVersionNumber. If that is still null because
            // StartPhotoshop has not run, the ProgID has no version suffix.
            try
            {
                // Export photoshop as PDF to be checked
                dynamic pdfOpts = Activator.CreateInstance(Tellevio.Helpers.ComServer.TypeFromProgID("Photoshop.PDFSaveOptions." + PhotoshopVersionNumber));

                // Enabling ALPHA channels
                pdfOpts.AlphaChannels = true;

                // Enabling annotations
                pdfOpts.Annotations = true;

                // Enabling color profile
                pdfOpts.EmbedColorProfile = true;

                // Enabling fonts embedding
                pdfOpts.EmbedFonts = true;

                // Enabling JPEG encoding
                pdfOpts.Encoding = global::Photoshop.PsPDFEncodingType.psPDFJPEG;

                // Disabling interpolation
                pdfOpts.Interpolation = false;

                // Using JPEG quality = 3
                pdfOpts.JPEGQuality = 3;

                // Export the document layers
                pdfOpts.Layers = true;

                // Export spot colors
                pdfOpts.SpotColors = true;

                // Disabling transparency
                pdfOpts.Transparency = false;

                // Don't use outlines
                pdfOpts.UseOutlines = false;

                // Export vector data
                pdfOpts.VectorData = true;

                // Save the PDF
                filterDoc.SaveAs(Path.ChangeExtension(filepath, ".pdf"), pdfOpts);

                // Add information about the PDF to Word report
                reporter.AddText(Reporting.reportPath, Environment.NewLine);
                // The output path is the input path with its extension replaced. For example,
                // "a/b/design.psd" becomes "a/b/design.pdf", overwriting any file with that name.
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_CreatingPdf + Path.ChangeExtension(filepath, ".pdf") + Environment.NewLine, false, false, 0, Path.ChangeExtension(filepath, ".pdf"));
                // The progress message carries only the localized label, without the path.
                SettingsContainer.Instance.ProgressBarMessage = $"{Resources.Localize_Photoshop_Tasks_CreatingPdf}";
            }
            catch (Exception e)
            {
                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Environment.NewLine);
                // On failure, the report still names the target PDF path, so the log entry can be
                // matched to it.
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_PdfNotCreate + Path.ChangeExtension(filepath, ".pdf") + Environment.NewLine);
                Log.Error(e.Message);
            }
        }

        /// <summary>
        /// check if layer exist
        /// </summary>
        /// <param name="illuLayer">illustration layer</param> 
        /// <param name="targetLayer">target layer</param>
        public static bool LayerNameExist(dynamic illuLayer, string targetLayer)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // check if layers
            try
            {
                // search for layer name
                if (illuLayer.Name == targetLayer)
                {
                    // A match at this level returns right away, without looking at the children.
                    return true;
                }

                // search for layersets
                if (illuLayer.Layers.Count > 0)
                {
                    // The loop counts down from Count to 1 because Photoshop COM collections are
                    // indexed from 1, so index 0 is never passed.
                    for (int i = illuLayer.Layers.Count; i > 0; i--)
                    {
                        // search within every layerset
                        if (LayerNameExist(illuLayer.Layers(i), targetLayer))
                        {
                            return true;
                        }
                    }
                }

                // return not true
                return false;
            }
            catch (Exception e)
            {
                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_CheckingLayerError + Environment.NewLine);
                // The catch returns true, which treats an unreadable layer tree the same as a
                // match.
                Log.Error("Error checking if layer exists: " + e.Message);

                // return true anyways, saving process on this particular document will not be executed
                return true;
            }
        }

        /// <summary>
        /// change layer name based on illustration
        /// </summary>
        /// <param name="illuLayer">illustration layer</param>
        /// <param name="sourceLayer">source layer</param> 
        /// <param name="targetLayer">target layer</param> 
        public static bool ChangeLayerName(dynamic illuLayer, string sourceLayer, string targetLayer)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // check if layers
            try
            {
                // search for layer name
                if (illuLayer.Name == sourceLayer)
                {
                    // Add information about the layer in Word report
                    reporter.AddText(Reporting.reportPath, string.Format(Resources.Localize_Photoshop_Tasks_SourceLayerName, illuLayer.Name) + Environment.NewLine);

                    // Every layer or layer set whose name equals sourceLayer is renamed, not just
                    // the first, because the walk continues into children after a match.
                    illuLayer.Name = targetLayer;

                    // These static flags are only set to true here, never cleared. A later
                    // document sees them still set unless the caller resets them between
                    // documents.
                    psDocChangedAndToBeSaved = true;
                    psDocLayerRenamed = true;

                    // The target name is reported from the argument instead of being read back
                    // from the layer.
                    reporter.AddText(Reporting.reportPath, string.Format(Resources.Localize_Photoshop_Tasks_TargetLayerName, targetLayer) + Environment.NewLine);
                    reporter.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_Photoshop_Tasks_ResultLayerRename + Environment.NewLine);
                }

                // search for layersets
                if (illuLayer.Layers.Count > 0)
                {
                    // Children are walked from Count down to 1, matching the 1-based COM indexing.
                    // The return value of each nested call is not used, so the result of this call
                    // depends only on this level.
                    for (int i = illuLayer.Layers.Count; i > 0; i--)
                    {
                        // search within every layerset
                        ChangeLayerName(illuLayer.Layers(i), sourceLayer, targetLayer);
                    }
                }

                // return result
                return true;
            }
            catch (Exception e)
            {
                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_LayerRenaming + Environment.NewLine);
                // Any exception in this layer or a child is reported once at the level where it
                // happens. At that level the method returns false, but the parent ignores that
                // result.
                Log.Error($"Error renaming layer: {e.Message}");

                // return false
                return false;
            }
        }

        /// <summary>
        /// delete all layers with that name
        /// </summary>
        /// <param name="illuDoc">illustration document</param>
        /// <param name="illuLayer">illustration layer</param>
        /// <param name="sourceLayer">source layer</param> 
        public static void DeleteLayer(dynamic illuDoc, dynamic illuLayer, string sourceLayer)
        {
            // create our reporter object for MS Word reporting
            var reporter = new Reporting();

            // check if layers
            try
            {
                // search for layer name
                if (illuLayer.Name == sourceLayer)
                {
                    // make the layer visible if it's not visible
                    if (illuLayer.Visible == false)
                    {
                        // A hidden layer is made visible before it is removed, so the removal does
                        // not depend on its visibility state.
                        illuLayer.Visible = true;
                    }

                    // unlock the layer if it's locked
                    if (illuLayer.Locked == true)
                    {
                        // A locked layer is unlocked first, so the removal is not refused because
                        // of the lock.
                        illuLayer.Locked = false;
                    }

                    // delete the layer
                    illuDoc.Layers.Remove(illuLayer);

                    // Both flags are static and are only ever set to true here. They stay set
                    // across documents until other code resets them.
                    psDocChangedAndToBeSaved = true;
                    // The deleted layer's children are not walked, because the else branch only
                    // searches when there is no match.
                    psDocLayerDeleted = true;

                    reporter.AddText(Reporting.reportPath, string.Format(Resources.Localize_Photoshop_Tasks_DeletedLayer, sourceLayer) + Environment.NewLine);
                }
                else
                {
                    // search for layersets
                    if (illuLayer.Layers.Count > 0)
                    {
                        // The loop runs from the last child back to the first. A layer removed
                        // during the walk then only shifts indices already visited, and the
                        // remaining lower indices still point at the same layers.
                        for (int i = illuLayer.Layers.Count; i > 0; i--)
                        {
                            // search within every layerset
                            DeleteLayer(illuDoc, illuLayer.Layers(i), sourceLayer);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Add message about the error to Word report
                reporter.AddText(Reporting.reportPath, Resources.Localize_Photoshop_Tasks_ErrorDeletingLayer + Environment.NewLine);
                // Errors are only logged and reported. Nothing is rethrown, so the caller cannot
                // tell whether the removal happened.
                Log.Error($"Error deleting layer: {e.Message}");
            }
        }
    }
}
