/*
 * One text frame or layer of the document: its id, visibility, layer kind, layer and layer-set
 * names, font, font size, text and paragraphs. Scalar values are written as XML attributes, the
 * text as a Text child element, and each paragraph as a Paragraphs element of type
 * AIParagraphAttributes. Construction and the license check follow the same pattern as the other
 * models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Tellevio.CorelDraw.Models
{
	[Serializable]
	[LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
	public class TextFrameAttributes
	{
		private long _tfId;

		private bool _layerVisible;

		private PSLayerKind _textframeTypeInfo;

		private string _layerName;

		private string _layerSetName;

		private double _artlayerFontSize;

		private string _artlayerContent;

		private string _artlayerFont;

		private List<AIParagraphAttributes> _textframeParagraphs;

		[XmlAttribute]
		public long TFId
		{
			get
			{
				return _tfId;
			}
			set
			{
				_tfId = value;
			}
		}

		[XmlAttribute]
		public bool LayerVisible
		{
			get
			{
				return _layerVisible;
			}
			set
			{
				_layerVisible = value;
			}
		}

		/// <summary>
		/// An enum attribute is written by its member name, and reading a name that PSLayerKind
		/// lacks makes deserialization fail.
		/// </summary>
		[XmlAttribute]
		public PSLayerKind TextframeTypeInfo
		{
			get
			{
				return _textframeTypeInfo;
			}
			set
			{
				_textframeTypeInfo = value;
			}
		}

		[XmlAttribute]
		public string LayerName
		{
			get
			{
				return _layerName;
			}
			set
			{
				_layerName = value;
			}
		}

		[XmlAttribute]
		public string LayerSetName
		{
			get
			{
				return _layerSetName;
			}
			set
			{
				_layerSetName = value;
			}
		}

		[XmlAttribute]
		public double ArtlayerFontSize
		{
			get
			{
				return _artlayerFontSize;
			}
			set
			{
				_artlayerFontSize = value;
			}
		}

		/// <summary>
		/// Unlike the other scalar values, this one is written as a child element, so a null value
		/// is simply left out.
		/// </summary>
		[XmlElement("Text")]
		public string ArtlayerContent
		{
			get
			{
				return _artlayerContent;
			}
			set
			{
				_artlayerContent = value;
			}
		}

		[XmlAttribute]
		public string ArtlayerFont
		{
			get
			{
				return _artlayerFont;
			}
			set
			{
				_artlayerFont = value;
			}
		}

		[XmlElement("Paragraphs")]
		public List<AIParagraphAttributes> TextframeParagraphs
		{
			get
			{
				return _textframeParagraphs;
			}
			set
			{
				_textframeParagraphs = value;
			}
		}

		public TextFrameAttributes()
		{
			Bootstrap.Initializer.Initialize();
		}

		static TextFrameAttributes()
		{
			LicenseManager.Validate(typeof(TextFrameAttributes));
		}
	}
}
