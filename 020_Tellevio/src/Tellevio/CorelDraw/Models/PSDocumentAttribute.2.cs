/*
 * Root record of the exported document: the names and version of the applications involved, the
 * document name, its text frames and the export settings. None of its properties carry
 * XmlAttribute, so XmlSerializer writes each one as a child element named after the property. Each
 * text frame becomes a Textframes element holding TextFrameAttributes, which in turn holds
 * AIParagraphAttributes. License validation runs once in the static constructor, and
 * Bootstrap.Initializer.Initialize runs on every construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Tellevio.CorelDraw.Models
{
	[Serializable]
	[LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
	public class PSDocumentAttribute
	{
		private string _tellevioApplication;

		private string _remoteApplicationName;

		private string _remoteApplicationVersion;

		private string _aiDocumentName;

		private List<TextFrameAttributes> _aiTextFrames;

		private bool _exportSettingExportOnlyFromLayer;

		private bool _exportSettingExportOnlyFromLayerSet;

		private string _exportSettingLayerName;

		private string _exportSettingLayerSetName;

		private bool _exportSettingEditableText;

		private bool _exportSettingTypeTextOnly;

		/// <summary>
		/// A null string is left out of the XML, so reading the document back leaves the property
		/// null.
		/// </summary>
		public string TellevioApplication
		{
			get
			{
				return _tellevioApplication;
			}
			set
			{
				_tellevioApplication = value;
			}
		}

		public string RemoteApplicationName
		{
			get
			{
				return _remoteApplicationName;
			}
			set
			{
				_remoteApplicationName = value;
			}
		}

		public string RemoteApplicationVersion
		{
			get
			{
				return _remoteApplicationVersion;
			}
			set
			{
				_remoteApplicationVersion = value;
			}
		}

		public string AIDocumentName
		{
			get
			{
				return _aiDocumentName;
			}
			set
			{
				_aiDocumentName = value;
			}
		}

		/// <summary>
		/// Items are written as repeated Textframes elements with no wrapping element. The list
		/// starts null, and nothing in this class fills it.
		/// </summary>
		[XmlElement("Textframes")]
		public List<TextFrameAttributes> AITextFrames
		{
			get
			{
				return _aiTextFrames;
			}
			set
			{
				_aiTextFrames = value;
			}
		}

		/// <summary>
		/// The export flags and the layer and layer-set names are stored independently. Nothing
		/// here checks that a name is set when its flag is true.
		/// </summary>
		public bool ExportSettingExportOnlyFromLayer
		{
			get
			{
				return _exportSettingExportOnlyFromLayer;
			}
			set
			{
				_exportSettingExportOnlyFromLayer = value;
			}
		}

		public bool ExportSettingExportOnlyFromLayerSet
		{
			get
			{
				return _exportSettingExportOnlyFromLayerSet;
			}
			set
			{
				_exportSettingExportOnlyFromLayerSet = value;
			}
		}

		public string ExportSettingLayerName
		{
			get
			{
				return _exportSettingLayerName;
			}
			set
			{
				_exportSettingLayerName = value;
			}
		}

		public string ExportSettingLayerSetName
		{
			get
			{
				return _exportSettingLayerSetName;
			}
			set
			{
				_exportSettingLayerSetName = value;
			}
		}

		public bool ExportSettingEditableText
		{
			get
			{
				return _exportSettingEditableText;
			}
			set
			{
				_exportSettingEditableText = value;
			}
		}

		public bool ExportSettingTypeTextOnly
		{
			get
			{
				return _exportSettingTypeTextOnly;
			}
			set
			{
				_exportSettingTypeTextOnly = value;
			}
		}

		public PSDocumentAttribute()
		{
			Bootstrap.Initializer.Initialize();
		}

		static PSDocumentAttribute()
		{
			LicenseManager.Validate(typeof(PSDocumentAttribute));
		}
	}
}
