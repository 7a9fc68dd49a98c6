/*
 * Static helpers that build the Android streaming-assets URL, read a text file into a single
 * string, and start a WWW download inside a coroutine.
 */
using UnityEngine;
using System.Collections;
using Pathfinding.Serialization.JsonFx;
using System.IO;
using System.Text;
using System;
using System.Collections.Generic;




public class JsonUtils{
    public static string getStreamPath()
    {
        string path =
            "jar:file://"+
        Application.dataPath+"!/assets/";
        return path;
    }
    public static string fnLoadFile(string sPath)
    {
        StreamReader sr = null;
        sr = File.OpenText(sPath);

        String line;
        StringBuilder sb = new StringBuilder();

        // Lines are appended without their line breaks, so a file holding "a" and "b" on two lines
        // yields "ab".
        while ((line = sr.ReadLine()) != null)
        {
            sb.Append(line);
        }


        sr.Close();
        sr.Dispose();

        return sb.ToString();
    }
    public static IEnumerator loadFileCoroutine(string url)
    {
        WWW www = new WWW(url);

        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;
    }
}
