using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObvoTra
{
    /// <summary>
    /// Root of the export. Other than the text frame list, members carry no XML attributes, so each
    /// one is written as a child element named after its property.
    /// </summary>
    [Serializable]
    public class PSDocumentAttribute
    {
        public string TellevioApplication { get; set; }
        /// <summary>
        /// Application that is using the Tellevio COM Connector
        /// </summary>
        public string RemoteApplicationName { get; set; }
        /// <summary>
        /// Version of the application using the COM connector
        /// </summary>
        public string RemoteApplicationVersion { get; set; }
        /// <summary>
        /// Name of the illustrator document
        /// </summary>
        public string AIDocumentName { get; set; }
        /// <summary>
        /// A collection of textframe attributes within a BLUUID/XLIFF it is generally refered as a "textframe"
        /// </summary>
        [XmlElement("Textframes")]
        public List<TextFrameAttributes> AITextFrames { get; set; }
        /// <summary>
        /// Export filters are stored as flat flags and names. Nothing here ties a layer flag to its
        /// name being set.
        /// </summary>
        public bool ExportSettingExportOnlyFromLayer { get; set; }
        public bool ExportSettingExportOnlyFromLayerSet { get; set; }
        public string ExportSettingLayerName { get; set; }
        public string ExportSettingLayerSetName { get; set; }
        public bool ExportSettingEditableText { get; set; }
        public bool ExportSettingTypeTextOnly { get; set; }
    }
}
