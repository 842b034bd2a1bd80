/*
 * Converts between XML and objects of type T using XmlSerializer. LoadStackXml reads either a
 * TextAsset's bytes or a file, and SaveStackXML writes a file. Each call makes a new serializer
 * and disposes its stream.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Com.CG.PirateQuest
{
    /// <summary>
    /// Reads and writes the data tables and the player save as XmlSerializer documents.
    /// </summary>
    public static class XmlSaveLoad<T>
    {
        public static T LoadStackXml(TextAsset aAsset)
        {
            using (MemoryStream tmpStream = new MemoryStream(aAsset.bytes)) {
                return (T)new XmlSerializer(typeof(T)).Deserialize(tmpStream);
            }
        }

        public static T LoadStackXml(string aPath)
        {
            using (FileStream tmpStream = File.OpenRead(aPath)) {
                return (T)new XmlSerializer(typeof(T)).Deserialize(tmpStream);
            }
        }

        public static void SaveStackXML(string aPath, T aData)
        {
            // File.Create overwrites an existing file, so each save replaces the old one whole.
            using (FileStream tmpStream = File.Create(aPath)) {
                new XmlSerializer(typeof(T)).Serialize(tmpStream, aData);
            }
        }
    }
}
