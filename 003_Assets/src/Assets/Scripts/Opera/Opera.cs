/*
 * Holds the script lists for one opera: one list per ally, one per enemy and one for the camera.
 * Load reads a text resource whose first line describes the allies, whose second line describes
 * the enemies and whose third line describes the camera. Each list is built by loading the named
 * ActionSet assets and appending their scripts in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Opera {
    
    /// <summary>
    /// Load does not fill the name fields here; the Director applies them only when entries exist.
    /// </summary>
    public List<string> characterAssNames = new List<string>();
    public List<string> enemyAssNames = new List<string>();
    public string cameraAssName = string.Empty;
    public List<List<ActionScript>> characterASs = new List<List<ActionScript>>();
    public List<List<ActionScript>> enemyASs = new List<List<ActionScript>>();
    public List<ActionScript> cameraAS = new List<ActionScript>();
    
    /// <summary>
    /// Returns null when the resource is missing. A file with fewer than three lines throws when
    /// indexing data.
    /// </summary>
    public static Opera Load(string path) {
        TextAsset txt = ((TextAsset)(Resources.Load(path)));
        if ((null == txt)) {
            return null;
        }
        Opera opera = new Opera();
        // create ActionScript chains from data
        string[] data = txt.text.Split("\n".ToCharArray());
        // characters part
        opera.characterASs = Opera.CreateCharacterList(data[0]);
        opera.enemyASs = Opera.CreateCharacterList(data[1]);
        // camera part
        int idx = 0;
        opera.cameraAS = Opera.CreateActionList(data[2].Split("\t".ToCharArray()), ref idx);
        return opera;
    }

    /// <summary>
    /// Tab-separated: an actor count N, then N groups of "M name1 … nameM". For example
    /// "2\t1\tA\t2\tB\tC" gives actor 0 the scripts from A, and actor 1 those from B followed by C.
    /// </summary>
    private static List<List<ActionScript>> CreateCharacterList(string data) {
        int idx = 0;
        string[] param = data.Split("\t".ToCharArray());
        int count = int.Parse(param[idx++]);
        List<List<ActionScript>> result = new List<List<ActionScript>>();
        for (int i = 0; (i < count); i = (i + 1)) {
            result.Add(Opera.CreateActionList(param, ref idx));
        }
        return result;
    }
    
    /// <summary>
    /// idx is shared by reference, so each call resumes where the previous group ended. A name with
    /// no matching resource throws IOException.
    /// </summary>
    private static List<ActionScript> CreateActionList(string[] data, ref int idx) {
        int count = int.Parse(data[idx++]);
        List<ActionScript> list = new List<ActionScript>();
        for (int i = 0; (i < count); i = (i + 1)) {
            string name = data[idx++];
            TextAsset txt = ((TextAsset)(Resources.Load(name)));
            if ((null == txt)) {
                throw new System.IO.IOException();
            }
            ActionSet actionSet = new ActionSet();
            actionSet.Deserialize(txt.text);
            list.AddRange(actionSet.scripts);
        }
        return list;
    }
}
