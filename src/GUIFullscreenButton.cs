/*
 * Hides the assigned fullscreen button when it starts; the press, sprite and fixed-update handlers
 * have empty bodies.
 */
using UnityEngine;

public class GUIFullscreenButton : MonoBehaviour
{
    [SerializeField]
    private GameObject buttonFullscreen;

    private UISprite spriteButton;
    public bool isFullscreen;

    private void Start()
    {
        this.buttonFullscreen.SetActive(false);
    }

    private void OnPress(bool isPressed)
    {
    }

    private void SetSprite()
    {
    }

    private void FixedUpdate()
    {
    }
}
