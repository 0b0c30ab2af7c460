/*
 * Filters a list of text-frame records for export using the shared settings, once the static
 * constructor's license check has passed. Each step removes records in place from the caller's
 * list, so the caller sees the filtered list. If any step throws, the method returns null;
 * otherwise it returns the same list instance. Import filtering returns true.
 */
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObvoTra
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class TextFilter
    {
        /// <summary>
        /// Runs once, before the type's first use; if validation throws, later uses of the type
        /// fail with TypeInitializationException.
        /// </summary>
        static TextFilter()
        {
            LicenseManager.Validate(typeof(TextFilter));
        }

        public static List<TextFrameAttributes> FilterListExport(List<TextFrameAttributes> toSerialize)
        {
            Reporting report = new Reporting();

            try
            {
                if (SettingsContainer.Instance.ExportOnlyFromLayer)
                {
                    toSerialize.RemoveAll(tf => tf.LayerName != SettingsContainer.Instance.LayerName);
                }
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                if (SettingsContainer.Instance.ExportOnlyFromLayerSet)
                {
                    toSerialize.RemoveAll(tf => tf.LayerSetName != SettingsContainer.Instance.LayerSetName);
                }
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                if (!SettingsContainer.Instance.ExportNotEditable)
                {
                    // Hidden layers are dropped unless not-editable export is enabled.
                    toSerialize.RemoveAll(tf => !tf.LayerVisible);
                }
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                // Only the first remaining frame is counted, and an empty list skips counting.
                if (toSerialize.Count > 0)
                {
                    report.CountText(toSerialize[0].ArtlayerContent);
                }
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                // This clears the content that the previous step counted, so counting must come
                // first.
                if (!SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly && toSerialize.Count > 0)
                {
                    toSerialize[0].ArtlayerContent = string.Empty;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return toSerialize;
        }

        public static bool FilterListImport()
        {
            return true;
        }
    }
}
