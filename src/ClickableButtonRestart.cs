/*
 * Selecting this object loads the "intro" scene.
 */
using UnityEngine;

public class ClickableButtonRestart : ClickableObject {
    public override void Select() {
        Application.LoadLevel ("intro");
    }
}
