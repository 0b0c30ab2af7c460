namespace Tellevio.CorelDraw.Import
{
    /// <summary>
    /// The names of the translated files and of the document XML that the model
    /// PSDocumentAttribute is written as: its root element, and the element that holds a frame's
    /// text.
    /// </summary>
    public static class XmlSettings
    {
        public const string DOCXextension = ".docx";
        public const string XMLextension = ".xml";
        public const string AttributName = "TellevioXML";
        public const string CellValueName = "Text";
        /// <summary>
        /// Word's end-of-cell mark, which a cell's text may still carry, is dropped.
        /// </summary>
        public const string DocDataEnd = "\a";
        public const string DocDataEndReplace = "";
    }
}
