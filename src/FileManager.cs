using System.IO;
using UnityEngine;

/// <summary>
/// Text files under Application.persistentDataPath.
/// </summary>
public class FileManager
{
    public static void SaveFile(string name, string text)
    {
        File.WriteAllText(GetPath(name), text);
    }

    /// <summary>
    /// Null when the file does not exist.
    /// </summary>
    public static string LoadFile(string name)
    {
        string path = GetPath(name);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public static void DeleteFile(string name)
    {
        File.Delete(GetPath(name));
    }

    private static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }
}
