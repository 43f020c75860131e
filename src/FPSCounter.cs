/*
 * Averages frames over each one-second window (1 / updateRate) and writes the rounded result to
 * the Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    private Text FPSText;
    private float updateRate = 1f;
    private int frameCount = 0;
    private float dt = 0f;
    private float fps = 0f;

    void Awake()
    {
        FPSText = GetComponent<Text>();
    }

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;

        if (dt > 1f / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            // Subtracting the window rather than zeroing keeps the overshoot; e.g. 1.02 s elapsed
            // leaves 0.02 s counted toward the next window.
            dt -= 1f / updateRate;

            FPSText.text = "FPS: " + fps.ToString("#");
        }
    }
}
