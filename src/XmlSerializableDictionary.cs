using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

/// <summary>
/// Written as &lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt; under a
/// "Dictionary" root, with each key and value in its own XmlSerializer format.
/// </summary>
[XmlRoot("Dictionary")]
public class XmlSerializableDictionary<TKey, TValue>
: Dictionary<TKey, TValue>, IXmlSerializable {
    /// <summary>
    /// Gets the XML schema.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Xml.Schema.XmlSchema" /> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)" /> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)" /> method.
    /// </returns>
    public System.Xml.Schema.XmlSchema GetSchema() {
        // IXmlSerializable expects null here.
        return (null);
    }

    /// <summary>
    /// Reads the XML.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public void ReadXml(System.Xml.XmlReader reader) {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Must be read before Read(), which moves past the element. An empty <Dictionary/> has no
        // end tag to consume.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();
        if (wasEmpty)
            return;

        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // A duplicate key in the file throws ArgumentException.
            this.Add(key, value);

            reader.ReadEndElement();
            // Skips whitespace so the loop test sees the closing tag.
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes the XML.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void WriteXml(System.Xml.XmlWriter writer) {

        // Writes only the items; the enclosing element comes from the caller or from XmlRoot.
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        foreach (TKey key in this.Keys) {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
