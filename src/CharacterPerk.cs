/*
 * Holds five public perk flags, all false by default; the component runs no logic of its own.
 */
using UnityEngine;

public class CharacterPerk : MonoBehaviour
{
    public bool rubyMagnet = false;
    public bool autoKillMonster = false;
    public bool autoKillBarrier = false;
    public bool doubleMonster = false;
    public bool longerBerserk = false;

    public void Start()
    {
    }
}
