/*
 * Component with an empty OnDestroy handler, so destroying its object runs no extra logic.
 */
using UnityEngine;

public class JesusDies : MonoBehaviour
{
    private void OnDestroy()
    {
    }
}
