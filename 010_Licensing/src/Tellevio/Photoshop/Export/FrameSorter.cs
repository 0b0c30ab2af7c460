using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ObvoTra;

namespace Tellevio.Photoshop.Export
{
   /// <summary>
   /// Orders the exported frames so that they follow the visual layout
   /// of the document instead of the order in which the layers are enumerated.
   /// </summary>
   public static class FrameSorter
   {
      private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Returns the frames sorted for the translator. The collection is not
      /// modified. A frame without known bounds keeps a stable position at the end.
      /// </summary>
      public static List<TextFrameAttributes> Sort(
         List<TextFrameAttributes> frames,
         IReadOnlyDictionary<long, double[]> bounds,
         FrameSortMode mode)
      {
         if (mode == FrameSortMode.IndexOrder || frames == null || frames.Count < 2 || bounds == null || bounds.Count == 0)
         {
            // This returns the caller's own list rather than a copy, as does the fallback below.
            return frames;
         }
         try
         {
            List<FramePosition> positions = new List<FramePosition>();
            foreach (TextFrameAttributes frame in frames)
            {
               // Bounds must be exactly four values: left, top, right, bottom. Other frames get no
               // rank.
               if (!bounds.TryGetValue(frame.PsLayerId, out double[] rc) || rc == null || rc.Length != 4)
               {
                  continue;
               }
               positions.Add(new FramePosition
               {
                  LayerId = frame.PsLayerId,
                  Left = rc[0],
                  Top = rc[1],
                  Right = rc[2],
                  Bottom = rc[3],
               });
            }
            Dictionary<long, int> rank = Rank(positions, mode);
            // OrderBy is stable, so frames without a rank share int.MaxValue and keep their
            // original relative order at the end. Frames with a duplicate layer id all share the
            // first rank.
            return frames.OrderBy(f => rank.TryGetValue(f.PsLayerId, out int r) ? r : int.MaxValue).ToList();
         }
         catch (Exception ex)
         {
            Log.Warn("Frame sorting failed, original order kept. " + ex.Message);
            return frames;
         }
      }

      /// <summary>
      /// Computes the ranks for every frame that has known bounds. Frames are
      /// grouped into rows first - shared baselines are noisy by a few
      /// pixels, so a strict sort by center Y would split a row apart - and a
      /// left-to-right or right-to-left layout is then reflected inside each
      /// row. The rows themselves always read from top to bottom.
      /// </summary>
      private static Dictionary<long, int> Rank(List<FramePosition> positions, FrameSortMode mode)
      {
         Dictionary<long, int> ranks = new Dictionary<long, int>();
         int next = 0;
         List<FramePosition> byCenterY = positions.OrderBy(p => p.CenterY).ToList();
         List<List<FramePosition>> rows = new List<List<FramePosition>>();
         foreach (FramePosition p in byCenterY)
         {
            // For example, a row whose first frame has center Y 100 and height 20 takes a frame
            // with center Y 109 and height 30, because 9 ≤ 0.5 × 20.
            List<FramePosition> last = rows.LastOrDefault();
            // A frame joins the current row when its center lies within half
            // the smaller height of the row's first frame.
            if (last != null && Math.Abs(p.CenterY - last[0].CenterY) <= 0.5 * Math.Min(p.Height, last[0].Height))
            {
               last.Add(p);
            }
            else
            {
               rows.Add(new List<FramePosition> { p });
            }
         }
         foreach (List<FramePosition> row in rows)
         {
            // Right to left orders by the right edge, so frames that share a left edge still
            // follow their right edges.
            foreach (FramePosition p in mode == FrameSortMode.RowsRightToLeft
                  ? row.OrderByDescending(r => r.Right) : row.OrderBy(r => r.Left))
            {
               // TryAdd keeps the first rank when a layer id repeats, instead of throwing.
               ranks.TryAdd(p.LayerId, next++);
            }
         }
         return ranks;
      }

      /// <summary>
      /// Layer bounds of one text frame with the layer id stored as a long.
      /// </summary>
      private class FramePosition
      {
         public long LayerId;
         public double Left;
         public double Top;
         public double Right;
         public double Bottom;
         public double CenterY => (Top + Bottom) / 2;
         /// <summary>
         /// Abs keeps the height positive even when top and bottom are swapped.
         /// </summary>
         public double Height => Math.Abs(Bottom - Top);
      }
   }
}
