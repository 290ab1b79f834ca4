using System.IO;
using System.Xml.Serialization;

namespace Yamatan
{
  /// <summary>
  /// Reads and writes a value as an XML file. LoadXml throws on a missing or unreadable file.
  /// </summary>
  public static class Yxml
  {
    public static T LoadXml<T>(string path)
    {
      using (FileStream stream = File.OpenRead(path))
        return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    public static void SaveXml<T>(string path, T value)
    {
      using (FileStream stream = File.Create(path))
        new XmlSerializer(typeof(T)).Serialize(stream, value);
    }
  }
}
