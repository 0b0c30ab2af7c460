/*
 * Holds one run of text together with its character formatting, such as font, size, baseline,
 * OpenType features, overprint flags and colour values in gray, RGB, Lab and CMYK form, as a flat
 * mutable object that XML serialization can read and write. Every property is a plain get/set over
 * its own private field, with no checks or conversion. Equals compares the formatting only, so two
 * runs with different text but identical attributes count as equal, while Clone copies the text as
 * well. Loading the type runs a license check in the static constructor, and every constructor
 * call passes through InitGuard.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Licensing;
using Bootstrap;
using LicenseHelpers;
using log4net;

namespace Tellevio.CorelDraw.Models
{
	/// <summary>
	/// The LicenseProvider attribute is what LicenseManager.Validate in the static constructor
	/// looks up, so removing it changes how that check behaves.
	/// </summary>
	[LicenseProvider(typeof(HardwareLicenseProvider))]
	[Serializable]
	public class CharAttributes
	{
		/// <summary>
		/// Set last in the static constructor and used only by the catch blocks of Equals and
		/// Clone.
		/// </summary>
		private static readonly ILog Log;

		/// <summary>
		/// Backing fields follow in the same order as the properties below; each is read and
		/// written only by its one property and by nothing else in the class.
		/// </summary>
		private string m_PoolPool;

		private int m_RepositoryPool;

		private int m_ModelPool;

		private double _MerchantPool;

		private string composerPool;

		private double _DicPool;

		private double globalPool;

		private double _ClientPool;

		private bool m_RequestPool;

		private bool m_ProxyPool;

		private int identifierPool;

		private int fieldPool;

		private int _ProducerPool;

		private int prototypePool;

		private bool m_TestsPool;

		private int _PrinterPool;

		private double _InstancePool;

		private bool m_RulePool;

		private long observerPool;

		private int comparatorPool;

		private double _AnnotationPool;

		private bool authenticationPool;

		private bool m_MappingPool;

		private bool m_MapPool;

		private bool m_TagPool;

		private double _InterceptorPool;

		private bool m_SetterPool;

		private double _DefinitionPool;

		private long m_TemplatePool;

		private bool m_ExceptionPool;

		private double predicatePool;

		private object m_StructPool;

		private string m_CodePool;

		private double refPool;

		private double systemPool;

		private double paramsPool;

		private double m_ServicePool;

		private double m_AttributePool;

		private double collectionPool;

		private double m_AdapterPool;

		private double rulesPool;

		private double _SerializerPool;

		private double _DatabasePool;

		private double _ResolverPool;

		/// <summary>
		/// The text content is written as a child element named Text, while the other mapped
		/// properties below become XML attributes; nothing is trimmed or checked on assignment, and
		/// a null value is stored as given.
		/// </summary>
		[XmlElement("Text")]
		public string Value
		{
			get
			{
				return m_PoolPool;
			}
			set
			{
				m_PoolPool = value;
			}
		}

		/// <summary>
		/// Each XmlAttribute property is written as an attribute named exactly after the property,
		/// so renaming one changes the XML format and breaks reading files written earlier.
		/// </summary>
		[XmlAttribute]
		public int BaselineDirection
		{
			get
			{
				return m_RepositoryPool;
			}
			set
			{
				m_RepositoryPool = value;
			}
		}

		[XmlAttribute]
		public int BaselinePosition
		{
			get
			{
				return m_ModelPool;
			}
			set
			{
				m_ModelPool = value;
			}
		}

		[XmlAttribute]
		public double BaselineShift
		{
			get
			{
				return _MerchantPool;
			}
			set
			{
				_MerchantPool = value;
			}
		}

		[XmlAttribute]
		public string Textfontname
		{
			get
			{
				return composerPool;
			}
			set
			{
				composerPool = value;
			}
		}

		[XmlAttribute]
		public double FontSize
		{
			get
			{
				return _DicPool;
			}
			set
			{
				_DicPool = value;
			}
		}

		[XmlAttribute]
		public double AkiLeft
		{
			get
			{
				return globalPool;
			}
			set
			{
				globalPool = value;
			}
		}

		[XmlAttribute]
		public double AkiRight
		{
			get
			{
				return _ClientPool;
			}
			set
			{
				_ClientPool = value;
			}
		}

		[XmlAttribute]
		public bool ContextualLigature
		{
			get
			{
				return m_RequestPool;
			}
			set
			{
				m_RequestPool = value;
			}
		}

		[XmlAttribute]
		public bool DiscretionaryLigature
		{
			get
			{
				return m_ProxyPool;
			}
			set
			{
				m_ProxyPool = value;
			}
		}

		[XmlAttribute]
		public int FigureStyle
		{
			get
			{
				return identifierPool;
			}
			set
			{
				identifierPool = value;
			}
		}

		[XmlAttribute]
		public int OpenTypePosition
		{
			get
			{
				return fieldPool;
			}
			set
			{
				fieldPool = value;
			}
		}

		[XmlAttribute]
		public int Alignment
		{
			get
			{
				return _ProducerPool;
			}
			set
			{
				_ProducerPool = value;
			}
		}

		[XmlAttribute]
		public int AlternateGlyphs
		{
			get
			{
				return prototypePool;
			}
			set
			{
				prototypePool = value;
			}
		}

		[XmlAttribute]
		public bool AutoLeading
		{
			get
			{
				return m_TestsPool;
			}
			set
			{
				m_TestsPool = value;
			}
		}

		[XmlAttribute]
		public int Capitalization
		{
			get
			{
				return _PrinterPool;
			}
			set
			{
				_PrinterPool = value;
			}
		}

		[XmlAttribute]
		public double HorizontalScale
		{
			get
			{
				return _InstancePool;
			}
			set
			{
				_InstancePool = value;
			}
		}

		[XmlAttribute]
		public bool Italics
		{
			get
			{
				return m_RulePool;
			}
			set
			{
				m_RulePool = value;
			}
		}

		/// <summary>
		/// KerningMethod and Tracking are the only long properties; any numeric range or meaning of
		/// these integers is not enforced here, so any value is accepted.
		/// </summary>
		[XmlAttribute]
		public long KerningMethod
		{
			get
			{
				return observerPool;
			}
			set
			{
				observerPool = value;
			}
		}

		[XmlAttribute]
		public int Language
		{
			get
			{
				return comparatorPool;
			}
			set
			{
				comparatorPool = value;
			}
		}

		[XmlAttribute]
		public double Leading
		{
			get
			{
				return _AnnotationPool;
			}
			set
			{
				_AnnotationPool = value;
			}
		}

		[XmlAttribute]
		public bool Ligature
		{
			get
			{
				return authenticationPool;
			}
			set
			{
				authenticationPool = value;
			}
		}

		[XmlAttribute]
		public bool NoBreak
		{
			get
			{
				return m_MappingPool;
			}
			set
			{
				m_MappingPool = value;
			}
		}

		[XmlAttribute]
		public bool OverprintFill
		{
			get
			{
				return m_MapPool;
			}
			set
			{
				m_MapPool = value;
			}
		}

		[XmlAttribute]
		public bool OverprintStroke
		{
			get
			{
				return m_TagPool;
			}
			set
			{
				m_TagPool = value;
			}
		}

		[XmlAttribute]
		public double Rotation
		{
			get
			{
				return _InterceptorPool;
			}
			set
			{
				_InterceptorPool = value;
			}
		}

		[XmlAttribute]
		public bool Strikethrough
		{
			get
			{
				return m_SetterPool;
			}
			set
			{
				m_SetterPool = value;
			}
		}

		[XmlAttribute]
		public double StrokeWeight
		{
			get
			{
				return _DefinitionPool;
			}
			set
			{
				_DefinitionPool = value;
			}
		}

		[XmlAttribute]
		public long Tracking
		{
			get
			{
				return m_TemplatePool;
			}
			set
			{
				m_TemplatePool = value;
			}
		}

		[XmlAttribute]
		public bool Underline
		{
			get
			{
				return m_ExceptionPool;
			}
			set
			{
				m_ExceptionPool = value;
			}
		}

		[XmlAttribute]
		public double VerticalScale
		{
			get
			{
				return predicatePool;
			}
			set
			{
				predicatePool = value;
			}
		}

		/// <summary>
		/// The only property with no XML mapping attribute, and typed as object; it is left out of
		/// both Equals and Clone.
		/// </summary>
		public object FillColor
		{
			get
			{
				return m_StructPool;
			}
			set
			{
				m_StructPool = value;
			}
		}

		/// <summary>
		/// FillColorType is stored as a free string next to every colour channel; neither Equals
		/// nor Clone uses it to choose which channels apply, so all channels are compared and
		/// copied whatever it holds.
		/// </summary>
		[XmlAttribute]
		public string FillColorType
		{
			get
			{
				return m_CodePool;
			}
			set
			{
				m_CodePool = value;
			}
		}

		[XmlAttribute]
		public double FontColorGray
		{
			get
			{
				return refPool;
			}
			set
			{
				refPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorRGBRed
		{
			get
			{
				return systemPool;
			}
			set
			{
				systemPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorRGBBlue
		{
			get
			{
				return paramsPool;
			}
			set
			{
				paramsPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorRGBGreen
		{
			get
			{
				return m_ServicePool;
			}
			set
			{
				m_ServicePool = value;
			}
		}

		[XmlAttribute]
		public double FontColorLabA
		{
			get
			{
				return m_AttributePool;
			}
			set
			{
				m_AttributePool = value;
			}
		}

		[XmlAttribute]
		public double FontColorLabB
		{
			get
			{
				return collectionPool;
			}
			set
			{
				collectionPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorLabL
		{
			get
			{
				return m_AdapterPool;
			}
			set
			{
				m_AdapterPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorCMYKBLack
		{
			get
			{
				return rulesPool;
			}
			set
			{
				rulesPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorCMYKCyan
		{
			get
			{
				return _SerializerPool;
			}
			set
			{
				_SerializerPool = value;
			}
		}

		[XmlAttribute]
		public double FontColorCMYKMagenta
		{
			get
			{
				return _DatabasePool;
			}
			set
			{
				_DatabasePool = value;
			}
		}

		[XmlAttribute]
		public double FontColorCMYKYellow
		{
			get
			{
				return _ResolverPool;
			}
			set
			{
				_ResolverPool = value;
			}
		}

		/// <summary>
		/// Returns false for null or any object that is not a CharAttributes, and otherwise
		/// compares formatting property by property without looking at Value or FillColor.
		/// </summary>
		public override bool Equals(object obj)
		{
			try
			{
				if (obj is CharAttributes)
				{
					CharAttributes charAttributes = obj as CharAttributes;
					// Doubles are compared with ==, so a NaN in any double property makes an
					// instance unequal even to itself, while 0.0 and -0.0 compare equal; strings
					// use value equality, and two null font names match. The comparison stops at
					// the first property that differs.
					if (HorizontalScale == charAttributes.HorizontalScale && Strikethrough == charAttributes.Strikethrough && BaselineDirection == charAttributes.BaselineDirection && BaselinePosition == charAttributes.BaselinePosition && BaselineShift == charAttributes.BaselineShift && Textfontname == charAttributes.Textfontname && FontSize == charAttributes.FontSize && AkiLeft == charAttributes.AkiLeft && AkiRight == charAttributes.AkiRight && ContextualLigature == charAttributes.ContextualLigature && DiscretionaryLigature == charAttributes.DiscretionaryLigature && FigureStyle == charAttributes.FigureStyle && OpenTypePosition == charAttributes.OpenTypePosition && Alignment == charAttributes.Alignment && AlternateGlyphs == charAttributes.AlternateGlyphs && AutoLeading == charAttributes.AutoLeading && Capitalization == charAttributes.Capitalization && Italics == charAttributes.Italics && KerningMethod == charAttributes.KerningMethod && Language == charAttributes.Language && Leading == charAttributes.Leading && Ligature == charAttributes.Ligature && NoBreak == charAttributes.NoBreak && OverprintFill == charAttributes.OverprintFill && OverprintStroke == charAttributes.OverprintStroke && Rotation == charAttributes.Rotation && StrokeWeight == charAttributes.StrokeWeight && Tracking == charAttributes.Tracking && Underline == charAttributes.Underline && VerticalScale == charAttributes.VerticalScale && FontColorGray == charAttributes.FontColorGray && FontColorRGBRed == charAttributes.FontColorRGBRed && FontColorRGBBlue == charAttributes.FontColorRGBBlue && FontColorRGBGreen == charAttributes.FontColorRGBGreen && FontColorLabA == charAttributes.FontColorLabA && FontColorLabB == charAttributes.FontColorLabB && FontColorLabL == charAttributes.FontColorLabL && FillColorType == charAttributes.FillColorType && FontColorCMYKBLack == charAttributes.FontColorCMYKBLack && FontColorCMYKCyan == charAttributes.FontColorCMYKCyan && FontColorCMYKMagenta == charAttributes.FontColorCMYKMagenta)
					{
						// The last colour channel is checked on its own, so the result is true
						// only when every earlier check has also passed.
						return FontColorCMYKYellow == charAttributes.FontColorCMYKYellow;
					}
					return false;
				}
				return false;
			}
			catch (Exception ex)
			{
				// Any exception is logged with a fixed prefix and the exception text, and the
				// method returns false rather than letting the exception reach the caller.
				Log.Error(StringDecoder.GetString(0) + ((ex == null) ? ((string)null) : ex.ToString()));
				return false;
			}
		}

		/// <summary>
		/// Builds a new instance through the public setters, so the copy also passes through the
		/// instance constructor and InitGuard; the two objects share no mutable state except the
		/// immutable strings.
		/// </summary>
		public CharAttributes Clone()
		{
			try
			{
				// Copies Value and every formatting property except FillColor, which stays null in
				// the copy; as a result the copy compares equal to the source under Equals, since
				// Equals ignores FillColor too.
				return new CharAttributes
				{
					Value = Value,
					BaselineDirection = BaselineDirection,
					BaselinePosition = BaselinePosition,
					BaselineShift = BaselineShift,
					Textfontname = Textfontname,
					FontSize = FontSize,
					AkiLeft = AkiLeft,
					AkiRight = AkiRight,
					ContextualLigature = ContextualLigature,
					DiscretionaryLigature = DiscretionaryLigature,
					FigureStyle = FigureStyle,
					OpenTypePosition = OpenTypePosition,
					Alignment = Alignment,
					AlternateGlyphs = AlternateGlyphs,
					AutoLeading = AutoLeading,
					Capitalization = Capitalization,
					HorizontalScale = HorizontalScale,
					Italics = Italics,
					KerningMethod = KerningMethod,
					Language = Language,
					Leading = Leading,
					Ligature = Ligature,
					NoBreak = NoBreak,
					OverprintFill = OverprintFill,
					OverprintStroke = OverprintStroke,
					Rotation = Rotation,
					Strikethrough = Strikethrough,
					StrokeWeight = StrokeWeight,
					Tracking = Tracking,
					Underline = Underline,
					VerticalScale = VerticalScale,
					FontColorGray = FontColorGray,
					FontColorRGBRed = FontColorRGBRed,
					FontColorRGBBlue = FontColorRGBBlue,
					FontColorRGBGreen = FontColorRGBGreen,
					FontColorLabA = FontColorLabA,
					FontColorLabB = FontColorLabB,
					FontColorLabL = FontColorLabL,
					FillColorType = FillColorType,
					FontColorCMYKBLack = FontColorCMYKBLack,
					FontColorCMYKCyan = FontColorCMYKCyan,
					FontColorCMYKMagenta = FontColorCMYKMagenta,
					FontColorCMYKYellow = FontColorCMYKYellow
				};
			}
			catch (Exception ex)
			{
				// On failure the error is logged and null is returned, so callers must handle a
				// null copy.
				Log.Error(StringDecoder.GetString(30) + ((ex == null) ? ((string)null) : ex.ToString()));
				return null;
			}
		}

		/// <summary>
		/// Returns only the text content, which can be null when Value has not been set.
		/// </summary>
		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// Every new instance, including those made by Clone and by XML deserialization through
		/// this parameterless constructor, calls InitGuard.Initialize before any property is set.
		/// </summary>
		public CharAttributes()
		{
			InitGuard.Initialize();
		}

		/// <summary>
		/// Runs once, before the first use of the type; if anything here throws, the runtime raises
		/// TypeInitializationException and the type cannot be used for the rest of the application
		/// domain.
		/// </summary>
		static CharAttributes()
		{
			// Validate throws LicenseException when the provider from the class attribute refuses
			// a license, which stops the static constructor before InitGuard and the logger are
			// set up.
			LicenseManager.Validate(typeof(CharAttributes));
			InitGuard.Initialize();
			// The logger is named after the declaring type, found by reflection on the current
			// method, which here is CharAttributes.
			Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
	}
}
