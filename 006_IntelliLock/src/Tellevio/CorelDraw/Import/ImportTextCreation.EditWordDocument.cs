/*
 * Splits a Word document at "//BREAK-name//" marker paragraphs into separate .docx files, then
 * loads each file into the CorelDRAW text shape whose static ID matches the file name.
 * EditWordDocument writes the parts into DocumentSaveFolder. EditIndexWordDocument then walks
 * every page's text shapes and replaces their text with the matching file. Before each import it
 * briefly unlocks and shows the shape and its layer, keeping the prior state in four private
 * flags, and restores that state afterwards. Both methods catch every exception and return false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Tellevio.CorelDraw.Settings;
using System.Text.RegularExpressions;
using System.IO;
using log4net;
using System.Reflection;
using System.Linq;
using Tellevio.Licensing;

namespace Tellevio.CorelDraw.Import
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public partial class ImportTextCreation
    {

        private Reporting m_BroadcasterValue = new Reporting();


        /// <summary>
        /// Runs once, before the type is first used; if LicenseManager.Validate throws, type
        /// initialization fails and no member of ImportTextCreation can be used.
        /// </summary>
        static ImportTextCreation()
        {
            LicenseManager.Validate(typeof(ImportTextCreation));
        }

        /// <summary>
        /// Returns true once every marker has been processed. A part whose name resolves outside
        /// the save folder is skipped without error.
        /// </summary>
        public bool EditWordDocument(object filteredDoc, string filePath, object filterApp)
        {
            // A new GUID per run gives each import its own subfolder under the input folder;
            // EditIndexWordDocument reads from the same folder, so it has to run on this instance
            // after this method.
            DocumentSaveFolderGuid = Guid.NewGuid();
            try
            {
                if (!Directory.Exists(DocumentSaveFolder))
                    Directory.CreateDirectory(DocumentSaveFolder);
                // The source is opened as a legacy binary .doc file (FormatType.Doc).
                WordDocument sourceDocument = new WordDocument(filePath, FormatType.Doc);
                Regex breakPattern = new Regex("//BREAK-(.+)//");
                // Each match marks the start of one part, and the following match marks its end.
                TextSelection[] breakMarkers = sourceDocument.FindAll(breakPattern);
                // With markers A, B and C, part A gets the paragraphs strictly between A and B,
                // part B those between B and C, and part C everything after C through the
                // document's last paragraph.
                for (int i = 0; i < breakMarkers.Count(); i++)
                {
                    // A single flat list across all sections lets start and end positions be
                    // compared even when two markers lie in different sections.
                    List<WParagraph> paragraphs = new List<WParagraph>();
                    foreach (WSection section in sourceDocument.Sections)
                    {
                        foreach (WParagraph paragraph in section.Paragraphs)
                        {
                            paragraphs.Add(paragraph);
                        }
                    }
                    // The marker paragraph is found by searching for its text, case-sensitive and
                    // whole-word, and taking the paragraph that owns the found range.
                    WParagraph startParagraph = ((ParagraphItem)sourceDocument.Find(breakMarkers[i].SelectedText, true, true).GetAsOneRange()).OwnerParagraph;
                    WParagraph endParagraph = null;
                    bool isLastItem = false;
                    if (i + 1 == breakMarkers.Count())
                    {
                        endParagraph = paragraphs.Last();
                        isLastItem = true;
                    }
                    else
                    {
                        endParagraph = ((ParagraphItem)sourceDocument.Find(breakMarkers[i + 1].SelectedText, true, true).GetAsOneRange()).OwnerParagraph;
                    }
                    int startIndex = paragraphs.IndexOf(startParagraph);
                    int endIndex = paragraphs.IndexOf(endParagraph);
                    WordDocument partDocument = new WordDocument();
                    partDocument.AddSection();
                    if (isLastItem)
                    {
                        // For the last part the end is the final paragraph itself, so the bound is
                        // inclusive. For example, startIndex 10 and endIndex 15 copy paragraphs 11
                        // to 15 here, but only 11 to 14 in the other branch, which leaves out the
                        // next marker.
                        for (int j = startIndex + 1; j <= endIndex; j++)
                        {
                            // The copies are clones, so the source paragraphs stay in
                            // sourceDocument and later Find calls on it still work.
                            partDocument.LastSection.Body.ChildEntities.Add((IEntity)((Entity)paragraphs[j]).Clone());
                        }
                    }
                    else
                    {
                        for (int k = startIndex + 1; k < endIndex; k++)
                        {
                            partDocument.LastSection.Body.ChildEntities.Add((IEntity)((Entity)paragraphs[k]).Clone());
                        }
                    }
                    //remove unwanted leading empty paragraphs
                    if (partDocument.LastSection.Body.ChildEntities.Count > 2 && (partDocument.LastSection.Body.ChildEntities[0] as WParagraph).Text == string.Empty && (partDocument.LastSection.Body.ChildEntities[1] as WParagraph).Text == string.Empty)
                    {
                        // Index 1 is removed before index 0; in the other order the second removal
                        // would hit what was originally the third entity.
                        partDocument.LastSection.Body.ChildEntities.RemoveAt(1);
                        partDocument.LastSection.Body.ChildEntities.RemoveAt(0);
                    }
                    Regex namePattern = new Regex("//BREAK-(.+)//");
                    // The capture group becomes the file name: "//BREAK-1234//" gives "1234". The
                    // greedy group runs to the last "//" in the paragraph.
                    Match nameMatch = namePattern.Match(startParagraph.Text);
                    if (nameMatch.Success)
                    {
                        string targetFile = Path.Combine(DocumentSaveFolder, nameMatch.Groups[1].Value + ".docx");
                        // A name such as "..\x" would resolve outside the folder, so the part is
                        // closed and not saved.
                        if (!IsInsideFolder(DocumentSaveFolder, targetFile))
                        {
                            partDocument.Close();
                            continue;
                        }
                        // Without activation, each of these two-character sequences in the part is
                        // replaced with "FREE" before saving.
                        if (!TellevioLicensing.LicensingTasks.AppActivated)
                        {
                            partDocument.Replace("##", "FREE", false, false);
                            partDocument.Replace("//", "FREE", false, false);
                            partDocument.Replace("))", "FREE", false, false);
                            partDocument.Replace("((", "FREE", false, false);
                            partDocument.Replace("@@", "FREE", false, false);
                        }
                        partDocument.Save(targetFile, FormatType.Docx);
                        partDocument.Close();
                        // The progress message shows the part just saved; it is cleared after the
                        // loop.
                        SettingsContainer.Instance.ProgressBarMessage = "Slide " + nameMatch.Groups[1].Value + ".docx";
                    }
                }
                SettingsContainer.Instance.ProgressBarMessage = "";
                return true;
            }
            catch (Exception)
            {

                // Parts saved before the exception stay on disk.
                return false;
            }

        }


        /// <summary>
        /// Both paths are made absolute. Exactly one separator is appended to the folder so that
        /// "C:\a\b" does not match "C:\a\bc\x.docx". The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string file)
        {
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// If filteredDoc is not a VGCore.Document, the cast yields null, the first Pages access
        /// throws inside the try, and the method returns false.
        /// </summary>
        public bool EditIndexWordDocument(object filteredDoc)
        {
            Reporting reporting = new Reporting();
            VGCore.Document document = filteredDoc as VGCore.Document;
            try
            {
                // CorelDRAW page collections are 1-based, so the loop runs from 1 through Count.
                for (int i = 1; i < document.Pages.Count + 1; i++)
                {
                    document.Pages[i].Activate();
                    // The true argument makes the search include text shapes nested inside other
                    // shapes, not only top-level ones.
                    VGCore.ShapeRange textShapes = document.Pages[i].Shapes.FindShapes(null, VGCore.cdrShapeType.cdrTextShape, true, null);
                    document.Pages[i].Shapes.FindShapes(null, VGCore.cdrShapeType.cdrCustomShape, true, null);
                    foreach (CorelDRAW.Shape shape in textShapes)
                    {
                        // The event arguments read the counter before it is incremented for this
                        // shape.
                        if (TextframeProcessedImport != null)
                            TextframeProcessedImport.Invoke(typeof(ImportTextCreation), new Progress_Args
                            {
                                TextFrame = CountingTextframes.CurrentTextframeProcessed,
                                TextFrameTotal =
                                                                    CountingTextframes.TotalNumberOfShapesInDocument
                            });
                        CountingTextframes.CurrentTextframeProcessed++;
                        // The file name matches the parts EditWordDocument wrote: a shape with
                        // StaticID 1234 reads 1234.docx, which came from the marker
                        // "//BREAK-1234//".
                        string docxFile = Path.Combine(DocumentSaveFolder, Convert.ToString(shape.StaticID) + ".docx");
                        if (File.Exists(docxFile))
                        {
                            document.ClearSelection();
                            // Shapes that currently have no text are left unchanged even when a
                            // matching file exists.
                            if (!string.IsNullOrEmpty(shape.Text[VGCore.cdrTextFrames.cdrAllFrames]))
                            {
                                // The flags are reset for every shape so state saved for a
                                // previous shape is not restored onto this one. Each flag changes
                                // only when its property would block the import.
                                LayerWasEditable = true;
                                LayerWasVisible = true;
                                ShapeWasVisible = true;
                                ShapeWasLocked = false;
                                if (!shape.Layer.Editable)
                                {
                                    LayerWasEditable = shape.Layer.Editable;
                                    shape.Layer.Editable = true;
                                }
                                if (!shape.Layer.Visible)
                                {
                                    LayerWasVisible = shape.Layer.Visible;
                                    shape.Layer.Visible = true;
                                }
                                if (shape.Locked)
                                {
                                    ShapeWasLocked = shape.Locked;
                                    shape.Locked = false;
                                }
                                if (!shape.Visible)
                                {
                                    ShapeWasVisible = shape.Visible;
                                    shape.Visible = true;
                                }
                                shape.Selected = true;
                                // Clearing every frame first makes the imported text replace the
                                // old content instead of being added to it.
                                shape.Text[VGCore.cdrTextFrames.cdrAllFrames] = "";
                                shape.Text.ImportFromFile(docxFile, 1, VGCore.cdrTextIndexingType.cdrParagraphIndexing);
                                reporting.CountText(shape.Text[VGCore.cdrTextFrames.cdrAllFrames]);
                                // The shape's own state is restored first, then the layer's,
                                // reversing the order in which they were unlocked.
                                if (!ShapeWasVisible)
                                {
                                    shape.Visible = ShapeWasVisible;
                                }
                                if (ShapeWasLocked)
                                {
                                    shape.Locked = ShapeWasLocked;
                                }
                                if (!LayerWasEditable)
                                {
                                    shape.Layer.Editable = LayerWasEditable;
                                }
                                if (!LayerWasVisible)
                                {
                                    shape.Layer.Visible = LayerWasVisible;
                                }
                                shape.Selected = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Shapes already processed keep their imported text.
                return false;
            }
            return true;
        }


        #region Saved shape state
        /// <summary>
        /// Backing fields for the state saved before each import and restored after it.
        /// </summary>
        private bool m_MapValue;

        private bool LayerWasEditable
        {
            get { return m_MapValue; }
            set { m_MapValue = value; }
        }

        private bool _ErrorValue;

        private bool ShapeWasLocked
        {
            get { return _ErrorValue; }
            set { _ErrorValue = value; }
        }

        private bool classValue;

        private bool LayerWasVisible
        {
            get { return classValue; }
            set { classValue = value; }
        }

        private bool predicateValue;

        private bool ShapeWasVisible
        {
            get { return predicateValue; }
            set { predicateValue = value; }
        }
        #endregion
    }
}
