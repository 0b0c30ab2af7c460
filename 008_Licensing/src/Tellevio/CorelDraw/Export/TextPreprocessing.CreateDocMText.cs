using System;
using System.IO;
using System.Linq;

namespace Tellevio.CorelDraw.Export
{
    public partial class TextPreprocessing
    {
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
