/*
 * Counts frames and, once a whole second has passed, stores the count as the FPS. Each frame it
 * shows that value next to the running count.
 */
using System;
using UnityEngine;

[Serializable]
public class Debug2 : MonoBehaviour
{
    private int mFPS;
    private int mFPSCounter;
    private long mFPSTimer;

    private void Update()
    {
        mFPSCounter++;
        if (Time.time >= mFPSTimer + 1)
        {
            mFPS = mFPSCounter;
            mFPSCounter = 0;
            mFPSTimer = (long)Time.time;
        }
        GetComponent<GUIText>().text = "FPS: " + mFPS + " (" + mFPSCounter + ")";
    }
}
