/*
 * Shows health and mana as filled images and "current / max" text. fillAmount is current divided
 * by base, so 37.6 of 100 gives 0.376. The {0:0.} format rounds to a whole number, so the same
 * value prints as "38 / 100".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatsBar : MonoBehaviour
{
    [SerializeField] private Image healthCurrentImage;
    [SerializeField] private TextMeshProUGUI healthCurrentText;

    [SerializeField] private Image manaCurrentImage;
    [SerializeField] private TextMeshProUGUI manaCurrentText;
    public void RefreshStatsUI(float healthCurr, float healthBase, float manaCurr, float manaBase)
    {
        healthCurrentImage.fillAmount = healthCurr / healthBase;
        healthCurrentText.text = string.Format("{0:0.} / {1:0.}", healthCurr, healthBase);

        manaCurrentImage.fillAmount = manaCurr / manaBase;
        manaCurrentText.text = string.Format("{0:0.} / {1:0.}", manaCurr, manaBase);
    }
}
