using System;
using System.IO;
using System.Xml.Serialization;

namespace QuaviLor.Prospect.Data
{
    /// <summary>
    /// Writes an object with XmlSerializer to a path under the roaming application data folder,
    /// for example "\\Prospect\\Mail.dat". The folder must already exist.
    /// </summary>
    public class Serializer
    {
        public void Serialize(object Data, string Path)
        {
            XmlSerializer xs = new XmlSerializer(Data.GetType());
            StreamWriter sw = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path);
            xs.Serialize(sw, Data);
            sw.Close();
        }
    }
}
