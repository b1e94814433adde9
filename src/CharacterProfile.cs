/*
 * Holds the chosen character, knife and box names, set only by the constructor;
 * CharacterControl.SetProfile shows the items with these names.
 */
using DraneTro;
using DraneTro.Async;
using UnityEngine;

/// <summary>
/// Какие выбраны классы, коробка и тд.
/// </summary>
public class CharacterProfile
{
    public CharacterProfile(string character, string knife, string box)
    {
        Character = character;
        Knife = knife;
        Box = box;
    }

    public string Character { get; private set; }

    public string Knife { get; private set; }

    public string Box { get; private set; }
}
