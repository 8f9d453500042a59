/*
 * Stores one string for the player in a single binary file in Unity's persistent data folder and
 * reads it back. SaveData writes a fixed 17-byte header, then either a string record or a null
 * marker, and then an end byte. LoadData skips the header and returns the string only when the
 * record byte is the string marker. RemoveData deletes the file, after which LoadData returns an
 * empty string.
 */
using UnityEngine;
using System.IO;
using System.Text;



public class FileManager
{
    /// <summary>
    /// Built once when the class is first used, so every save, load and delete works on this one
    /// path.
    /// </summary>
    protected static string FilePath = Application.persistentDataPath + "/playerData.dat";

    /// <summary>
    /// The file keeps the layout of a single serialized string:
    /// a 17 byte header, the string record and the end record.
    /// </summary>
    public static void SaveData(string fileContent)
    {
        FileStream fileStream = File.Open(FilePath, FileMode.OpenOrCreate);
        BinaryWriter writer = new BinaryWriter(fileStream, Encoding.UTF8);
        // The header is one byte plus four 32-bit integers, 1 + 4 × 4 = 17 bytes, and LoadData
        // skips exactly that count.
        writer.Write((byte)0);
        writer.Write(1);
        writer.Write(-1);
        writer.Write(1);
        writer.Write(0);
        if (fileContent != null)
        {
            writer.Write((byte)6);
            writer.Write(1);
            // BinaryWriter writes the UTF-8 byte length as a 7-bit encoded prefix before the text,
            // and ReadString reads that prefix back.
            writer.Write(fileContent);
        }
        else
        {
            writer.Write((byte)10);
        }
        writer.Write((byte)11);
		writer.Close();
    }

    public static string LoadData()
    {
        // An empty string means there is no file. Null means the file has no string record, as
        // after SaveData(null) wrote the 10 marker.
        string playerData = string.Empty;
        if (File.Exists(FilePath))
        {
			FileStream fileStream = File.Open(FilePath, FileMode.Open);
			BinaryReader reader = new BinaryReader(fileStream, Encoding.UTF8);
			reader.ReadBytes(17);
			playerData = null;
			if (reader.ReadByte() == 6)
			{
				// Skips the integer written after the 6 marker so that the reader sits on the
				// length-prefixed string.
				reader.ReadInt32();
				playerData = reader.ReadString();
			}
			reader.Close();
		}
		return playerData;
    }

    public static void RemoveData()
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }
    }
}
