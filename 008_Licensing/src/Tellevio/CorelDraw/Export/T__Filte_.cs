/*
 * Filters text-frame records by layer settings, and exports CorelDRAW text shapes to one RTF file
 * per shape before merging them into a single DOCX. TextFilter.FilterListExport trims a record
 * list in place and returns null if any step throws. CreateExportContent walks every page, picks
 * text shapes that pass the layer, visibility and lock settings, and exports each selected shape
 * alone to DocumentSaveFolder. For each file it records the shape's StaticID, page and layer in
 * infoDict, keyed by the file's path. JoinExportedRTFFiles must run afterwards on the same
 * instance, because it reads infoDict. It adds a header to each RTF, saves it as a DOCX beside it,
 * then merges every DOCX in the folder into filePath + ".docx".
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.Export;
using Tellevio.Base.MSWord;

namespace Tellevio.CorelDraw.Export
{  
    public class TextFilter
    {
        /// <summary>
        /// The filters run in order on the caller's list, which is changed in place, and that same
        /// instance is returned. Null means one of the steps threw, and later steps are then
        /// skipped.
        /// </summary>
        public static List<TextFrameAttributes> FilterListExport(List<TextFrameAttributes> toSerialize)
        {
            Reporting methodHelper = new Reporting();
                try
                {
                    // When layer-only export is on, records whose LayerName is not exactly the
                    // configured name are removed; string != compares case-sensitively.
                    if (SettingsContainer.Instance.ExportOnlyFromLayer)
                    {
                        toSerialize.RemoveAll(delegate (TextFrameAttributes tf)
                        {
                            return tf.LayerName != SettingsContainer.Instance.LayerName;
                        });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                try
                {
                    // The same filter applied to the layer set name, on whatever the layer filter
                    // left behind.
                    if (SettingsContainer.Instance.ExportOnlyFromLayerSet)
                    {
                        toSerialize.RemoveAll(delegate (TextFrameAttributes tf)
                        {
                            return tf.LayerSetName != SettingsContainer.Instance.LayerSetName;
                        });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                try
                {
                    // With ExportNotEditable off, records whose layer is hidden are dropped.
                    if (!SettingsContainer.Instance.ExportNotEditable)
                    {
                        toSerialize.RemoveAll(delegate (TextFrameAttributes tf)
                        {
                            return tf.LayerVisible == false;
                        });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                //re-count words, update amount of characters
                try
                {
                    // Only the first record's ArtlayerContent is passed to CountText; the count
                    // check keeps an empty list from throwing.
                    if (toSerialize.Count >= 1)
                    {
                        methodHelper.CountText(toSerialize[0].ArtlayerContent);
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                try
                {
                    // This runs after counting, so CountText still sees the full text before the
                    // first record's content is blanked for non-text-only output.
                    if(!SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly && toSerialize.Count > 0)
                    {
                        toSerialize[0].ArtlayerContent = string.Empty;  // remove artlayer content in the xml file as to not overload and keep xml file application readable
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                return toSerialize;
        }
        /// <summary>
        /// Import filtering does nothing and always reports success.
        /// </summary>
        public static bool FilterListImport()
        {
            return true;
        }
    }

    public partial class TextPreprocessing
    {
        private static readonly log4net.ILog serializerHelper = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private Reporting methodHelper = new Reporting();
        /// <summary>
        /// Maps an exported RTF's absolute path to (StaticID, 1-based page number, layer name);
        /// filled by CreateExportContent and read by JoinExportedRTFFiles to build each block
        /// header.
        /// </summary>
        public ConcurrentDictionary<String, Tuple<int, int,string>> infoDict = new ConcurrentDictionary<String, Tuple<int, int, string>>();
        private bool baseHelper;
        /// <summary>
        /// If filteredDoc is not a VGCore.Document, document is null and the first page access
        /// throws inside the try, so the method returns false.
        /// </summary>
        public bool CreateExportContent(object filteredDoc,string filePath)
        {
            Reporting methodHelper = new Reporting();
            VGCore.Document document = filteredDoc as VGCore.Document ;
            try
            {
                // CorelDRAW pages are indexed from 1, so with 3 pages the loop visits 1, 2 and 3.
                for (int pagenumber = 1; pagenumber < (document.Pages.Count + 1); pagenumber++)
                {
                    document.Pages[pagenumber].Activate();
                    foreach (CorelDRAW.Shape shape in document.Pages[pagenumber].Shapes.FindShapes(null, VGCore.cdrShapeType.cdrTextShape, true, null))
                    {
                        // The progress event fires for every text shape, including those skipped
                        // below, and it fires before the increment, so it reports the number
                        // already handled.
                        if (TextframeProcessed != null)
                        {
                            TextframeProcessed(typeof(ExportDocuments), new Progress_Args { TextFrame = CountingTextframes.CurrentTextframeProcessed, TextFrameTotal = CountingTextframes.TotalNumberOfShapesInDocument });
                        }                        
                        CountingTextframes.CurrentTextframeProcessed++;
                        // Export uses the selection range, so clearing first ensures only this
                        // shape ends up in the RTF.
                        document.ClearSelection();
                        // Shapes with empty text are skipped and produce no file.
                        if (!string.IsNullOrEmpty(shape.Text[VGCore.cdrTextFrames.cdrAllFrames]))
                        {
                            // Passes when the layer filter is off or the shape's layer name equals
                            // the configured one.
                            if (!SettingsContainer.Instance.ExportOnlyFromLayer || !(SettingsContainer.Instance.LayerName != shape.Layer.Name))//(test layer  name from shape) if the user specified an layername 
                            {
                                // ExportNotEditable admits hidden shapes; otherwise both the layer
                                // and the shape must be visible.
                                if (SettingsContainer.Instance.ExportNotEditable || (shape.Layer.Visible == true && shape.Visible == true))
                                {
                                    // ExportLockedText admits locked shapes and shapes on
                                    // non-editable layers; otherwise the layer must be editable
                                    // and the shape unlocked.
                                    if (SettingsContainer.Instance.ExportLockedText || (shape.Layer.Editable == true && shape.Locked != true))
                                    {
                                        // Hidden layers and shapes are made visible in the
                                        // document itself, so the export can reach them.
                                        if (SettingsContainer.Instance.ExportNotEditable)
                                        {
                                            if (shape.Layer.Visible == false)
                                            {
                                                shape.Layer.Visible = true;
                                            }
                                            if (shape.Visible == false)
                                            {
                                                shape.Visible = true;
                                            }
                                        }
                                        // Likewise, non-editable layers and locked shapes are
                                        // opened up in the document so the shape can be selected
                                        // and its text edited.
                                        if (SettingsContainer.Instance.ExportLockedText)
                                        {
                                            if (shape.Layer.Editable == false)
                                            {
                                                shape.Layer.Editable = true;
                                            }
                                            if (shape.Locked == true)
                                            {
                                                shape.Locked = false;
                                            }
                                        }
                                        // Selecting only this shape makes the cdrSelection export
                                        // below cover exactly one frame.
                                        shape.Selected = true;
                                        //re-count words, update amount of characters
                                        methodHelper.CountText(shape.Text[VGCore.cdrTextFrames.cdrAllFrames]);
                                        // Artistic text gets CRLF turned into CR, and paragraph
                                        // text (else branch) gets LF. In both cases the first
                                        // character range is deleted first when the text starts
                                        // with CRLF.
                                        if (shape.Text.Type == VGCore.cdrTextType.cdrArtisticText)
                                        {
                                            if (shape.Text[VGCore.cdrTextFrames.cdrAllFrames].Contains("\r\n"))
                                            {
                                                if (shape.Text[VGCore.cdrTextFrames.cdrAllFrames].StartsWith("\r\n"))
                                                {
                                                    shape.Text.Range(0, 1).Delete();
                                                }
                                                shape.Text.Replace("\r\n", "\r", false, 1, true, false);
                                            }
                                        }
                                        else
                                        {
                                            if (shape.Text[VGCore.cdrTextFrames.cdrAllFrames].Contains("\r\n"))
                                            {
                                                if (shape.Text[VGCore.cdrTextFrames.cdrAllFrames].StartsWith("\r\n"))
                                                {
                                                    shape.Text.Range(0, 1).Delete();
                                                }
                                                shape.Text.Replace("\r\n", "\n", false, 1, true, false);
                                            }
                                        }
                                        // The file is named by StaticID, so StaticID 42 gives
                                        // <DocumentSaveFolder>/42.rtf.
                                        string absolutePath = Path.Combine(DocumentSaveFolder, Convert.ToString(shape.StaticID) + ".rtf");
                                        dynamic export = document.ExportEx(absolutePath, VGCore.cdrFilter.cdrRTF, VGCore.cdrExportRange.cdrSelection, null, null);
                                        CountingTextframes.NumberRTFilesExported++;
                                        // The indexer overwrites an existing entry for the same
                                        // path instead of throwing.
                                        infoDict[absolutePath] = new Tuple<int, int, string>(shape.StaticID, pagenumber,shape.Layer.Name);
                                        // Some filters expose a dialog, which is shown before
                                        // Finish; both branches call Finish to complete the
                                        // export.
                                        if (export.HasDialog)
                                        {
                                            export.ShowDialog();
                                            export.Finish();
                                        }
                                        else
                                        {
                                            export.Finish();
                                        }
                                        // The shape is deselected so it does not join the next
                                        // shape's selection.
                                        shape.Selected = false;
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure stops the remaining pages; RTF files already written stay in the
                // folder.
                return false;
            }
        }
        public bool JoinExportedRTFFiles(object filteredDoc, string filePath)
        {
            // Files are processed in write-time order, so blocks follow the order of export.
            foreach (FileInfo item in new DirectoryInfo(DocumentSaveFolder).GetFiles("*.rtf").OrderBy(f => f.LastWriteTime))
            {
                try
                {
                    WordDocument TextframeBlock = new WordDocument();
                    TextframeBlock.EnsureMinimal();
                    // An RTF with no infoDict entry throws KeyNotFoundException here; the catch
                    // below logs it and moves on to the next file.
                    Tuple<int, int,string> info = infoDict[item.FullName];
                    (TextframeBlock.LastSection.AddParagraph() as WParagraph).AppendText(string.Format("[[tellevio-import id=\"{0}\"]]  PAGE: {1}  LAYER: {2}", info.Item1, info.Item2,info.Item3));
                    WParagraph k = TextframeBlock.LastParagraph;
                    // The last child is the header text just appended; it is set to bold gray and
                    // followed by two line breaks before the frame content.
                    if ((k.ChildEntities.LastItem) is WTextRange)
                    {
                        WTextRange l = (k.ChildEntities.LastItem) as WTextRange;
                        l.CharacterFormat.Bold = true;
                        l.CharacterFormat.TextColor = System.Drawing.Color.Gray;
                        k.AppendText(Environment.NewLine);
                        k.AppendText(Environment.NewLine);
                    }
                    if (File.Exists(item.FullName))
                    {
                        WordDocument TextframeInWord = new WordDocument(item.FullName, FormatType.Rtf);
                        // NoBreak lets the imported frame follow the header without starting a new
                        // page.
                        TextframeInWord.Sections[0].BreakCode = SectionBreakCode.NoBreak;
                        TextframeBlock.ImportContent(TextframeInWord);
                        // Every bare CR in the combined block, including those produced for
                        // artistic text, becomes Environment.NewLine.
                        TextframeBlock.Replace("\r", Environment.NewLine, false, false);
                        TextframeInWord.Close();
                        // The DOCX is saved next to its RTF under the same name; these files are
                        // what the merge step below collects.
                        TextframeBlock.Save(item.FullName.Replace(".rtf", ".docx"), FormatType.Docx);
                        TextframeBlock.Close();
                        SettingsContainer.Instance.ProgressBarMessage = "Document saved: " + item.FullName.Replace(".rtf", ".docx");
                    }
                    else
                    {
                        serializerHelper.Warn("nothing to apply");
                    }
                }
                catch (Exception e)
                {
                    serializerHelper.Error(e.Message);
                }
            }
            try
            {
                // Only warns; the merge still runs. With no DOCX present, content.First() below
                // throws, which leads to the "cannot be joined" warning and false.
                if (IsDirectoryEmpty(DocumentSaveFolder))
                {
                    methodHelper.AddText(Reporting.reportPath, CorelDraw.Language.Resources.Localize_ExportDocuments_Warning + " No Textframe to export, folder is empty " + Environment.NewLine, false, false);
                    if (SettingsContainer.Instance.ExportOnlyFromLayer == true)
                        methodHelper.AddText(Reporting.reportPath, CorelDraw.Language.Resources.Localize_ExportDocuments_Warning + " Maybe the selected layer name is wrong " + Environment.NewLine, false, false);
                }
            }
            catch (Exception ex)
            {
                serializerHelper.Error(ex.Message);
                return false;
            }
            try
            {
                var directory = new DirectoryInfo(DocumentSaveFolder);
                // Every .docx in the folder is merged in write-time order, not only those created
                // by this run.
                var content = (from e in directory.GetFiles("*.docx") orderby e.LastWriteTime select e);
                // The oldest DOCX becomes the base document, and the rest are appended to it.
                WordDocument newDocument = new WordDocument((content.First()).FullName);
                newDocument.Sections[0].BreakCode = SectionBreakCode.NoBreak;
                foreach (FileInfo docToMerge in content.Skip(1))
                {
                    WordDocument additionalDoc = new WordDocument(docToMerge.FullName);
                    additionalDoc.Sections[0].BreakCode = SectionBreakCode.NoBreak;
                    newDocument.ImportContent(additionalDoc);
                    SettingsContainer.Instance.ProgressBarMessage = "Create one file for editing: import " + docToMerge.FullName;
                    additionalDoc.Close();
                }
                // Imported sections can carry their own break codes, so all of them are reset to
                // NoBreak after merging.
                foreach (IWSection section in (newDocument.Sections)) //avoid extra page in editor_in_word
                {
                    section.BreakCode = SectionBreakCode.NoBreak;
                }
                // The merged result is saved to filePath with ".docx" appended, and that path is
                // then passed to SaveinSubDirectories.
                newDocument.Save(filePath + ".docx", FormatType.Docx);
                HelpersGeneral.SaveinSubDirectories(filePath + ".docx");
                newDocument.Close();
            }
            catch (Exception e)
            {
                serializerHelper.Error(e.Message);
                methodHelper.AddText(Reporting.reportPath, CorelDraw.Language.Resources.Localize_ExportDocuments_Warning + " Document(s) cannot be joined " + Environment.NewLine, false, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// True only when the folder holds neither files nor subdirectories.
        /// </summary>
        public bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }
    }
}
