/*
 * Keeps a character name copied from the NameInput object's UILabel; GetCharacterName returns the
 * last copied value, which is null until SetCharacterName runs.
 */
using UnityEngine;

public class CharacterMemory : MonoBehaviour {
    public GameObject NameInput;
    private string _characterName;
    //------------------------------
    private void SetCharacterName() {
        UILabel input = NameInput.GetComponent<UILabel>();
        _characterName = input.text;
    }
    //--------------------------------
    public string GetCharacterName() {
        return _characterName;
    }
    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
}
