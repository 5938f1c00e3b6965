/*
 * Reads and writes the whole globalgamemanagers file under Application.dataPath, or another given
 * path. Errors are logged and reported as null or false, not thrown. IndexOfVRFlag looks for two
 * ASCII markers in the bytes and returns a byte offset past the second one.
 */
using System;
using System.IO;
using UnityEngine;

public class FileHackGlobalGameManagers
{
    public static string Path 
    {
        get { return Application.dataPath + "/globalgamemanagers"; }
    }


    public static byte[] ReadAllBytes(string path = "")
    {
        if(string.IsNullOrEmpty(path))
        {
            path = FileHackGlobalGameManagers.Path;
        }
        // Stays null when the read throws, so callers must check for null before use.
        byte[] data = null;
        try
        {
            data = File.ReadAllBytes(path);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return data;
    }

    public static bool WriteAllBytes(byte[] src, string path = "")
    {
        if (string.IsNullOrEmpty(path))
        {
            path = FileHackGlobalGameManagers.Path;
        }
        bool ret = false;
        try
        {
            File.WriteAllBytes(path, src);
            ret = true;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return ret;
    }

    public static int IndexOfVRFlag(byte[] src)
    {
        if (src == null || src.Length <= 0)
        {
            return -1;
        }
        string head_ = "com.";
        string foot_ = "1.0";
        // A result of 0 is treated as not found, the same as -1.
        int head = IndexOf(src, 0, head_);
        if (head <= 0)
        {
            return -1;
        }
        // The search starts at head, so the second marker must follow the first.
        int foot = IndexOf(src, head, foot_);
        if (foot <= 0)
        {
            return -1;
        }
        // For example, with foot at 100 this gives 100 + 3 + 9 = 112, which is returned only if it
        // lies inside the array.
        int pos = foot + foot_.Length + 9;
        return pos < src.Length ? pos : -1;
    }

    public static int IndexOf(byte[] src, int offset, string text)
    {
        // Each char is cast to a byte, so only single-byte characters match. The text must be
        // non-empty because head[0] is read below.
        byte[] head = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            head[i] = (byte)text[i];
        }

        // i counts from offset, so with an offset of 5 the first byte checked is src[5].
        for (int i = 0; i + offset < src.Length; i++)
        {
            if (src[i + offset] == head[0])
            {
                int src_key_offset = i + offset;
                int text_key_offset = 0;
                for (; src_key_offset < src.Length && text_key_offset < head.Length; ++src_key_offset, ++text_key_offset)
                {
                    if (src[src_key_offset] != text[text_key_offset])
                    {
                        // Setting -1 makes the test below fail. A match cut short by the end of
                        // src also fails, because the counter stays below head.Length.
                        text_key_offset = -1;
                        break;
                    }
                }
                if (text_key_offset == head.Length)
                {
                    return i + offset;
                }
            }
        }
        return -1;
    }
}
