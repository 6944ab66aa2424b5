// Stand-in for the publisher SDK's cloud sheets: reads <sheet>.xml from the Data folder beside the
// program (the game's src/Data, copied to the output) with XmlSerializer.
using System;
using System.IO;
using System.Xml.Serialization;

public static class LANRIDORCloud
{
    public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");

    public static T[] ReadSheet<T>(string id, string sheet)
    {
        using (FileStream stream = File.OpenRead(Path.Combine(DataFolder, sheet + ".xml")))
        {
            return (T[])new XmlSerializer(typeof(T[])).Deserialize(stream);
        }
    }
}
