namespace Tellevio.CorelDraw.Base
{
    /// <summary>
    /// Counters of the text frames of the document being processed, read by the progress events of
    /// the export.
    /// </summary>
    public static class CountingTextframes
    {
        public static int CurrentTextframeProcessed;

        public static int TotalNumberOfShapesInDocument;

        public static int NumberRTFilesExported;

        /// <summary>
        /// Starts the counters for a new document: the total is the number of its text shapes, page
        /// by page, those in groups included.
        /// </summary>
        public static void SetNumberOfTextframes(dynamic document)
        {
            ResetCountersOfProgressbar();
            for (int page = 1; page <= document.Pages.Count; page++)
            {
                TotalNumberOfShapesInDocument += CorelDrawShapes.TextShapes(document.Pages[page]).Count;
            }
        }

        public static void ResetCountersOfProgressbar()
        {
            CurrentTextframeProcessed = 0;
            TotalNumberOfShapesInDocument = 0;
            NumberRTFilesExported = 0;
        }
    }
}
