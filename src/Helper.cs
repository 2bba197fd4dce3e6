/*
 * Extension methods that convert any object to an XML string and back with XmlSerializer;
 * SaveManager uses them to keep SaveState in PlayerPrefs.
 */
using UnityEngine;

public static class Helper
{
    public static string Serialize<T>(this T toSerialize)
    {
        // XmlSerializer needs T to be public with a parameterless constructor, and it writes only
        // public fields and properties.
        System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));

        System.IO.StringWriter writer = new System.IO.StringWriter();
        xml.Serialize(writer, toSerialize);
        return writer.ToString();
    }

    public static T Deserialize<T>(this string toDeserialize)
    {
        System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
        System.IO.StringReader reader = new System.IO.StringReader(toDeserialize);
        // The reader rejects DTDs and does not resolve external resources.
        System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Prohibit,
            XmlResolver = null
        });
        return (T) xml.Deserialize(xmlReader);
    }
}
