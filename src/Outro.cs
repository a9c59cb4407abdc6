using UnityEngine;
using UnityEngine.SceneManagement;

public class Outro : MonoBehaviour
{
    public bool intro;
    private Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        if (intro) anim.SetBool("intro", true);
        else anim.SetBool("intro", false);
    }

    // Update is called once per frame
    void Update()
    {
        // Any key skips the intro or outro.
        if(Input.anyKeyDown)
        {
            if(intro) In();
            else Out();
        }
    }

    /// <summary>
    /// In and Out load the same scene; only the animator flag differs.
    /// </summary>
    public void Out()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void In()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
