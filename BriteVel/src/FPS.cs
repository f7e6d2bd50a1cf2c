/*
 * Draws a red frame time and frame rate readout in the top-left corner.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    float deltaTime;

    void Update()
    {
        // Moves the average 10% toward each frame's time: 0.020 followed by a 0.030 frame gives
        // 0.021. Starting from zero, early readings show a very high fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width;
        int h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
