/// <summary>
/// Gives a pig a speed that is re-rolled every 6 to 10 s and blended into the animator over about a
/// second. It also mirrors IsAsleep into the animator's Sleep bool. It provides methods that play
/// particles for inhaling, exhaling, digging and a blast, plus a snore sound.
/// </summary>
public class AmbientAnimalPig : AmbientAnimalWildlifePig
{
    [UnityEngine.SerializeField]
    private UnityEngine.ParticleSystem particleInhale;

    [UnityEngine.SerializeField]
    private UnityEngine.ParticleSystem particleExhale;

    [UnityEngine.SerializeField]
    private UnityEngine.ParticleSystem particleDig;

    [UnityEngine.SerializeField]
    private UnityEngine.ParticleSystem particleBlast;

    [UnityEngine.SerializeField]
    private UnityEngine.AudioClip soundSnore;

    private float speedTimer;

    protected override void Update()
    {
        this.speedTimer -= UnityEngine.Time.deltaTime;
        if (this.speedTimer <= 0f)
        {
            this.speedTimer = 6f + UnityEngine.Random.value * 4f;

            // There are ten outcomes: three stop the pig, one sets speed 1, and six pick a speed
            // from 0.3 to 0.8.
            switch (UnityEngine.Random.Range(0, 10))
            {
                case 0:
                case 1:
                case 2:
                    this.Speed = 0f;
                    break;
                case 3:
                    this.Speed = 1f;
                    break;
                default:
                    this.Speed = 0.3f + UnityEngine.Random.value * 0.5f;
                    break;
            }

            // The speed is blended only when the animator's value differs by more than 0.05, so
            // tiny changes are skipped.
            if (UnityEngine.Mathf.Abs(this.Animator.GetFloat("Speed") - this.Speed) > 0.05f)
            {
                this.StartCoroutine(this.SetSpeedCoroutine());
            }

            this.Animator.SetBool("Sleep", this.IsAsleep);
        }

        base.Update();
    }

    private void SpawnParticleInhale()
    {
        this.particleInhale.Play();

        if (AudioManager.GetSoundVolume() > 0f)
        {
            // The snore plays at a quarter of full volume and only when sound is on.
            this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.soundSnore, .25f);
        }
    }

    private void SpawnParticleExhale()
    {
        this.particleExhale.Play();
    }

    private void SpawnParticleDig()
    {
        this.particleDig.Play();
    }

    private void SpawnParticleBlast()
    {
        this.particleBlast.Play();
    }

    private System.Collections.IEnumerator SetSpeedCoroutine()
    {
        float startSpeed = this.Animator.GetFloat("Speed");
        float timer = 0f;
        // The timer is the Lerp factor, so the blend lasts about one second. For example, going
        // from 0 toward 0.6, half a second in gives 0.3.
        while (timer < 1.0f)
        {
            timer += UnityEngine.Time.deltaTime;
            this.Animator.SetFloat("Speed", UnityEngine.Mathf.Lerp(startSpeed, this.Speed, timer));
            yield return null;
        }
    }
}
