/*
 * Collects the text layers of an open Photoshop document into a dictionary of text frame
 * attributes, keyed by a running frame number. CreateExportContent resets the dictionary, stores
 * the layer script's read for the formatted formats and counts the layers for progress. It then
 * walks the top-level art layers and hands each top-level layer set to GetTextfromLayerSets, which
 * recurses through nested sets. Every text layer goes through GetTextFromLayer, which scrambles
 * its text. The static artLayerID and textLayers are shared by all these methods, so
 * CreateExportContent must set them before the others run.
 */
using log4net;
using Photoshop;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Export;
using Tellevio.Photoshop.Settings;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObvoTra {
    public class AITextframeAttributesCreationExport {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Raised once per text layer that is visited, with the sender set to this type rather than
        /// an instance. TextFrame carries the current frame number and TextFrameTotal carries the
        /// count from PSTextLayerCount, so a handler sees, say, 3 of 10.
        /// </summary>
        public static EventHandler<Progress_Args> TextframeProcessed;

        /// <summary>
        /// Static, so the count set by the last CreateExportContent call is shared by all instances
        /// and read by the static methods when they raise progress.
        /// </summary>
        public static int PSTextLayerCount {
            get { return AITextframeAttributesCreationExport._ResolverManager; }
            set { AITextframeAttributesCreationExport._ResolverManager = value; }
        }

        public ConcurrentDictionary<int, List<TextFrameAttributes>> TotalLayersWithText {
            get { return _StubManager; }
            set { _StubManager = value; }
        }


        public static string parentLayer;
        /// <summary>
        /// Running frame number shared by every method here. It is incremented only after a text
        /// layer is stored, so frame numbers follow visit order across both top-level layers and
        /// layer sets.
        /// </summary>
        public static int artLayerID;
        /// <summary>The layer script's read of the document, for the formatted formats; null for text only.</summary>
        private static List<PsTextLayerDto> textLayers;
        /// <summary>
        /// Writes report lines for the top-level walk; the static methods create their own
        /// Reporting instead.
        /// </summary>
        Reporting setterManager;
        private static int _ResolverManager;
        private ConcurrentDictionary<int, List<TextFrameAttributes>> _StubManager;

        public AITextframeAttributesCreationExport() {
            setterManager = new Reporting();
        }

        /// <summary>
        /// Calls methods to iterate all layers in Document
        /// </summary>
        /// <param name="filterApp">Photoshop, which runs the layer script for the formatted formats</param>
        /// <param name="filteredDoc">Photoshop document open ready to get used</param>
        /// <returns>True for successful export of content</returns>
        public bool CreateExportContent(dynamic filterApp, dynamic filteredDoc, string filePath) {
            // A fresh dictionary on each call, so frames from an earlier export never mix with
            // this one.
            TotalLayersWithText = new ConcurrentDictionary<int, List<TextFrameAttributes>>();
            // The null-conditional leaves textLayers null when the script read gives nothing;
            // every formatted-format lookup in GetTextFromLayer then returns null, and the export
            // fails at the first top-level text layer.
            textLayers = SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly ? null : PhotoshopTextScript.ReadTextLayers(filterApp, filteredDoc)?.Layers;
            CountPSArtlayers countPSArtlayers = new CountPSArtlayers();
            PSTextLayerCount = countPSArtlayers.Counting(filteredDoc);

            // Numbering restarts at 1 for each export, matching the start of the progress count.
            artLayerID = 1;
            try {
                // unstructured art
                foreach (ArtLayer artLayerBaseUnstructuredContent in filteredDoc.ArtLayers) {
                    List<TextFrameAttributes> textFrameAttributes = new List<TextFrameAttributes>();

                    if (artLayerBaseUnstructuredContent.Kind == PsLayerKind.psTextLayer) {
                        textFrameAttributes = GetTextFromLayer(artLayerBaseUnstructuredContent);
                        // A failed read on a top-level layer ends the whole export, closing the
                        // document before returning false.
                        if (textFrameAttributes == null) {
                            setterManager.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_ExportDocuments_Error + Tellevio.Photoshop.Language.Resources.LOC_Setting_Export_TextframeContentNotExported + Environment.NewLine, false);
                            Log.Error("Error: Problem to get text from layers" + filePath);
                            Photoshop_Tasks.CloseFilterDocument(filteredDoc, false);
                            return false;
                        }

                        // The ID is new for each stored layer, so TryAdd would only fail if that
                        // key were already present; this is reported as a warning and the walk
                        // continues.
                        if (TotalLayersWithText.TryAdd(artLayerID, textFrameAttributes) == false) {
                            setterManager.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_ExportDocuments_Warning + Tellevio.Photoshop.Language.Resources.LOC_Setting_Export_CouldNotAddAttributes + Environment.NewLine, false);
                            Log.Info(string.Format("Could not add attributes (textFrameAttributes.TryAdd), Textframe ID {0}", artLayerID));
                        }

                        if (TextframeProcessed != null) {
                            TextframeProcessed(typeof(AITextframeAttributesCreationExport), new Progress_Args {
                                TextFrame = artLayerID,
                                TextFrameTotal = PSTextLayerCount
                            });
                        }

                        artLayerID++;
                    }
                }

                // Layersets
                for (int i = 0; i < filteredDoc.LayerSets.Count; i++) {
                    TotalLayersWithText = GetTextfromLayerSets(filteredDoc.LayerSets[i + 1], TotalLayersWithText);
                }

                return true;
            } catch (Exception) {
                return false;
            }
        }


        /// <summary>
        /// Textframe attributes creation export
        /// </summary>
        /// <param name="oArtLayer">Textframe art layer</param>
        public static List<TextFrameAttributes> GetTextFromLayer(ArtLayer oArtLayer, [Optional] string CurrentLayerSetName) {
            // A static method, so it cannot use the instance's setterManager.
            Reporting logger = new Reporting();

            List<TextFrameAttributes> textFrameAttributesReturnValue = new List<TextFrameAttributes>();

            TextFrameAttributes textFrameAttributes = new TextFrameAttributes();
            try {
                // The frame takes the current counter value; callers increment the counter only
                // after this returns.
                textFrameAttributes.TFId = artLayerID;
                textFrameAttributes.ArtlayerContent = oArtLayer.TextItem.Contents;
                // Control character 0x03 in the layer contents becomes a newline before
                // scrambling.
                textFrameAttributes.ArtlayerContent = textFrameAttributes.ArtlayerContent.Replace("\x3", "\n");
                textFrameAttributes.ArtlayerContent = ScrambleText.Scramble(textFrameAttributes.ArtlayerContent);
                // The optional name arrives as null when omitted, which is the case for top-level
                // layers, so they get an empty set name.
                if (CurrentLayerSetName == null) {
                    textFrameAttributes.LayerSetName = string.Empty;
                } else {
                    textFrameAttributes.LayerSetName = CurrentLayerSetName;
                }
                textFrameAttributes.LayerName = oArtLayer.Name;
                textFrameAttributes.TextframeTypeInfo = (PSLayerKind)oArtLayer.Kind;
                textFrameAttributes.LayerVisible = oArtLayer.Visible;
                textFrameAttributes.ArtlayerFont = oArtLayer.TextItem.Font;
                textFrameAttributes.ArtlayerFontSize = oArtLayer.TextItem.Size;

                // The formatted formats take the frame, with its paragraphs and runs, from the layer
                // script's read. A layer that the script could not read gives null, which callers
                // treat as a failed read.
                if (!SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly) {
                    // The Id is read through dynamic dispatch and converted to long for comparison
                    // with the script's entries; entries carrying an Error are treated as not
                    // found.
                    long layerId = Convert.ToInt64(((dynamic)oArtLayer).Id);
                    PsTextLayerDto layer = textLayers?.FirstOrDefault(l => l.Id == layerId && string.IsNullOrEmpty(l.Error));
                    if (layer == null)
                        return null;
                    // This replaces the object built above, so the earlier fields survive only as
                    // far as ToTextFrame fills them again. Its content and every run value are
                    // still unscrambled, hence the scrambling that follows.
                    textFrameAttributes = PhotoshopTextScript.ToTextFrame(layer, artLayerID);
                    textFrameAttributes.ArtlayerContent = ScrambleText.Scramble(textFrameAttributes.ArtlayerContent);
                    foreach (CharAttributes run in textFrameAttributes.TextframeParagraphs.SelectMany(p => p.ParagraphText))
                        run.Value = ScrambleText.Scramble(run.Value);
                }

                textFrameAttributesReturnValue.Add(textFrameAttributes);
                return textFrameAttributesReturnValue;
            } catch (Exception ex) {
                // A layer with empty contents still returns a list holding whatever fields were
                // set before the exception, so an empty layer is not counted as a failure.
                if (string.IsNullOrEmpty(oArtLayer.TextItem.Contents)) {
                    textFrameAttributesReturnValue.Add(textFrameAttributes);
                    return textFrameAttributesReturnValue;
                }

                Log.Error("Error exporting textframe attributes." + ex.Message);
                logger.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_ExportDocuments_Error + Tellevio.Photoshop.Language.Resources.LOC_Setting_Export_MSG_ExpTextframeAttribute + Environment.NewLine, false);
                logger.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_ExportDocuments_Error + " Layer Name: " + textFrameAttributes.LayerName + Environment.NewLine + " Content: " + textFrameAttributes.ArtlayerContent + Environment.NewLine, false);
                Log.Error(ex.Message);

                // Null signals failure to both callers.
                return null;
            }
        }


        /// <summary>
        /// Loop the LayerSets of the file recursive, for LayerSet structured files
        /// </summary>
        /// <returns>a Dictionary of ArtLayer Attributes</returns>
        public static ConcurrentDictionary<int, List<TextFrameAttributes>> GetTextfromLayerSets(LayerSet CurrentLayerSet, ConcurrentDictionary<int, List<TextFrameAttributes>> totalLayersWithText) {
            Reporting logger = new Reporting();

            try {
                // Child sets are walked before this set's own art layers. Take two top-level text
                // layers numbered 1 and 2, and a set A holding set B with one text layer plus one
                // text layer of its own: B's layer gets 3 and A's gets 4.
                if (CurrentLayerSet.LayerSets.Count > 0) {
                    for (int i = 0; i < CurrentLayerSet.LayerSets.Count; i++) {
                        // recursively one level down
                        GetTextfromLayerSets(CurrentLayerSet.LayerSets[i + 1], totalLayersWithText);
                    }
                }

                foreach (ArtLayer artLayerForeachLayerSetsArtlayers in CurrentLayerSet.ArtLayers) {
                    List<TextFrameAttributes> textFrameAttributes = new List<TextFrameAttributes>();

                    // Smart objects are only reported with a warning; they are not exported.
                    if (artLayerForeachLayerSetsArtlayers.Kind == PsLayerKind.psSmartObjectLayer) {
                        logger.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_Warning_SmartObject + Environment.NewLine, false);
                    }

                    if (artLayerForeachLayerSetsArtlayers.Kind == PsLayerKind.psTextLayer) {
                        textFrameAttributes = GetTextFromLayer(artLayerForeachLayerSetsArtlayers, CurrentLayerSet.Name);
                        // Unlike the top-level walk, a failed read here is reported but does not
                        // stop the walk. The null result is still passed to TryAdd under its ID.
                        if (textFrameAttributes == null) {
                            logger.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_ExportDocuments_Error + Tellevio.Photoshop.Language.Resources.LOC_Setting_Export_TextframeContentNotExported + Environment.NewLine, false);
                            Log.Error("Error: Problems with attributes in LayerSets");
                        }

                        if (totalLayersWithText.TryAdd(artLayerID, textFrameAttributes) == false) {
                            logger.AddText(Reporting.reportPath, Tellevio.Photoshop.Language.Resources.Localize_ExportDocuments_Warning + Tellevio.Photoshop.Language.Resources.LOC_Setting_Export_CouldNotAddAttributes + Environment.NewLine, false);
                            Log.Info(string.Format("Could not add attributes (textFrameAttributes.TryAdd), Textframe ID {0}", artLayerID));
                        }

                        if (TextframeProcessed != null) {
                            TextframeProcessed(typeof(AITextframeAttributesCreationExport), new Progress_Args {
                                TextFrame = artLayerID,
                                TextFrameTotal = PSTextLayerCount
                            });
                        }

                        artLayerID++;
                    }
                }

                return totalLayersWithText;
            } catch (Exception ex) {
                Log.Error("Error: GetTextfromLayerSets" + ex.Message);
                Log.Error(ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Compares Character in Textframes and returns them
        /// </summary>
        public static List<CharAttributes> CompareCharacterAI(List<CharAttributes> textobjekte) {
            List<CharAttributes> temp = new List<CharAttributes>();
            CharAttributes lastElement = null;
            foreach (CharAttributes item in textobjekte) {
                // The first item is compared with null, so it is always added.
                if (item.Equals(lastElement)) {
                    // Appends to the last stored entry equal to this item, which is the one built
                    // from the preceding equal run.
                    temp.Last(to => to.Equals(item)).Value += item.Value;
                } else {
                    // Clones are stored so that merging Values never changes the caller's runs.
                    temp.Add(item.Clone());
                }

                // The comparison uses a clone of the previous input item, not the merged entry
                // whose Value has grown.
                lastElement = item.Clone();
            }

            return temp;
        }
    }
}
