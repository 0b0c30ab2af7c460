using Syncfusion.DocIO.DLS;
using System;
using System.Collections.Generic;
using log4net;
using System.Linq;
using Photoshop;
using Tellevio.Photoshop.Base;
using System.Reflection;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Models;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.Language;
using Tellevio.Base.XML;

namespace ObvoTra
{
    public class AITextframeAttributesCreationImport
    {


        public static EventHandler<Progress_Args> TextframeProcessedImport;

        static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Tellevio.Base.MSWord.Reporting Reporting = new Tellevio.Base.MSWord.Reporting();

        /// <summary>
        /// stanowi globalny licznik textframeów, w szczególności wykorzystywany jest w przypadku raportu podsumowującego operację eksportu,
        /// w którym będą wymienione wszystkie textframey, które nie mogą zostać wyeksportowane
        ///12-12-2023 Przeniesiono do AITextframeAttributesCreation.cs
        ///17-01-2024 PŁ-48
        /// </summary>
        public static int artLayerID;

        /// <summary>
        /// stanowi liczbę wszystkich textframeów znajdujących się w dokumencie
        ///12-12-2023 Przeniesiono do AITextframeAttributesCreation.cs
        ///17-01-2024 PŁ-48
        /// </summary>
        private static int _PSTextLayerCount;

        public static int PSTextLayerCount { get => _PSTextLayerCount; set => _PSTextLayerCount = value; }

        /// <summary>
        /// Layer id -> TFId of the layers written by the current import, so that an overflow is
        /// reported under the frame number of the translation file.
        /// </summary>
        private static readonly Dictionary<long, long> tfIdByLayerId = new Dictionary<long, long>();
        

        /// <summary> 
        /// 12-12-2023 Przeniesiono z AI_ImportDocument.cs, zmieniono parametry
        /// metoda przetwarza cały dokument i importuje teksty ze wszystkich text framów
        /// </summary>
        /// <param name="filteredDoc">wskazuje na instancję dokumentu illustratora</param>
        /// <param name="filePath">ścieżka do dokumentu illustratora</param>
        /// <param name="toImportComplete">kolekcja obiektów z informacjami o textframach</param>
        /// <param name="filterApp">wskazuje na instancję aplikacji ilustrator</param>
        /// <returns>bool</returns>
        public bool CreateImportContent(dynamic filteredDoc, string filePath, List<TextFrameAttributes> toImportComplete, dynamic filterApp,
            bool importTextOnlyFlag)
        {

            List<TextFrameAttributes> AWDataAttributes = new List<TextFrameAttributes>();

            try
            {
                CountPSArtlayers objCounter = new CountPSArtlayers();
                // The total counted here is used only as TextFrameTotal in the progress events. If
                // counting throws, the document is closed without saving and no text is written.
                PSTextLayerCount = objCounter.Counting(filteredDoc);
            }
            catch (Exception)
            {
                Reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_NotCountTextframes + Environment.NewLine, false, false, 0, null);
                Log.Error("Error: Could not count text frames");
                //zamykamy dokument
                Photoshop_Tasks.CloseFilterDocument(filteredDoc, false);

                return false;
            }

            //ustawiamy poczatkowa watrtosc < tylko dla artLayerID i tylko dla przypadku z tablicami
            artLayerID = 1;
            tfIdByLayerId.Clear();
            FontMapping.StartImport(filterApp);
            // The texts before the import, so that the overflow check measures only the layers it changed.
            Dictionary<long, string> textsBefore = SettingsContainer.Instance.CheckOverflowAfterImport ? OverflowCheck.ReadTexts(filterApp, filteredDoc) : null;

            try
            {
                // Get the ArtLayers collection from the Document object.
                foreach (ArtLayer oArtLayer in filteredDoc.ArtLayers)
                {
                    List<TextFrameAttributes> AWData_List = new List<TextFrameAttributes>();


                    //jestesmy tylko i wyny dla layerow
                    if (oArtLayer.Kind == PsLayerKind.psTextLayer)
                    {
                        if (!PutTextIntoArtlayer(filteredDoc, toImportComplete, filterApp, importTextOnlyFlag, oArtLayer))
                        {
                            Reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_TFimportError + Environment.NewLine, false, false, 0, null);
                            Log.Error("Error: Importing textframe.");
                        }

                        //callback for TextframeProcessed
                        if (TextframeProcessedImport != null)
                        {
                            // The event is raised for every text layer, whether the import
                            // succeeded or not. TextFrame is the 1-based id of the layer just
                            // processed.
                            TextframeProcessedImport(typeof(AITextframeAttributesCreationImport), new Progress_Args
                            {                       
                                TextFrame = artLayerID,
                                TextFrameTotal = PSTextLayerCount
                            });

                        }

                        // Only text layers advance the id, so non-text layers never consume a
                        // TFId.
                        artLayerID++;

                    }
                }

