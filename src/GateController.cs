/*
 * Acts as a scene exit. When the player touches it while active, it loads NewSceneName, or, as a
 * quit gate, clears the three level-completion flags in PlayerPrefs and quits. A gate not marked
 * final is always active. A final gate opens only once the three flags add up to at least 3, and
 * the particle effect shows which case applies.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GateController : MonoBehaviour
{
    public bool finalGate = false;
    public bool active = true;
    public string NewSceneName;
    public bool QuitGameGate;

    public GameObject particleEffect;

    // Start is called before the first frame update
    void Start()
    {
        int result = PlayerPrefs.GetInt("LevelBlue_DONE", 0);
        result += PlayerPrefs.GetInt("LevelGreen_DONE", 0);
        result += PlayerPrefs.GetInt("LevelPurple_DONE", 0);
        // With flags of 0 or 1, a sum of 3 means all three levels are marked done.
        if(result >= 3 || !finalGate)
        {
            active = true;
            particleEffect.SetActive(true);
        }
        else
        {
            active = false;
            particleEffect.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!active) return;
        if (collision.CompareTag("Player"))
        {
            if(QuitGameGate)
            {
                // Clearing progress leaves the final gate closed the next time a scene with it
                // starts.
                PlayerPrefs.SetInt("LevelBlue_DONE", 0);
                PlayerPrefs.SetInt("LevelGreen_DONE", 0);
                PlayerPrefs.SetInt("LevelPurple_DONE", 0);
                Debug.Log("Game quit");
                // Application.Quit has no effect inside the Unity editor.
                Application.Quit();
            }
            else
            {
                SceneManager.LoadScene(NewSceneName);
            }
        }
    }

    
}
