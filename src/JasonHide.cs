/*
 * Has an OnEnable hook that checks for play mode and then does nothing.
 */
using UnityEngine;

public class JasonHide : MonoBehaviour
{
    void OnEnable()
    {
        if (Application.isPlaying)
        {
        }
    }
}
