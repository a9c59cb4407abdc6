using UnityEngine;

/// <summary>
/// Both methods are empty; the component does nothing.
/// </summary>
public class GateTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
