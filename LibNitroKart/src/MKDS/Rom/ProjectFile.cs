/*
 * XML-serialised project description with Name and Class attributes on the EFEProject root;
 * subclasses add their own fields. GetProjectType reads only the Class attribute to find which
 * subclass FromByteArray should deserialise into. Write produces the XML from the runtime type.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace LibNitroKart.MKDS.Rom
{
    [Serializable()]
    [XmlRoot("EFEProject")]
    public abstract class ProjectFile
    {
        public ProjectFile() { }

        public ProjectFile(string projectName)
        {
            ProjectName = projectName;
        }

        [XmlAttribute("Name")]
        public string ProjectName { get; set; }

        [XmlAttribute("Class")]
        public string ProjectClass { get; set; }

        public static T FromByteArray<T>(byte[] data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(new MemoryStream(data));
        }

        public static Type GetProjectType(byte[] data)
        {
            XmlReader tr = XmlReader.Create(new MemoryStream(data));

            // Three reads step over the XML declaration and the whitespace after it to reach the
            // root element, which is the layout XmlSerializer's indented stream output gives; any
            // other layout would land on a different node.
            tr.Read();
            tr.Read();
            tr.Read();

            tr.MoveToAttribute("Class");

            string typeString = tr.ReadContentAsString();

            tr.Close();

            // Type.GetType returns null when the name cannot be resolved, for example a name that
            // is not assembly-qualified and lies outside this assembly.
            return Type.GetType(typeString);
        }

        public byte[] Write()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix keeps the default xsi and xsd namespace declarations out of
            // the root element.
            ns.Add("", "");
            // Uses the runtime type so that subclass properties are written too.
            XmlSerializer serializer = XmlSerializer.FromTypes(new Type[1] { this.GetType() })[0];
            MemoryStream memoryStream = new MemoryStream();
            serializer.Serialize(memoryStream, this, ns);
            byte[] data = memoryStream.ToArray();
            memoryStream.Close();
            return data;
        }
    }
}
