using System;
using System.Collections.Generic;
using System.Linq;

namespace Tellevio.CorelDraw.Export
{
    /// <summary>
    /// Position and size of an exported frame in document units; Y is the top edge and grows
    /// upwards, as in the drawing.
    /// </summary>
    public class FramePosition
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;
    }

    /// <summary>
    /// Orders the frames of one page for the translator.
    /// </summary>
    public static class FrameSorter
    {
        /// <summary>
        /// Returns the indices of the frames in reading order. Off keeps the export order. The row
        /// modes read rows from the top down: a frame joins the row above when its centre lies within
        /// half the smaller height of that row's first frame; inside a row the frames run from the
        /// left or from the right edge.
        /// </summary>
        public static List<int> Order(List<FramePosition> frames, FrameSortMode mode)
        {
            if (mode == FrameSortMode.Off)
            {
                return Enumerable.Range(0, frames.Count).ToList();
            }
            List<List<int>> rows = new List<List<int>>();
            foreach (int index in Enumerable.Range(0, frames.Count).OrderByDescending(i => CenterY(frames[i])))
            {
                List<int> row = rows.LastOrDefault();
                if (row != null && Math.Abs(CenterY(frames[index]) - CenterY(frames[row[0]])) <= 0.5 * Math.Min(frames[index].Height, frames[row[0]].Height))
                {
                    row.Add(index);
                }
                else
                {
                    rows.Add(new List<int> { index });
                }
            }
            return rows.SelectMany(row => mode == FrameSortMode.RowsRightToLeft
                ? row.OrderByDescending(i => frames[i].X + frames[i].Width)
                : row.OrderBy(i => frames[i].X)).ToList();
        }

        private static double CenterY(FramePosition frame) => frame.Y - frame.Height / 2;
    }
}
