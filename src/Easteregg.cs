/*
 * Each action toggles an effect. For construction work, the main camera's yaw jitters 0.15 degrees
 * each frame until the effect is toggled off or five seconds pass.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions.Must;

public class Easteregg : Building
{
    public enum Type { ConstructionWork }

    [SerializeField] private Type type;
    private bool isActive = false;

    public override void Action(bool overPin)
    {
        this.isActive = !this.isActive;

        if (isActive && type == Type.ConstructionWork) StartCoroutine(ConstructionWorkCoroutine());
    }

    private IEnumerator ConstructionWorkCoroutine()
    {
        float timer = 5;
        float direction = -1;

        while (isActive)
        {
            timer -= Time.deltaTime;
            // Clears the flag once the timer goes negative, so the loop ends after this frame.
            isActive &= timer >= 0;

            Camera.main.transform.localEulerAngles += new Vector3(0, 0.15f * direction, 0);
            direction *= -1;

            yield return null;
        }
    }
}
