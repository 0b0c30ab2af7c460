using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tellevio.Base.XML;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Settings;
using Tellevio.Licensing;

namespace Tellevio.CorelDraw.Export
{
    public partial class TextPreprocessing
    {
        private readonly List<TextFrameAttributes> exportFrames = new List<TextFrameAttributes>();

        /// <summary>
        /// Joins the frames that CreateExportText exported into one Word file: page by page, and on
        /// each page in the order of the frame sort setting.
        /// </summary>
        public bool CreateDocMText(object filteredDoc, string filePath)
        {
            DateTime written = DateTime.Now;
            foreach (ExportedShape shape in new OrderedShapeIterator(-2) { Owner = this })
            {
                infoDict[shape.interpreterSerializer] = new Tuple<int, int, string>(shape._ProccesorSerializer, shape.m_TokenizerSerializer, shape._SchemaSerializer);
                // The join takes the files in the order of their write times.
                File.SetLastWriteTime(shape.interpreterSerializer, written = written.AddSeconds(1));
            }
            return JoinExportedRTFFiles(filteredDoc, filePath);
        }

        /// <summary>
        /// Keeps the text of an exported frame for the XML file; until the program is activated the
        /// text is kept as ScrambleText gives it.
        /// </summary>
        private void AddExportFrame(CorelDRAW.Shape shape)
        {
            string text = shape.Text[VGCore.cdrTextFrames.cdrAllFrames];
            exportFrames.Add(new TextFrameAttributes
            {
                TFId = shape.StaticID,
                TextframeTypeInfo = PSLayerKind.psTextLayer,
                LayerName = shape.Layer.Name,
                LayerVisible = shape.Layer.Visible,
                ArtlayerContent = TellevioLicensing.LicensingTasks.AppActivated ? text : ScrambleText.Scramble(text)
            });
        }

        /// <summary>
        /// Writes the kept frames beside the document as filePath + ".xml".
        /// </summary>
        private bool SaveExportXml(string filePath)
        {
            return TellevioXmlSerializer.Serialize(filePath + ".xml", new PSDocumentAttribute
            {
                AIDocumentName = Path.GetFileName(filePath),
                ExportSettingTypeTextOnly = SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly,
                AITextFrames = exportFrames
            });
        }

        /// <summary>
        /// How the ordered join groups, orders and places the exported frames: one group a page,
        /// pages in their order, a frame placed by its position and size in the drawing.
        /// </summary>
        private sealed class ShapeMapping
        {
            public static readonly ShapeMapping Instance = new ShapeMapping();

            public int GetGroupIndex(ExportedShape shape) => shape.m_TokenizerSerializer;

            public int GetKey(IGrouping<int, ExportedShape> page) => page.Key;

            public FramePosition CreateFramePosition(ExportedShape shape) => new FramePosition { X = shape.pageSerializer, Y = shape._BaseSerializer, Width = shape._ExceptionSerializer, Height = shape.ruleSerializer };
        }
    }
}
