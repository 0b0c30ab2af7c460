namespace Tellevio.Photoshop.Export
{
    /// <summary>
    /// The order in which FrameSorter puts the exported frames; the numbers are those of the
    /// SortFramesMode setting.
    /// </summary>
    public enum FrameSortMode
    {
        IndexOrder,
        RowsLeftToRight,
        RowsRightToLeft
    }
}