                int iLoop = 0;

                // COM collections are indexed from 1, so group number iLoop is read at iLoop + 1.
                // For example, with Count 3 the groups are read at indices 1, 2 and 3.
                while (iLoop < filteredDoc.LayerSets.Count)
                {

                    //powtórne wywołanie metody,aby iterowac po podfolderach w ArtLayer

                    PutTextIntoArtlayerSets(filteredDoc.LayerSets[(iLoop + 1)], filteredDoc, toImportComplete, filterApp, importTextOnlyFlag);
                    iLoop++;

                }

                // A chosen text language is set on the layers written by a text-only import; the
                // formatted import writes it with each run.
                if (importTextOnlyFlag && TextLanguages.ImportLanguage != null)
                {
                    PhotoshopTextScript.SetTextLanguage(filterApp, filteredDoc, tfIdByLayerId.Keys.ToList(), TextLanguages.ImportLanguage);
                }
                FontMapping.FinishImport();
                if (textsBefore != null)
                {
                    OverflowCheck.CheckChanged(filterApp, filteredDoc, Path.ChangeExtension(filePath, null), textsBefore, tfIdByLayerId);
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception while walking the top-level layers or groups aborts the rest of
                // the walk and returns false, without an entry in the report.
                return false;
            }
        }


        /// <summary>
        /// wstawia text do text framów
        /// 17-01-2024 PŁ-48
        /// </summary>
        /// <param name="illuDoc"> wskazuje na instancję dokumentu illustratora</param>
        /// <param name="toImportComplete">kolekcja obiektów reprezentujących text framy parsowane z XML</param>
        /// <param name="illuApp">instancja  wskazująca na aplikację illustrator</param>
        /// <param name="importTextOnly">wskazuje czy należy zaimportować tylko teksty</param>
        /// <returns></returns>
        public static bool PutTextIntoArtlayer(Object illuDoc,
            List<TextFrameAttributes> toImportComplete, Object illuApp, bool importTextOnly, ArtLayer oArtLayer)
        {
            try
            {

                Reporting Reporting = new Reporting();
                ArtLayer oCurrentArtlayer = oArtLayer;

                #region Find TextFrameAttributes from Art- and LayerSets

                // Text layers are matched to attributes by position, not by name: the shared
                // counter artLayerID is the TFId looked up here. Top-level layers get the first
                // numbers and nested groups continue from there, so the import order must match
                // the order used when the ids were assigned.
                var TextFrameAttributes = toImportComplete.FirstOrDefault(tf => tf.TFId == artLayerID);

                // A missing match is reported, but the method still returns true, so the caller
                // does not add its own import error for this layer.
                if (TextFrameAttributes == null)
                {
                    Reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Import_TFnotFound + artLayerID.ToString() + Environment.NewLine, false, false, 0, null);
                }

                #endregion

                if (oCurrentArtlayer != null && TextFrameAttributes != null)
                {

                    #region import plain text without attributes only

                    // When importTextOnly is false, the frame's paragraphs and runs are written
                    // through the layer script (see the else branch below).
                    if (importTextOnly)
                    {
                        try
                        {
                            string newArtLayerContent = TextFrameAttributes.ArtlayerContent;
                            // The contents are cleared before the new text is written. Line feeds
                            // are converted to carriage returns, which the text item uses as
                            // paragraph breaks, so "a\nb" becomes "a\rb".
                            oCurrentArtlayer.TextItem.Contents = "";
                            //smieci poza rozmiarem textframu sa tak samo
                            oCurrentArtlayer.TextItem.Contents = newArtLayerContent.Replace("\n", "\r");
                            tfIdByLayerId[Convert.ToInt64(((dynamic)oArtLayer).Id)] = artLayerID;
                            //17=01=2024 PŁ-48
                            Reporting.CountText(Convert.ToString(TextFrameAttributes.ArtlayerContent));

                            //wpisujemy rowniez nazwe,compose(rendering) method i visibility z pliku->ArtLayer
                            oArtLayer.Name = TextFrameAttributes.LayerName;
                            oArtLayer.Visible = TextFrameAttributes.LayerVisible;

                            //17-01-2024 PŁ-48
                            if (!String.IsNullOrEmpty(newArtLayerContent))
                            {
                                oArtLayer.TextItem.Font = FontMapping.MapForImport(TextFrameAttributes.ArtlayerFont, newArtLayerContent.Length);
                                oArtLayer.TextItem.Size = TextFrameAttributes.ArtlayerFontSize;
                            }

                            //13-12-2023
                            SettingsContainer.Instance.ProgressBarMessage = newArtLayerContent;

                            return true;
                        }
                        catch (Exception e2)
                        {
                            // When the content is empty, an exception is only logged and the layer
                            // counts as a success. Only layers that have text are written to the
                            // report and return false.
                            if (String.IsNullOrEmpty(TextFrameAttributes.ArtlayerContent))
                            {
                                Log.Error("Error importing textframe importTextOnly:" + e2);
                                return true;
                            }
                            Reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.ImportErrorTF + artLayerID.ToString() + Environment.NewLine, false, false, 0, null);
                            Log.Error("Error importing textframe importTextOnly:" + e2);
                            return false;
                        }

                        #endregion

                    }
                    else
                    {
                        long layerId = Convert.ToInt64(((dynamic)oArtLayer).Id);
                        PsWriteResultDto written = PhotoshopTextScript.WriteTextLayers(illuApp, illuDoc, new List<PsWriteLayerDto> { PhotoshopTextScript.ToWriteLayer(TextFrameAttributes, layerId, SettingsContainer.Instance.ChangeFontSizeWhenImporting, SettingsContainer.Instance.ChangeParagraphOrPointText) });
                        if (written == null || !written.Layers.All(l => l.Ok))
                        {
                            Reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.ImportErrorTF + artLayerID.ToString() + Environment.NewLine, false, false, 0, null);
                            return false;
                        }
                        tfIdByLayerId[layerId] = artLayerID;
                        Reporting.CountText(string.Join(" ", TextFrameAttributes.TextframeParagraphs.SelectMany(p => p.ParagraphText).Select(c => c.Value)));
                    }

                }
                return true;
            }
            catch (Exception ex5)
            {
                Log.Error("Error putting  TextIntoArtlayer" + ex5);
                return false;
            }

        }

        /// <summary>
        /// 12-12-2023 Przeniesiono z AI_ImportDocument.cs, zmieniono parametry
        ///  metoda przegląda strukturę layerów oraz layerów w layerSetach
        /// </summary>
        /// <param name="CurrentLayerSet"></param>
        /// <param name="filteredDoc"></param>
        /// <param name="toImportComplete"></param>
        /// <param name="filterApp"></param>
        /// <returns></returns>
        public static bool PutTextIntoArtlayerSets(LayerSet CurrentLayerSet, dynamic filteredDoc,
            List<TextFrameAttributes> toImportComplete, dynamic filterApp, bool importTextOnlyFlag)
        {
            Reporting Reporting = new Reporting();
            try
            {

                // Child groups are walked before this group's own art layers. The ids handed out
                // therefore depend on this order, and reordering the recursion would shift which
                // attributes each layer receives.
                if (CurrentLayerSet.LayerSets.Count > 0)
                {
                    for (int i = 0; i < CurrentLayerSet.LayerSets.Count; i++)
                    {
                        // Each nested group is visited recursively at the 1-based index i + 1. Its
                        // return value is ignored, so a failure inside one subgroup does not stop
                        // its siblings from being processed.
                        AITextframeAttributesCreationImport.PutTextIntoArtlayerSets(CurrentLayerSet.LayerSets[(i + 1)], filteredDoc, toImportComplete, filterApp, importTextOnlyFlag);
                    }
                }

                foreach (ArtLayer oArtLayer in CurrentLayerSet.ArtLayers)
                {
                    List<TextFrameAttributes> AWData_List = new List<TextFrameAttributes>();


                    if (oArtLayer.Kind == PsLayerKind.psTextLayer)
                    {
                        // The result of the per-layer import is discarded here. Failures inside
                        // groups appear only through the report and log entries that
                        // PutTextIntoArtlayer writes itself.
                        AITextframeAttributesCreationImport.PutTextIntoArtlayer(filteredDoc, toImportComplete, filterApp, importTextOnlyFlag, oArtLayer);

                        if (AWData_List == null)
                        {
                            Reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.LOC_Setting_Export_TextframeContentNotExported + Environment.NewLine, false, false, 0, null);
                            Log.Error("Error: Problems with attributes in LayerSets");
                        }
                        //callback for TextframeProcessed
                        if (TextframeProcessedImport != null)
                        {
                            TextframeProcessedImport(typeof(AITextframeAttributesCreationImport), new Progress_Args
                            {                          
                                TextFrame = artLayerID,
                                TextFrameTotal = PSTextLayerCount
                            });
                         
                        }

                        // The id advances for every text layer, even when the import fails or no
                        // attributes were found. This keeps the numbering of later layers stable.
                        artLayerID++;
                    }
                }
                return true;

            }
            catch (Exception ex4)
            {
                Log.Error("Error:  PutTextIntoArtlayerSets" + ex4.Message);
                Log.Error(ex4.Message);
                return false;
            }
        }
    }
}
