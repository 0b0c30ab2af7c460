using System;

namespace ObvoTra
{
	/// <summary>PSLanguage
	/// <para lang="en"> Specifies the application language.</para>
	/// </summary>
	public enum PSLanguage
	{
		/// <summary>
		/// The values start at 1 and must keep matching the editor's numbers for each language;
		/// reordering or inserting members shifts meanings.
		/// </summary>
		psEnglishUSA = 1,
		psEnglishUK = 2,
		psFrench = 3,
		psCanadianFrench = 4,
		psFinnish = 5,
		psGerman = 6,
		psOldGerman = 7,
		psSwissGerman = 8,
		psItalian = 9,
		psNorwegian = 10,
		psNynorskNorwegian = 11,
		psPortuguese = 12,
		psBrazillianPortuguese = 13,
		psSpanish = 14,
		psSwedish = 15,
		psDutch = 16,
		/// <summary>
		/// Value 17 is the last entry, so any number above it has no name here.
		/// </summary>
		psDanish = 17
	}

	/// <summary>PSLayerKind
	/// <para lang="en">Specifies the kind of layer.</para>
	/// </summary>
	public enum PSLayerKind
	{
		//The normal layer. When a layer has been added to a selection using the Selection menu, this constant is returned because it’s treated like any other layer.
		psNormalLayer = 1,
		//Text and other type layers
		psTextLayer,
		//Sold color layer , a solid-color fill layer in Photoshop.
		psSolidFillLayer,
		//GradientFill Layer , 	a gradient-filled layer in Photoshop.
		psGradientFillLayer,
		//Fill Layer , 	a pattern-filled layer in Photoshop.
		psPatternfillLayer,
		//Levels Layer , 	an adjustment layer in Photoshop—Levels layer.
		psLevelsLayer,
		//Curves Layer , 	an adjustment layer in Photoshop—Curves layer.
		psCurvesLayer,
		//Color Balance Layer , 	an adjustment layer in Photoshop—Color Balance layer.
		psColorBalanceLayer,
		//Brightness/Contrast Layer , 	an adjustment layer in Photoshop—Brightness/Contrast layer.
		psBrightnessContrastLayer,
		//Hue/Saturation Layer , 	an adjustment layer in Photoshop—Hue/Saturation layer.
		psHueSaturationLayer,
		//Selective Color Layer , 	an adjustment layer in Photoshop—Selective Color layer.
		psSelectiveColorLayer,
		//Channel Mixer Layer , 	an adjustment layer in Photoshop—Channel Mixer layer.
		psChannelMixerLayer,
		//Gradient Map Layer , 	an adjustment layer in Photoshop—Gradient map layer.
		psGradientMapLayer,
		//Invertion Layer , 	an adjustment layer in Photoshop—Invert layer.
		psInversionLayer,
		//Threshold Layer , 	an adjustment layer in Photoshop—Threshold layer.
		psThresholdLayer,
		//Posterize Layer , 	an adjustment layer in Photoshop—Posterize layer.
		psPosterizeLayer,
		//Smart Object Layer , 	a Smart Object in Photoshop.
		psSmartObjectLayer,
		//PhotoFilterLayer , 	an adjustment layer in Photoshop—Photo filter layer.
		psPhotoFilterLayer,
		//Exposure Layer , 	an adjustment layer in Photoshop—Exposure layer.
		psExposureLayer,
		//Specifies a 3D Photoshop layer.
		psLayer3D,
		//Specifies a video Photoshop layer.
		psVideoLayer,
		//Black And White Layer , 	an adjustment layer in Photoshop—Black & White layer.
		psBlackAndWhiteLayer,
		//Specifies a Vibrance layer.
		psVibrance
	}

	/// <summary>
	/// PSTextComposer
	/// <para lang="en">The value of the Composer property of a TextFrame object that is paragraph text specifies how justification is performed.</para>
	/// </summary>
	public enum PSTextComposer
	{
		//Justification is performed on each single line
		psAdobeSingleLine = 1,
		//Justification is performed on all text in paragraph
		psAdobeEveryLine
	}

	/// <summary>
	/// PSTextDirection
	/// <para lang="en">Specifies how text is positioned.</para>
	/// </summary>
	public enum PsTextDirection
	{
		/// <summary>
		/// psVertical gets 2 because it follows this explicit value of 1.
		/// </summary>
		psHorizontal = 1,
		psVertical
	}

	/// <summary>
	/// PSTextType
	/// <para lang="en">This Enumnare  tells us if the text is paragraph Text or Point text</para>
	/// </summary>
	public enum PsTextType
	{
		/// <summary>
		/// <para lang="en">The kind of text is not known</para>
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// <para lang="en">Specifies point text</para>
		/// </summary>
		psPointText = 1,
		/// <summary>
		/// <para lang="en">Specifies paragraph text</para>
		/// </summary>
		psParagraphText
	}
}
