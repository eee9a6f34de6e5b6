/*
 * Shows the frame rate on a UI Text. It asks for a 60 frames-per-second target and refreshes the
 * reading every frequency seconds of real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public int FramesPerSec { get; protected set; }

    public float frequency = 0.5f;
    public Text m_Text;

    void Start()
    {
        Application.targetFrameRate = 60;
        StartCoroutine(FPS());
    }


    IEnumerator FPS()
    {
        for (; ; )
        {
            // Capture frame-per-second.
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            yield return new WaitForSecondsRealtime(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            // This averages over the window. For example, 30 frames in 0.5 s gives 60. Real time
            // is used, so time scale does not affect the reading.
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

            m_Text.text = string.Format("{0} FPS", FramesPerSec);
        }
    }
}
