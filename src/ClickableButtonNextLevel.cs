/*
 * Runs a three-screen intro. The first two clicks swap this object's texture to background1 and
 * then background2, and the third click loads the "game" scene.
 */
using UnityEngine;

public class ClickableButtonNextLevel : ClickableObject {

    public Texture background1;
    public Texture background2;

    private int screenCount = 3;
    private int currentScreen = 1;

    public override void Select() {

        if (currentScreen < screenCount) {

            if (currentScreen == 1) {
                renderer.material.mainTexture = background1;
            } else {
                renderer.material.mainTexture = background2;
            }

            currentScreen++;
        } else {
            Application.LoadLevel("game");
        }


    }
}
