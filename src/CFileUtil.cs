using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads and writes the game's local files (tables, mail, records, downloaded assets). Paths are
/// full paths; folders are made as needed. A file that is not there reads as an empty string (text)
/// or null (bytes). The Encrypt/Decrypt forms keep the file in the game's cipher (ExternalLib):
/// the Save...DecryptString forms take the plain text and store it ciphered, the Load forms give
/// the plain text back.
/// </summary>
public class CFileUtil
{
    public static void SaveFile(string path, string content)
    {
        MakeFolder(path);
        File.WriteAllText(path, content ?? string.Empty, new UTF8Encoding(false));
    }

    public static string LoadFile(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return string.Empty;
        }
        return File.ReadAllText(path, Encoding.UTF8);
    }

    public static void SaveObject(byte[] data, string path)
    {
        MakeFolder(path);
        File.WriteAllBytes(path, data ?? new byte[0]);
    }

    public static byte[] LoadObject(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }

    public static byte[] LoadFileBytes(string path)
    {
        return LoadObject(path);
    }

    public static void SaveDecryptString(string content, string path)
    {
        SaveFile(path, ExternalLib.EncryptString(content ?? string.Empty));
    }

    public static string LoadDecryptString(string path)
    {
        string content = LoadFile(path);
        if (string.IsNullOrEmpty(content))
        {
            return string.Empty;
        }
        return ExternalLib.DecryptString(content);
    }

    public static string LoadEncryptString(string path)
    {
        return LoadDecryptString(path);
    }

    public static byte[] LoadEncryptBytes(string path)
    {
        byte[] data = LoadObject(path);
        if (data == null)
        {
            return null;
        }
        return Encoding.UTF8.GetBytes(ExternalLib.DecryptString(Encoding.UTF8.GetString(data)));
    }

    public static void DeleteFile(string path)
    {
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void CreateDirectory(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    private static void MakeFolder(string path)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }
}
