/*
 * Drives LuaWaitSeconds.CheckWait on every fifth frame. When CheckForEndOfFrame starts its
 * coroutine, it also runs one extra check at the end of the current frame.
 */
using UnityEngine;
using System.Collections;

public class LuaWaitSecondsHelper : MonoBehaviour {

    // Update is called once per frame
    void Update()
    {
        if (Time.frameCount % 5 == 0)
        {
            LuaWaitSeconds.CheckWait();
        }
    }
    public void CheckForEndOfFrame()
    {
        StartCoroutine(CheckEndOfFrame());
    }

    IEnumerator CheckEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        LuaWaitSeconds.CheckWait();
    }
}
