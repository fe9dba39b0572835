/*
 * Runs the farm's ambient weather and lighting. Update turns the sun light around its vertical
 * axis and drives two timers: one flips between rain and dry spells, and the other fires short
 * sunbeam flashes when the sun nears the end of its turn. Night changes arrive from
 * NightTimeManager; they fade the ambient color and the sun intensity and switch registered
 * NightDisplay objects one by one. Each fade is a coroutine that nudges the light every frame, so
 * overlapping fades on the same light add together. The exception is the night fades, which
 * OnChangeNight stops before starting new ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : MonoBehaviour
{
    [SerializeField]
    private Light sunlight;

    [SerializeField]
    private ParticleSystem rainDrops;

    [SerializeField]
    private ParticleSystem rainGround;

    [SerializeField]
    private ParticleSystem sunbeams;

    [SerializeField]
    private ParticleSystem snowFall;

    [SerializeField]
    private AudioClip rainSound;

    [SerializeField]
    private Color standardLightColor;

    [SerializeField]
    private float standardLightIntensity;

    [SerializeField]
    private Color standardAmbientLightColor;

    [SerializeField]
    private Color nightAmbientLightColor;

    [SerializeField]
    private float sunbeamLightIntensity;

    [SerializeField]
    private float rainLightIntensity;

    /// <summary>
    /// Objects to switch between day and night looks. It may hold destroyed entries until
    /// OnLoadLevel removes them.
    /// </summary>
    private List<NightDisplay> nightDisplays = new List<NightDisplay>();
    /// <summary>
    /// Enumerators of the running night fades, kept so the next night change can stop them through
    /// the same objects.
    /// </summary>
    private List<IEnumerator> nightCoroutines = new List<IEnumerator>();

    private float rainTimer;
    private float sunbeamTimer;

    private Transform sunlightTransform;

    private bool isRaining;
    private bool isNight;

    /// <summary>
    /// Handle of the rain sound from AudioManager, or null when no rain sound is playing. It is set
    /// only when the sound volume is above zero.
    /// </summary>
    private int? rainSoundIndex = null;

    /// <summary>
    /// Emission modules are cached once. Unity's module structs forward property changes to their
    /// particle system, so setting fields on these copies changes the emission.
    /// </summary>
    private ParticleSystem.EmissionModule rainDropsEmission;
    private ParticleSystem.EmissionModule snowFallEmission;
    private ParticleSystem.EmissionModule rainGroundEmission;

    private static WeatherManager instance;



    /// <summary>
    /// Adds the display only once and applies the current day or night state straight away, so a
    /// display registered mid-way does not wait for the next change.
    /// </summary>
    public static void AddToNightBuildings(NightDisplay nightDisplay)
    {
        if(instance.nightDisplays.Contains(nightDisplay) == false)
            instance.nightDisplays.Add(nightDisplay);

        if (instance.isNight)
        {
            nightDisplay.ChangeToNight();
        }
        else
        {
            nightDisplay.ChangeToDay();
        }        
    }

    public static void RemoveFromNightBuildings(NightDisplay nightDisplay)
    {
        instance.nightDisplays.Remove(nightDisplay);
    }

    /// <summary>
    /// Stopping the previous night coroutines first keeps a quick day-night toggle from leaving two
    /// fades acting on the same light. The ambient color and the sun intensity both fade over five
    /// seconds, and the sun reaching zero at night also deactivates it.
    /// </summary>
    private void OnChangeNight(bool startNight)
    {
        foreach(IEnumerator enumerator in nightCoroutines)
        {
            if(enumerator != null)
            {
                StopCoroutine(enumerator);
            }
        }
        nightCoroutines.Clear();

        isNight = startNight;

        nightCoroutines.Add(SetLightColor(startNight ? nightAmbientLightColor : standardAmbientLightColor, 5f, 0f, true));
        nightCoroutines.Add(SetLightIntensity(startNight ? 0f : standardLightIntensity, 5f, 0f, false));
        nightCoroutines.Add(ChangeNightDisplays(5f));

        foreach (IEnumerator enumerator in nightCoroutines)
        {
            StartCoroutine(enumerator);
        }
    }

    /// <summary>
    /// Spreads the switches evenly over waitTime; for example, 5 seconds and 10 displays gives one
    /// switch every 0.5 seconds, and with no displays the loop does not run. The index check covers
    /// displays removed during the waits. isNight is read at each step, so the latest state is
    /// used.
    /// </summary>
    private IEnumerator ChangeNightDisplays(float waitTime)
    {
        float timer = waitTime / nightDisplays.Count;
        for (int i = 0; i < nightDisplays.Count; i++)
        {
            yield return new WaitForSeconds(timer);
            if (i < nightDisplays.Count && nightDisplays[i] != null)
            {
                if (isNight)
                {
                    nightDisplays[i].ChangeToNight();
                }
                else
                {
                    nightDisplays[i].ChangeToDay();
                }                    
            }
        }        
    }

    private void Awake()
    {
        instance = this;

        rainDropsEmission = rainDrops.emission;
        snowFallEmission = snowFall.emission;
        rainGroundEmission = rainGround.emission;

        sunlightTransform = sunlight.transform;

        GameManager.OnLoadLevel += OnLoadLevel;
        NightTimeManager.OnChangeNight += OnChangeNight;
    }

    /// <summary>
    /// isRaining is set to true before NewSunbeam, so no flash fires at start. SetNewRainTimer then
    /// flips it to false, so play always begins with a dry spell of 300 to 1100 seconds. The sun
    /// starts at a random yaw.
    /// </summary>
    private void Start()
    {
        rainDropsEmission.enabled = false;
        snowFallEmission.enabled = false;
        rainGroundEmission.enabled = false;

        isRaining = true;

        NewSunbeam();
        SetNewRainTimer();

        sunlightTransform.eulerAngles = new Vector3(sunlightTransform.eulerAngles.x, Random.value * 360f, sunlightTransform.eulerAngles.z);        
    }

    /// <summary>
    /// Drops displays destroyed with the previous level, then replays the current night state so
    /// the lighting matches it.
    /// </summary>
    private void OnLoadLevel()
    {
        nightDisplays.RemoveAll(obj => obj == null);

        OnChangeNight(NightTimeManager.IsNightActive);
    }

    private void Update()
    {
        // The sun turns 10 degrees per second, which is a full turn every 36 seconds.
        sunlightTransform.eulerAngles = new Vector3(sunlightTransform.eulerAngles.x, sunlightTransform.eulerAngles.y + 10f * Time.deltaTime, sunlightTransform.eulerAngles.z);

        if (rainTimer < 0f)
        {
            SetNewRainTimer();
        }
        else
        {
            rainTimer -= Time.deltaTime;
        }

        // A sunbeam needs both an expired timer and a sun yaw above 330 degrees, a window of about
        // 3 seconds per turn. Until then the timer keeps counting below zero.
        if(sunbeamTimer < 0f && sunlightTransform.eulerAngles.y > 330f)
        {
            NewSunbeam();
        }
        else
        {
            sunbeamTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Each call toggles between rain lasting 50 to 150 seconds and dry weather lasting 300 to 1100
    /// seconds. For example, a Random.value of 0.5 gives 100 seconds of rain or 700 seconds of dry
    /// weather.
    /// </summary>
    private void SetNewRainTimer()
    {
        isRaining = !isRaining;

        if (isRaining)
        {
            rainTimer = 50f + Random.value * 100f;
            StartCoroutine(StartRain());
        }
        else
        {
            rainTimer = 300f + Random.value * 800f;
            StartCoroutine(StopRain());
        }
    }

    /// <summary>
    /// The timer is reset even when it is raining or night; the flash is then skipped. The flash
    /// fades up over 3 seconds. The return fade waits 5 seconds, reads the current intensity, and
    /// fades back over 3 seconds.
    /// </summary>
    private void NewSunbeam()
    {
        sunbeamTimer = 40f + Random.value * 300f;

        if(!isRaining && !isNight)
        {            
            StartCoroutine(SetLightIntensity(sunbeamLightIntensity, 3f, 0f));
            StartCoroutine(SetLightIntensity(standardLightIntensity, 3f, 5f));
            sunbeams.Play();
        }
    }

    /// <summary>
    /// Rain builds in two steps of 10 seconds, from 50 to 200 to 1000 particles per second, while
    /// the sound rises from 0.3 to 0.6 to 1. At night the light intensity is left unchanged.
    /// </summary>
    private IEnumerator StartRain()
    {
        if (!isNight)
            StartCoroutine(SetLightIntensity(rainLightIntensity, 10f, 0f));

        rainDropsEmission.enabled = true;
        rainGroundEmission.enabled = true;

        rainDropsEmission.rateOverTime = new ParticleSystem.MinMaxCurve(50f);
        rainGroundEmission.rateOverTime = new ParticleSystem.MinMaxCurve(50f);

        if(AudioManager.GetSoundVolume() > 0f)
             rainSoundIndex = AudioManager.FadeInMusic(rainSound, 0.3f);

        yield return new WaitForSeconds(10f);

        rainDropsEmission.rateOverTime = new ParticleSystem.MinMaxCurve(200f);
        rainGroundEmission.rateOverTime = new ParticleSystem.MinMaxCurve(200f);

        if (rainSoundIndex != null && AudioManager.GetSoundVolume() > 0f)
            AudioManager.FadeMusic(rainSoundIndex.Value, 0.6f);


        yield return new WaitForSeconds(10f);

        rainDropsEmission.rateOverTime = new ParticleSystem.MinMaxCurve(1000f);
        rainGroundEmission.rateOverTime = new ParticleSystem.MinMaxCurve(1000f);

        if (rainSoundIndex != null && AudioManager.GetSoundVolume() > 0f)
            AudioManager.FadeMusic(rainSoundIndex.Value, 1f);

    }

    /// <summary>
    /// Reverses StartRain over 20 seconds. Emission drops to 200 and then 50 particles per second,
    /// the sound is faded out and its handle cleared after the first 10 seconds, and emission is
    /// turned off at the end.
    /// </summary>
    private IEnumerator StopRain()
    {
        if (!isNight)
            StartCoroutine(SetLightIntensity(standardLightIntensity, 10f, 0f));

        rainDropsEmission.rateOverTime = new ParticleSystem.MinMaxCurve(200f);
        rainGroundEmission.rateOverTime = new ParticleSystem.MinMaxCurve(200f);

        if (rainSoundIndex != null && AudioManager.GetSoundVolume() > 0f)
            AudioManager.FadeMusic(rainSoundIndex.Value, 0.6f);

        yield return new WaitForSeconds(10f);

        rainDropsEmission.rateOverTime = new ParticleSystem.MinMaxCurve(50f);
        rainGroundEmission.rateOverTime = new ParticleSystem.MinMaxCurve(50f);

        if (rainSoundIndex != null)
        {
            AudioManager.FadeOutMusic(rainSoundIndex.Value);
            rainSoundIndex = null;
        }

        yield return new WaitForSeconds(10f);

        rainDropsEmission.enabled = false;
        rainGroundEmission.enabled = false;
    }

    private IEnumerator StartSnow()
    {
        snowFallEmission.enabled = true;
        snowFallEmission.rateOverTime = new ParticleSystem.MinMaxCurve(40f);

        yield return new WaitForSeconds(15f);

        // The integer overload of Random.Range excludes the maximum, giving 80 to 219 particles
        // per second.
        snowFallEmission.rateOverTime = new ParticleSystem.MinMaxCurve(UnityEngine.Random.Range(80, 220));
    }

    private IEnumerator StopSnow()
    {
        snowFallEmission.rateOverTime = new ParticleSystem.MinMaxCurve(40f);

        yield return new WaitForSeconds(20f);

        snowFallEmission.enabled = false;
    }

    /// <summary>
    /// The start value is read after the delay, so a delayed fade continues from wherever earlier
    /// fades left the light. The step per second is (val - start) / time; for example, going from
    /// 1.0 to 0.4 over 10 seconds is -0.06 per second. The last frame's step is not trimmed, so the
    /// result ends close to val rather than exactly on it. For the sun, a target of zero or below
    /// switches the light off after the fade.
    /// </summary>
    private IEnumerator SetLightIntensity(float val, float time, float delay, bool ambientLight = false)
    {
        while (delay > 0f)
        {
            delay -= Time.deltaTime;
            yield return null;
        }

        float changePerSecond = (val - (ambientLight ? RenderSettings.ambientIntensity : sunlight.intensity)) / time;

        if(!ambientLight && sunlight.gameObject.activeSelf == false)
        {
            sunlight.gameObject.SetActive(true);
        }

        while (time > 0f)
        {
            time -= Time.deltaTime;

            if (ambientLight)
            {
                RenderSettings.ambientIntensity += changePerSecond * Time.deltaTime;
            }
            else
            {
                sunlight.intensity += changePerSecond * Time.deltaTime;
            }            

            yield return null;
        }

        if(!ambientLight && val <= 0f)
        {
            sunlight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lerps from the target back toward the start color by the remaining fraction of time, so the
    /// color actually moves from start to target. Color.Lerp clamps its fraction, so the last frame
    /// lands exactly on the target.
    /// </summary>
    private IEnumerator SetLightColor(Color color, float time, float delay, bool ambientLight = false)
    {
        while (delay > 0f)
        {
            delay -= Time.deltaTime;
            yield return null;
        }

        float maxTime = time;

        Color startColor = ambientLight ? RenderSettings.ambientLight : sunlight.color;

        while (time > 0f)
        {
            time -= Time.deltaTime;

            if (ambientLight)
            {
                RenderSettings.ambientLight = Color.Lerp(color, startColor, time / maxTime);
            }
            else
            {
                sunlight.color = Color.Lerp(color, startColor, time / maxTime);                
            }            

            yield return null;
        }
    }
}
