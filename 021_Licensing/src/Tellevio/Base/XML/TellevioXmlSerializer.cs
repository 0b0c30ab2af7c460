/*
 * Writes an object of any type T to an XML file and reads it back with XmlSerializer, using a
 * fixed TellevioXML root element in both directions. License validation runs once, before the
 * class is first used.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using log4net;

namespace Tellevio.Base.XML
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public static class TellevioXmlSerializer
    {

        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static TellevioXmlSerializer()
        {
            LicenseManager.Validate(typeof(TellevioXmlSerializer));
        }

        public static bool Serialize<T>(string filename, T objecttoserialize)
        {
            try
            {
                // Both methods use the root name TellevioXML, so files only round-trip between
                // them.
                XmlSerializer ser = new XmlSerializer(typeof(T), new XmlRootAttribute("TellevioXML"));
                // StreamWriter creates or overwrites the file and writes UTF-8 by default.
                using (TextWriter writer = new StreamWriter(filename))
                {
                    ser.Serialize(writer, objecttoserialize);
                    writer.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                // The full exception text, including the stack trace, is logged, not just the
                // message.
                Log.Error("Error Serializing document:" + e?.ToString());

                return false;
            }
        }

        public static T Deserialize<T>(string filename)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(T), new XmlRootAttribute("TellevioXML"));
                using (TextReader reader = new StreamReader(filename))
                {
                    T legfrissebb = (T)ser.Deserialize(reader);
                    reader.Close();
                    return legfrissebb;
                }
            }
            catch (Exception e)
            {
                Log.Error("Error Deserializing document:" + e?.ToString());
            }
            // Any failure returns default(T), which is null for reference types, so callers cannot
            // tell a failed read from a stored default value.
            return default(T);
        }

    }
}
