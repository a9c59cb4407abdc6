/*
 * End-of-level overlay used for both death and victory. Start makes the panel transparent and
 * hides the text and button. ShowScreen and ShowWinScreen start FadeIn, which darkens the panel.
 * After that, a win with finalBoss set loads the Credits scene; otherwise the text and button
 * appear. Both button handlers load MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class YouDiedPanel : MonoBehaviour
{
    [SerializeField] Image panelImage;
    [SerializeField] TextMeshProUGUI Text;
    [SerializeField] Button button;

    public bool finalBoss;
    bool win;

    void Start()
    {
        panelImage.color = new Color(1, 1, 1, 0);
        Text.enabled = false;
        button.gameObject.SetActive(false);
    }

    public void ShowScreen()
    {
        StartCoroutine(FadeIn());
    }

    public void ShowWinScreen()
    {
        Text.text = "You retrieved the rune, good job!";
        win = true;
        StartCoroutine(FadeIn());
    }

    public IEnumerator FadeIn()
    {
        panelImage.color = new Color(0, 0, 0, 0);

        // Alpha rises by 0.01 per wait, giving 100 steps. Each WaitForSeconds lasts at least one
        // frame, so the fade takes roughly 100 frames or more.
        float duration = 0.01f;
        float time = 0;

        while(time < 1)
        {
            panelImage.color = new Color(0, 0, 0, time);
            yield return new WaitForSeconds(duration);
            time += duration;
        }

        if(finalBoss && win)
        {
            SceneManager.LoadScene("Credits");
        }
        else
        {
            Text.enabled = true;
            button.gameObject.SetActive(true); 
        }
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void QuitGame()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
