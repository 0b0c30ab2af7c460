using System;
using System.Linq;

namespace ObvoTra
{
    /// <summary>
    /// The count accumulates in NumberOfArtlayers and is never reset here, so a second Counting
    /// call adds to the first result.
    /// </summary>
    public class CountPSArtlayers
    {
        private int observerItem;

        /// <summary>
        ///     Number of text layers counted so far
        /// </summary>
        public int NumberOfArtlayers { get => observerItem; set => observerItem = value; }

        /// <summary>
        ///     Counts the text layers of the document, including those in nested layer sets
        /// </summary>
        public int Counting(dynamic filteredDoc) 
        {
            //Count of ArtLayers for main
            foreach (Photoshop.ArtLayer item in filteredDoc.ArtLayers)
            {
                if (item.Kind == Photoshop.PsLayerKind.psTextLayer)
                {
                    NumberOfArtlayers++;
                }
            }

            int i = 0;

            //Count of ArtLayers in LayerSets and in Sub LayerSets
            while (i < filteredDoc.LayerSets.Count)
            {
                    // Photoshop COM collections are 1-based, hence i + 1; the running total is
                    // passed in by value and reassigned from the return.
                    NumberOfArtlayers = CountLayerSets(filteredDoc.LayerSets[i + 1], NumberOfArtlayers);  //(Rekursive)
                i++;
            }


            // Returns the accumulated property, which includes any value it held before this call.
            return NumberOfArtlayers;  
        }
    
        /// <summary>
        ///     Adds the text layers of the layer set and its sub layer sets to the counter
        /// </summary>
        private static int CountLayerSets(Photoshop.LayerSet CurrentLayerSet, int counterTextLayers)
        {

            //Sub layer sets are counted by calling the function recursively
            if (CurrentLayerSet.LayerSets.Count > 0)
            {
                for (int i = 0; i < CurrentLayerSet.LayerSets.Count; i++)
                {
                    // Same 1-based indexing; each nested set adds to the total it receives, so
                    // recursion order does not change the sum.
                    counterTextLayers = CountLayerSets(CurrentLayerSet.LayerSets[i + 1], counterTextLayers);   //(Rekursive)
                }
            }

            //Count of ArtLayers
            foreach (Photoshop.ArtLayer item in CurrentLayerSet.ArtLayers)
            {
                if (item.Kind == Photoshop.PsLayerKind.psTextLayer)
                {
                    counterTextLayers++;

                }
            }

            return counterTextLayers;
        }
    }
}
