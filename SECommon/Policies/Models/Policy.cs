/*
 * Data contract for a policy's version, default flag, keys and location rules. It round-trips to
 * XML through DataContractSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using PelsaZo.Policies.Models;

namespace SECommon.Policies.Models
{
    [DataContract]
    public class Policy
    {
        [DataMember]
        public int Version { get; set; }
        [DataMember]
        public bool IsDefaultPolicy { get; set; }
        [DataMember]
        public List<Key> Keys { get; set; } = new List<Key>();
        [DataMember]
        public List<LocationRule> LocationRules { get; set; } = new List<LocationRule>();

        /// <summary>
        /// Each read builds a new Policy holding only the raw key and no location rules.
        /// </summary>
        public static Policy Default => new Policy { IsDefaultPolicy = true, Version = 0, Keys = { Key.RawKey } };

        public string SerializeToString(bool indent)
        {
            using var stringWriter = new StringWriter();
            // The inner using disposes the XmlWriter before the text is read, which flushes its
            // buffered output into the StringWriter.
            using (var xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true }))
            {
                new DataContractSerializer(typeof(Policy)).WriteObject(xmlWriter, this);
            }

            return stringWriter.ToString();
        }

        public static Policy Deserialize(string xml)
        {
            using var xmlReader = XmlReader.Create(new StringReader(xml));
            return (Policy)new DataContractSerializer(typeof(Policy)).ReadObject(xmlReader);
        }
    }
}
