/*
 * Animation group numbers set explicitly: 100, 200, and 0x186a0, which is 100000.
 */
namespace Game
{
    using UnityEngine;

    public enum AnimationGroup
    {
        Lobby = 100,
        Battle = 200,
        CharacterLoader = 0x186a0
    }
}
