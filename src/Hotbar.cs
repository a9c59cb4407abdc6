/*
 * Lets the player build a spell from three toggle runes on keys 1, 2 and 3, with R clearing them
 * all. After each change it reads the rune states as three flags. It then looks for the first
 * spell in WorldController's spellLibrary whose RGB flags match. If one is found, it shows the
 * spell's colour, cost, name and description and hands the spell to the PlayerController. If none
 * matches, the display and the player's chosen spell stay as they were.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Hotbar : MonoBehaviour
{
    /// <summary>
    /// Serializable so each rune's images can be set in the inspector; a yellow border marks a
    /// pressed rune.
    /// </summary>
    [System.Serializable]
    public class RuneButton
    {
        public Image border;
        public Image button;
        public bool pressed;

        /// <summary>
        /// Flips the rune and returns the change in the lit count, +1 when turning on and -1 when
        /// turning off.
        /// </summary>
        public int Pressed()
        {
            if (pressed)
            {
                border.color = Color.black;
                pressed = !pressed;
                return -1;
            }
            else
            {
                border.color = Color.yellow;
                pressed = !pressed;
                return 1;
            }
        }

        public void Deactivate()
        {
            border.color = Color.black;
            pressed = false;
        }
    }

    /// <summary>
    /// Number of lit runes, kept in step by Pressed's return value and zeroed by ResetButtons.
    /// </summary>
    private int pressedButtons = 0;
    [SerializeField] private List<RuneButton> runeButtons;
    [SerializeField] private Image spellImage;
    [SerializeField] private TextMeshProUGUI manaCostText;
    [SerializeField] private TextMeshProUGUI spellNameText;
    [SerializeField] private TextMeshProUGUI spellDescText;

    [SerializeField] private WorldController WC;
    [SerializeField] private PlayerController PC;

    // Start is called before the first frame update
    void Start()
    {
        UpdateSpell();
    }

    // Update is called once per frame
    void Update()
    {
        // Keys 1–3 read list indexes 0–2, so runeButtons needs at least three entries.
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            pressedButtons += runeButtons[0].Pressed();
            UpdateSpell();
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            pressedButtons += runeButtons[1].Pressed();
            UpdateSpell();
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            pressedButtons += runeButtons[2].Pressed();
            UpdateSpell();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetButtons();
            UpdateSpell();
        }
    }

    private void ResetButtons()
    {
        foreach (RuneButton rb in runeButtons)
        {
            rb.Deactivate();
        }
        pressedButtons = 0;
    }

    private void UpdateSpell()
    {
        // Sized for three runes; runeButtons must not hold more than three entries or the loop
        // below runs past this array.
        bool[] runeCombo = new bool[3];
        int i = 0;
        foreach (RuneButton rb in runeButtons)
        {
            runeCombo[i] = rb.pressed;
            i++;
        }


        Spell ballSpell = null;

        foreach (Spell spl in WC.spellLibrary)
        {
            bool spellFound = true;
            // Example: runes 1 and 3 lit give {true, false, true}. A spell matches only if its RGB
            // agrees in all three positions, and the first match in library order wins.
            for (int j = 0; j < 3; j++)
            {
                if (runeCombo[j] != spl.RGB[j])
                {
                    spellFound = false;
                    break;
                }
            }
            if (spellFound)
            {
                ballSpell = spl;
                break;
            }
        }

        // With no match, including all runes off when no spell has all-false flags, nothing is
        // updated.
        if (ballSpell != null)
        {
            spellImage.color = ballSpell.spellColor;
            manaCostText.text = ballSpell.manaCost.ToString();
            spellNameText.text = ballSpell.name;
            spellDescText.text = ballSpell.description;
            PC.SetSpellToCast(ballSpell);
        }
    }
}
