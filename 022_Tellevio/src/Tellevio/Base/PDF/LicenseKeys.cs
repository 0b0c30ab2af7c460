/*
 * Compile-time string constants holding license keys for the Syncfusion and SautinSoft libraries.
 */
namespace Tellevio.Base.PDF
{
    public static class LicenseKeys
    {
        public const string Syncfusion = "YOUR_SYNCFUSION_LICENSE_KEY";
        public const string SautinSoft = "YOUR_SAUTINSOFT_LICENSE_KEY";
    }
}
