/*
 * Models one paragraph for XML exchange: its indent, spacing, hyphenation and glyph-scaling
 * settings, plus the paragraph's runs of character attributes. XmlSerializer writes each scalar
 * property as an attribute of the paragraph element and each ParagraphText item as a
 * CharacterAttributes child. TextFrameAttributes holds lists of these, which makes this the third
 * level of the tree rooted at PSDocumentAttribute. The static constructor validates the license
 * when the type is first used. Each new instance, including those the serializer creates while
 * reading, runs Bootstrap.Initializer.Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Tellevio.CorelDraw.Models
{
	/// <summary>
	/// Serializable lets runtime serializers copy the private fields directly. XmlType sets the XML
	/// type name to p, while the enclosing member's XmlElement attribute, such as Paragraphs in
	/// TextFrameAttributes, sets the element name where this type is nested.
	/// </summary>
	[Serializable]
	[LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
	[XmlType("p")]
	public class AIParagraphAttributes
	{
		/// <summary>
		/// No field has an initializer, so numbers start at 0, flags at false, and strings and the
		/// list at null until something sets them.
		/// </summary>
		private int _number;

		private double _autoLeadingAmount;

		private bool _hyphenateCapitalizedWords;

		private bool _hyphenation;

		private double _hyphenationPreference;

		private double _hyphenationZone;

		private string _kinsoku;

		private bool _kurikaeshiMojiShori;

		private double _leftIndent;

		private long _maximumConsecutiveHyphens;

		private double _maximumGlyphScaling;

		private double _maximumLetterSpacing;

		private double _maximumWordSpacing;

		private long _minimumAfterHyphen;

		private long _minimumBeforeHyphen;

		private double _minimumGlyphScaling;

		private long _minimumHyphenatedWordSize;

		private double _minimumLetterSpacing;

		private double _minimumWordSpacing;

		private string _mojikumi;

		private double _rightIndent;

		private bool _romanHanging;

		private double _spaceAfter;

		private double _spaceBefore;

		private List<CharAttributes> _paragraphText;

		/// <summary>
		/// Value-type attributes are written even when never set, so an unset Number appears as 0
		/// rather than being left out.
		/// </summary>
		[XmlAttribute]
		public int Number
		{
			get
			{
				return _number;
			}
			set
			{
				_number = value;
			}
		}

		/// <summary>
		/// The serializer formats doubles culture-invariantly, so 12.5 is written with a dot on any
		/// locale.
		/// </summary>
		[XmlAttribute]
		public double AutoLeadingAmount
		{
			get
			{
				return _autoLeadingAmount;
			}
			set
			{
				_autoLeadingAmount = value;
			}
		}

		[XmlAttribute]
		public bool HyphenateCapitalizedWords
		{
			get
			{
				return _hyphenateCapitalizedWords;
			}
			set
			{
				_hyphenateCapitalizedWords = value;
			}
		}

		[XmlAttribute]
		public bool Hyphenation
		{
			get
			{
				return _hyphenation;
			}
			set
			{
				_hyphenation = value;
			}
		}

		[XmlAttribute]
		public double HyphenationPreference
		{
			get
			{
				return _hyphenationPreference;
			}
			set
			{
				_hyphenationPreference = value;
			}
		}

		[XmlAttribute]
		public double HyphenationZone
		{
			get
			{
				return _hyphenationZone;
			}
			set
			{
				_hyphenationZone = value;
			}
		}

		/// <summary>
		/// A null string attribute is left out of the XML, and reading XML without it leaves
		/// Kinsoku null; the same holds for Mojikumi.
		/// </summary>
		[XmlAttribute]
		public string Kinsoku
		{
			get
			{
				return _kinsoku;
			}
			set
			{
				_kinsoku = value;
			}
		}

		[XmlAttribute]
		public bool KurikaeshiMojiShori
		{
			get
			{
				return _kurikaeshiMojiShori;
			}
			set
			{
				_kurikaeshiMojiShori = value;
			}
		}

		[XmlAttribute]
		public double LeftIndent
		{
			get
			{
				return _leftIndent;
			}
			set
			{
				_leftIndent = value;
			}
		}

		/// <summary>
		/// The hyphen counts and the word size are long, while spacing and scaling are double. The
		/// setters accept any value, including negatives, and never check a minimum against its
		/// maximum.
		/// </summary>
		[XmlAttribute]
		public long MaximumConsecutiveHyphens
		{
			get
			{
				return _maximumConsecutiveHyphens;
			}
			set
			{
				_maximumConsecutiveHyphens = value;
			}
		}

		[XmlAttribute]
		public double MaximumGlyphScaling
		{
			get
			{
				return _maximumGlyphScaling;
			}
			set
			{
				_maximumGlyphScaling = value;
			}
		}

		[XmlAttribute]
		public double MaximumLetterSpacing
		{
			get
			{
				return _maximumLetterSpacing;
			}
			set
			{
				_maximumLetterSpacing = value;
			}
		}

		[XmlAttribute]
		public double MaximumWordSpacing
		{
			get
			{
				return _maximumWordSpacing;
			}
			set
			{
				_maximumWordSpacing = value;
			}
		}

		[XmlAttribute]
		public long MinimumAfterHyphen
		{
			get
			{
				return _minimumAfterHyphen;
			}
			set
			{
				_minimumAfterHyphen = value;
			}
		}

		[XmlAttribute]
		public long MinimumBeforeHyphen
		{
			get
			{
				return _minimumBeforeHyphen;
			}
			set
			{
				_minimumBeforeHyphen = value;
			}
		}

		[XmlAttribute]
		public double MinimumGlyphScaling
		{
			get
			{
				return _minimumGlyphScaling;
			}
			set
			{
				_minimumGlyphScaling = value;
			}
		}

		[XmlAttribute]
		public long MinimumHyphenatedWordSize
		{
			get
			{
				return _minimumHyphenatedWordSize;
			}
			set
			{
				_minimumHyphenatedWordSize = value;
			}
		}

		[XmlAttribute]
		public double MinimumLetterSpacing
		{
			get
			{
				return _minimumLetterSpacing;
			}
			set
			{
				_minimumLetterSpacing = value;
			}
		}

		[XmlAttribute]
		public double MinimumWordSpacing
		{
			get
			{
				return _minimumWordSpacing;
			}
			set
			{
				_minimumWordSpacing = value;
			}
		}

		[XmlAttribute]
		public string Mojikumi
		{
			get
			{
				return _mojikumi;
			}
			set
			{
				_mojikumi = value;
			}
		}

		[XmlAttribute]
		public double RightIndent
		{
			get
			{
				return _rightIndent;
			}
			set
			{
				_rightIndent = value;
			}
		}

		[XmlAttribute]
		public bool RomanHanging
		{
			get
			{
				return _romanHanging;
			}
			set
			{
				_romanHanging = value;
			}
		}

		[XmlAttribute]
		public double SpaceAfter
		{
			get
			{
				return _spaceAfter;
			}
			set
			{
				_spaceAfter = value;
			}
		}

		[XmlAttribute]
		public double SpaceBefore
		{
			get
			{
				return _spaceBefore;
			}
			set
			{
				_spaceBefore = value;
			}
		}

		/// <summary>
		/// Items are written as repeated CharacterAttributes elements directly inside the
		/// paragraph, with no wrapping list element. Nothing in this class creates the list, so a
		/// new instance starts with it null.
		/// </summary>
		[XmlElement("CharacterAttributes")]
		public List<CharAttributes> ParagraphText
		{
			get
			{
				return _paragraphText;
			}
			set
			{
				_paragraphText = value;
			}
		}

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor, so reading a document with N
		/// paragraphs runs the initializer N times.
		/// </summary>
		public AIParagraphAttributes()
		{
			Bootstrap.Initializer.Initialize();
		}

		/// <summary>
		/// LicenseManager.Validate throws if no license is granted. Thrown here, the exception
		/// surfaces as a TypeInitializationException, and the type stays unusable for the rest of
		/// the application domain.
		/// </summary>
		static AIParagraphAttributes()
		{
			LicenseManager.Validate(typeof(AIParagraphAttributes));
		}
	}
}
