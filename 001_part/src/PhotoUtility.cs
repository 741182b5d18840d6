/*
 * Encodes a texture as PNG and writes it under the persistent data path; the email method only
 * logs a message.
 */
using UnityEngine;
using System.IO;

public class PhotoUtility
{
    static public void SaveToLibrary (Texture2D texture)
    {
	    // The file name is fixed, so each save overwrites the image saved before it.
	    string filename = Application.persistentDataPath + @"/SavedImage.png";

        Debug.Log("Saving image to " + filename);

	    // Save the image into the persistent data area 
	    using (BinaryWriter binary = new BinaryWriter(File.Create (filename)))
	    {
            binary.Write(texture.EncodeToPNG());
	    }
    }

    static public void SendEmail(string subject, string body, Texture2D texture)
    {
        Debug.Log("Emailing image");
    }
}
