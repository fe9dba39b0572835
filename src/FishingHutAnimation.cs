using UnityEngine;

/// <summary>
/// Animates the fishing hut building with its boat and fishes.
/// </summary>
public class FishingHutAnimation : MonoBehaviour
{
    /// <summary>
    /// References to the transforms of the swimming fishes.
    /// </summary>
    [SerializeField]
    private Transform[] transformFish = null;

    /// <summary>
    /// References to the single fish animations.
    /// </summary>
    [SerializeField]
    private Animation[] animationFish = null;

    /// <summary>
    /// References to the jumping fish particle effects.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] particleFish = null;

    /// <summary>
    /// Reference to the boat animation.
    /// </summary>
    [SerializeField]
    private Animation animationBoat = null;

    /// <summary>
    /// All points where a fish can swim from.
    /// </summary>
    [SerializeField]
    private Transform[] transformFishPoints = null;

    /// <summary>
    /// Timer to find the right moment to start an animation.
    /// </summary>
    private float[] timer = new float[] { 2f, 5f };

    /// <summary>
    /// Unity method for logic.
    /// </summary>
    void Update()
    {
        // timer has two entries, so at most two fishes can be driven. animationFish and
        // particleFish need an entry for each fish.
        for (int i = 0; i < this.transformFish.Length; i++)
        {
            this.timer[i] -= Time.deltaTime;
            if (this.timer[i] <= 0)
            {
                // Each jump starts from a random fish point.
                this.transformFish[i].position = this.transformFishPoints[UnityEngine.Random.Range(0, this.transformFishPoints.Length)].position;
                this.animationFish[i].Play();
                this.particleFish[i].Play();
                // The next jump of this fish follows 1.5 to 3 s later. The starting values of 2
                // and 5 s stagger the first jumps.
                this.timer[i] = 1.5f + (UnityEngine.Random.value * 1.5f);
            }
        }
        // The boat animation is restarted whenever it ends, so it loops.
        if (!this.animationBoat.isPlaying)
        {
            this.animationBoat.Play();
        }
    }
}
