/*
 * Declares four enums with explicit integer values starting at 1, so the default value 0 matches
 * no named member in any of them.
 */
namespace Tellevio.CorelDraw.Models
{
    /// <summary>
    /// Values run unbroken from 1 to 23; casting an int outside that range compiles and runs but
    /// yields no named member.
    /// </summary>
    public enum PSLayerKind {
        psNormalLayer = 1,
        psTextLayer = 2,
        psSolidFillLayer = 3,
        psGradientFillLayer = 4,
        psPatternfillLayer = 5,
        psLevelsLayer = 6,
        psCurvesLayer = 7,
        psColorBalanceLayer = 8,
        psBrightnessContrastLayer = 9,
        psHueSaturationLayer = 10,
        psSelectiveColorLayer = 11,
        psChannelMixerLayer = 12,
        psGradientMapLayer = 13,
        psInversionLayer = 14,
        psThresholdLayer = 15,
        psPosterizeLayer = 16,
        psSmartObjectLayer = 17,
        psPhotoFilterLayer = 18,
        psExposureLayer = 19,
        psLayer3D = 20,
        psVideoLayer = 21,
        psBlackAndWhiteLayer = 22,
        psVibrance = 23
    }

    public enum PSTextComposer {
        psAdobeSingleLine = 1,
        psAdobeEveryLine = 2
    }

    public enum PsTextDirection {
        psHorizontal = 1,
        psVertical = 2
    }

    /// <summary>
    /// The int base is the default underlying type, stated explicitly.
    /// </summary>
    public enum PsTextType : int {
        psPointText = 1,
        psParagraphText = 2
    }
}
