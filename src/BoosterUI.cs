/*
 * Drives a shop panel that shows the current rubies and the prices for three mercenary tiers and a
 * teleport. It tints each button and its price text, and switches matching particle objects,
 * according to whether the purchase is both affordable and allowed. Update waits until the
 * character manager reports that it is initialized, then sets the locks and refreshes once. After
 * that, refreshes happen only after a button handler buys something, and handlers ignore presses
 * while the mercenary panel is moving.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class BoosterUI : MonoBehaviour
{
    //icon
    public CharacterManager characterManager;
    public BoosterManager boosterManager;

    public tk2dButton tier1;
    public tk2dButton tier2;
    public tk2dButton tier3;
    public tk2dButton teleport;

    //price text
    public NumberBufferForTk2dTextMesh currentRubies;
    public NumberBufferForTk2dTextMesh tier1Price;
    public NumberBufferForTk2dTextMesh tier2Price;
    public NumberBufferForTk2dTextMesh tier3Price;
    public NumberBufferForTk2dTextMesh teleportPrice;

    public Color enabledButtonColor;
    public Color enabledTextColor;
    public Color disabledButtonColor;
    public Color disabledTextColor;



    //locks
    private bool isRefreshedAtLeatOnce = false;

    public MoveUpAndDown mercMoveUpAndDown;



    //particles
    public List<GameObject> particleForEnabled;
    public List<GameObject> particleForDisabled;
    /// <summary>
    /// SetLock reads indices 0 to 3, so this list needs at least four entries; entries are only
    /// ever hidden here, never shown again.
    /// </summary>
    public List<GameObject> lockList;

    public List<ParticleManagerObject> buttonEffect;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
        if (characterManager.isInited == true && isRefreshedAtLeatOnce == false)
        {
            SetLock();
            RefreshUI();
            isRefreshedAtLeatOnce = true;
        }
    }

    private void SetLock()
    {
        if (boosterManager.characterMercenary.IsLockOpened(2))
            lockList[0].active = false;

        if (boosterManager.characterMercenary.IsLockOpened(1))
            lockList[1].active = false;

        if (boosterManager.characterMercenary.IsLockOpened(2))
            lockList[2].active = false;

        if (boosterManager.characterMercenary.IsLockOpened(3))
            lockList[3].active = false;
    }

    public void RefreshUI()
    {
        currentRubies.IntValue = StatManager.Instance.golds;

        tier1Price.IntValue = boosterManager.CharacterPriceForThisLevel(1);
        tier2Price.IntValue = boosterManager.CharacterPriceForThisLevel(2);
        tier3Price.IntValue = boosterManager.CharacterPriceForThisLevel(3);
        teleportPrice.IntValue = boosterManager.TeleportPriceForThisLevel();

        // Every particle in both lists is switched off first, so that afterwards only the one
        // chosen per button by SetButtonTextEnabled is active.
        foreach (GameObject p in particleForDisabled)
        {
            if (p.active == true)
                p.active = false;
        }

        foreach (GameObject p in particleForEnabled)
        {
            if (p.active == true)
                p.active = false;
        }

        // A button is enabled only when its shown price is affordable and the tier can still be
        // added; the price is read back from the IntValue assigned just above.
        SetButtonTextEnabled(tier1, tier1Price, boosterManager.IsAffordable(tier1Price.IntValue) && boosterManager.characterMercenary.CanAddTier(1), 1);
        SetButtonTextEnabled(tier2, tier2Price, boosterManager.IsAffordable(tier2Price.IntValue) && boosterManager.characterMercenary.CanAddTier(2), 2);
        SetButtonTextEnabled(tier3, tier3Price, boosterManager.IsAffordable(tier3Price.IntValue) && boosterManager.characterMercenary.CanAddTier(3), 3);
        SetButtonTextEnabled(teleport, teleportPrice, boosterManager.IsAffordable(teleportPrice.IntValue) && boosterManager.CanTeleport(), 0);

        // When teleport is impossible, the price text takes the disabled button colour, replacing
        // the disabled text colour that was just applied.
        if (boosterManager.CanTeleport() == false)
        {
            teleportPrice.GetComponent<tk2dTextMesh>().color = disabledButtonColor;
            teleportPrice.GetComponent<tk2dTextMesh>().Commit();
        }
    }

    /// <summary>
    /// Colours the button sprite, then colours and commits the price text, then activates the
    /// particle at particleID in either the enabled list or the disabled list.
    /// </summary>
    private void SetButtonTextEnabled(tk2dButton buttonToSet, NumberBufferForTk2dTextMesh text, bool enable,int particleID)
    {
        if (enable == true)
        {
            buttonToSet.GetComponent<tk2dSprite>().color = enabledButtonColor;

            text.GetComponent<tk2dTextMesh>().color = enabledTextColor;
            text.GetComponent<tk2dTextMesh>().Commit();

            if (particleForEnabled[particleID].active == false)
            {
                particleForEnabled[particleID].active = true;
            }
        }
        else
        {
            buttonToSet.GetComponent<tk2dSprite>().color = disabledButtonColor;

            text.GetComponent<tk2dTextMesh>().color = disabledTextColor;
            text.GetComponent<tk2dTextMesh>().Commit();

            if (particleForDisabled[particleID].active == false)
            {
                particleForDisabled[particleID].active = true;
            }
        }
    }


    public void ShowButtonEffect(int id)
    {
        GameManager.Instance.ShowWhiteCard();
        buttonEffect[id].ShowEffect();
    }


    public void OnCharacterButtonTier1()
    {
        // Presses are ignored while the mercenary panel moves; after a purchase, RefreshUI updates
        // the prices and the affordability.
        if (mercMoveUpAndDown.IsMoving == true)
            return;

        boosterManager.AddCharacter(1);
        RefreshUI();
    }


    public void OnCharacterButtonTier2()
    {
        if (mercMoveUpAndDown.IsMoving == true)
            return;

        boosterManager.AddCharacter(2);
        RefreshUI();
    }


    public void OnCharacterButtonTier3()
    {
        if (mercMoveUpAndDown.IsMoving == true)
            return;

        boosterManager.AddCharacter(3);
        RefreshUI();
    }


    public void OnTeleportButton()
    {
        if (mercMoveUpAndDown.IsMoving == true)
            return;

        boosterManager.UseTeleport();
        RefreshUI();
    }


    public void OnResurrectButton()
    {

    }
}
