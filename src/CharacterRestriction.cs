/*
 * Holds required combo, distance and kill counts as public fields; Start and Update do nothing.
 */
using UnityEngine;

public class CharacterRestriction : MonoBehaviour {
    public int requiredCombo;
    public int requiredDistance;
    public int requiredKills;

    private StatManager statManager;

    private void Start()
    {

    }

    private void Update()
    {
    }
}
