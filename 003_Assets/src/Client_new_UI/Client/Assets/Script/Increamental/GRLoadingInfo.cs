/*
 * Plain data holders: a loading entry with ID, title, content and picture name, and a tip with a
 * title and content.
 */
using UnityEngine;

public class GRLoadingInfo
{
    public int ID;
    public string title = string.Empty;
    public string content = string.Empty;
    public string picNamae = string.Empty;
}

/// <summary>
/// the tips's info
/// </summary>
public class GameTipsInfo
{
    public string title = string.Empty;
    public string content = string.Empty;
}
