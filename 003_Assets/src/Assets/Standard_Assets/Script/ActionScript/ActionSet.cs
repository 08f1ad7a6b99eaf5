/*
 * A named list of action scripts stored as one tab-separated line: the name first, then a type
 * number and the script's own text for each script. Deserialize reads those pairs from index 1,
 * builds each script from its type through the factory, and lets the script parse its own text, so
 * no script text may contain a tab.
 */
using System;

using System.Collections.Generic;

public class ActionSet
{
    public string name;
    public List<ActionScript> scripts;

    public ActionSet()
    {
    }

    public string Serialize()
    {
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.Append(name);
        foreach (ActionScript script in scripts)
        {
            s.Append('\t');
            s.Append((int) script.GetASType());
            s.Append('\t');
            s.Append(script.Serialize());
        }
        return s.ToString();
    }

    public void Deserialize(string serializedString)
    {
        string[] strArray = serializedString.Split("\t".ToCharArray());
        this.name = strArray[0];
        this.scripts = new List<ActionScript>();
        for (int i = 1; i < strArray.Length; i += 2)
        {
            ActionScript script = ActionScriptBase.CreateActionScript((ASType) int.Parse(strArray[i]));
            script.Deserialize(strArray[i + 1]);
            this.scripts.Add(script);
        }
    }
}
