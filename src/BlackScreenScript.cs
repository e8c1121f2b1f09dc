/*
 * Fades a full-screen GUI texture from its starting color to clear at fadeInOutSpeed, then leaves
 * it clear; Start also sets the time scale back to normal.
 */
using UnityEngine;

public class BlackScreenScript : MonoBehaviour
{
    private void Start()
    {
        Time.timeScale = 1;
        isItStarted = false;
        guiTexture.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }

    private void ShowBlackScreen()
    {
        guiTexture.color = Color.Lerp(guiTexture.color, Color.clear, GameVariables.fadeInOutSpeed * Time.deltaTime);
    }

    private void Update()
    {
        if (!isItStarted)
        {
            ShowBlackScreen();
        }

        // Lerp only approaches clear and never reaches it, so a small alpha threshold ends the
        // fade.
        if (guiTexture.color.a <= 0.001f)
        {
            guiTexture.color = Color.clear;
            isItStarted = true;
        }
    }

    private bool isItStarted;
}
