namespace Tellevio.CorelDraw.Base
{
    /// <summary>
    /// The progress counters of the text frames of the document in work: how many there are and
    /// how many have been handled. They are static, shared by the import and its progress event.
    /// </summary>
    public static class CountingTextframes
    {
        public static int CurrentTextframeProcessed { get; set; }

        public static int TotalNumberOfShapesInDocument { get; set; }

        public static int NumberRTFilesExported { get; set; }

        /// <summary>
        /// Counts the text frames of every page, as the import visits them, and starts the count of
        /// handled frames from zero.
        /// </summary>
        public static void GetCountTextframes(dynamic doc)
        {
            int total = 0;
            for (int page = 1; page <= doc.Pages.Count; page++)
            {
                total += CorelDrawShapes.TextShapes(doc.Pages[page]).Count;
            }
            TotalNumberOfShapesInDocument = total;
            CurrentTextframeProcessed = 0;
        }

        public static void ResetCountersOfProgressbar()
        {
            CurrentTextframeProcessed = 0;
            TotalNumberOfShapesInDocument = 0;
            NumberRTFilesExported = 0;
        }
    }
}
