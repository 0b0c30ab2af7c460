/*
 * Scores how likely a PDF image is to hold text, and sorts images into coarse types from their
 * bounds, bit depth and share of the page. GetTextProbability calls ClassifyImage first and
 * returns a fixed low score for the icon, logo and banner types. Otherwise it adds weights for
 * aspect ratio, area, bit depth and page coverage (from GetPageCoverageRatio), then clamps the
 * sum. IsTextLikeImage compares that score with a threshold from the shared SettingsContainer
 * instance, which also supplies the aspect, area and coverage limits. Every member is static and
 * keeps no state of its own.
 */
using System;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Graphics.Colors;
using Tellevio.PDF.Models;
using Tellevio.PDF.Settings;
using System.ComponentModel;


namespace Tellevio.Helpers
{
    /// <summary>
    /// LicenseManager.Validate in the static constructor reads this attribute to choose the
    /// provider.
    /// </summary>
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public static class PdfImageAnalysisHelper
    {
        static PdfImageAnalysisHelper()
        {
            // Runs once before the class is first used; if validation throws, the type initializer
            // fails and every later call into the class fails as well.
            LicenseManager.Validate(typeof(PdfImageAnalysisHelper));
        }

        /// <summary>
        /// Determina si una imagen PDF es probablemente texto.
        /// </summary>
        public static bool IsTextLikeImage(IPdfImage image, UglyToad.PdfPig.Content.Page page)
        {
            // A score exactly equal to the threshold counts as text.
            return GetTextProbability(image, page) >= SettingsContainer.Instance.ImageTextProbabilityThreshold;
        }

        /// <summary>
        /// Calcula la probabilidad de que una imagen sea texto.
        /// </summary>
        public static double GetTextProbability(IPdfImage image, UglyToad.PdfPig.Content.Page page)
        {
            if (image == null || page == null)
                return 0.0;

            var settings = SettingsContainer.Instance;
            // Classification runs before the size guard below, so a zero-sized image reaches
            // ClassifyImage, gets Unknown, and then scores 0.0 at that guard.
            var imageType = ClassifyImage(image, page);

            // Descartar iconos, logos o firmas y banners estrechos
            if (imageType == ImageType.SmallIcon ||
                imageType == ImageType.LogoOrSignature ||
                imageType == ImageType.NarrowBanner)
                return 0.1;

            var probability = 0.0;
            var width = image.Bounds.Width;
            var height = image.Bounds.Height;

            // Without this guard, width / height would give an infinite or NaN ratio.
            if (width <= 0 || Math.Abs(height) < double.Epsilon)
                return 0.0;

            var area = width * height;
            var aspectRatio = width / height;

            // Factor 1: Relacion de aspecto
            if (aspectRatio > settings.ImageWideAspectRatio)
                probability += 0.4;
            else if (aspectRatio > settings.ImageDocumentAspectRatio)
                probability += 0.3;

            // Factor 2: Area de la imagen
            if (area > settings.LargeImageArea)
                probability += 0.3;
            else if (area < settings.SmallImageArea)
                probability -= 0.3;

            // Factor 3: Profundidad de color
            if (image.BitsPerComponent == 1)
                probability += 0.3;
            else if (image.BitsPerComponent == 8)
                probability += 0.2;

            // Factor 4: Cobertura de pagina
            var coverageRatio = GetPageCoverageRatio(image, page);
            // Coverage can pass both thresholds, but only the higher weight is added because the
            // branches are exclusive.
            if (coverageRatio > settings.FullPageCoverageThreshold)
                probability += 0.3;
            else if (coverageRatio > settings.LargeCoverageThreshold)
                probability += 0.2;

            if (double.IsNaN(probability) || double.IsInfinity(probability))
                return 0.0;

            // The weights can sum to as much as 1.3 (0.4 + 0.3 + 0.3 + 0.3), which becomes 1.0. A
            // small image that earns nothing else sits at -0.3, which becomes 0.0.
            return Math.Clamp(probability, 0.0, 1.0);
        }

        /// <summary>
        /// Calcula la proporción de cobertura de la imagen respecto a la página.
        /// </summary>
        public static double GetPageCoverageRatio(IPdfImage image, UglyToad.PdfPig.Content.Page page)
        {
            if (image == null || page == null)
                return 0;

            var imageArea = image.Bounds.Width * image.Bounds.Height;
            var pageArea = page.Width * page.Height;

            // Example: a 300 by 200 image on a 600 by 800 page gives 60000 / 480000 = 0.125.
            // Position and overlap are not considered, so bounds larger than the page give a value
            // above 1.
            return pageArea <= 0 ? 0 : imageArea / pageArea;
        }

        /// <summary>
        /// Clasifica el tipo de una imagen PDF.
        /// </summary>
        public static ImageType ClassifyImage(IPdfImage image, UglyToad.PdfPig.Content.Page page = null)
        {
            // The tests run in a fixed order and the first match wins. The page is optional and is
            // used only by the banner test.
            if (image == null)
                return ImageType.Unknown;

            var width = image.Bounds.Width;
            var height = image.Bounds.Height;

            if (width <= 0 || Math.Abs(height) < double.Epsilon)
                return ImageType.Unknown;

            var area = width * height;
            var aspectRatio = width / height;

            // Iconos pequenos (< 50,000 px²)
            if (area < 50000 && aspectRatio > 4)
                return ImageType.SmallIcon;

            // Example: a 200 by 200 image has area 40000 and ratio 1, so it is LogoOrSignature.
            if (area < 60000 && aspectRatio >= 0.8 && aspectRatio <= 1.8)
                return ImageType.LogoOrSignature;

            // Banner estrecho apaisado > area media
            if (area > 80000 && area < 400000 && aspectRatio > 1.2 && aspectRatio < 2.5)
            {
                // Example: a 500 by 300 image at 8 bits per component has area 150000 and ratio
                // about 1.67. It is NarrowBanner when no page is given or when it covers under 70%
                // of the page. A 1-bit image of the same size falls through and ends as Unknown.
                if (image.BitsPerComponent != 1 &&
                    (page is null || (GetPageCoverageRatio(image, page) < 0.7)))
                    return ImageType.NarrowBanner;
            }
            // Esquemas
            if (image.BitsPerComponent == 1 && area > 500000)
                return ImageType.Schematic;

            // Fotografias
            if (image.BitsPerComponent == 8 && area > 700000)
                return ImageType.ContinuousTonePhotography;

            // Documentos escaneados
            if (aspectRatio > 1.8 && area > 500000)
                return ImageType.ScannedPage;

            // Fondo o marca agua
            if (area > 1500000 && aspectRatio <= 2)
                return ImageType.BackgroundOrWatermark;

            // Decoraciones (< 15,000 px²)
            if (area < 15000)
                return ImageType.DecorativeElement;

            // Reached, for example, by a 400 by 100 image: its ratio of exactly 4 misses
            // SmallIcon, and its area of 40000 misses every other rule.
            return ImageType.Unknown;
        }
    }

}
