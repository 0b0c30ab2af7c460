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
                infoDict[shape.RtfPath] = new Tuple<int, int, string>(shape.ShapeId, shape.Page, shape.LayerName);
                // The join takes the files in the order of their write times.
                File.SetLastWriteTime(shape.RtfPath, written = written.AddSeconds(1));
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

            public int GetGroupIndex(ExportedShape shape) => shape.Page;

            public int GetKey(IGrouping<int, ExportedShape> page) => page.Key;

            public FramePosition CreateFramePosition(ExportedShape shape) => new FramePosition { X = shape.X, Y = shape.Y, Width = shape.Width, Height = shape.Height };
        }
    }
}
