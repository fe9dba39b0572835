using UnityEngine;

/// <summary>
/// Switches one material slot of a renderer between a day material and a night material loaded from
/// resources. It also turns night-only objects and scripts on and off.
/// </summary>
public class NightDisplay : MonoBehaviour
{
    /// <summary>
    /// Renderer which shouldbe affected.
    /// </summary>
    [SerializeField]
    private Renderer affectedRenderer;

    /// <summary>
    /// Index of the material which should be exchanged.
    /// </summary>
    [SerializeField]
    private int materialIndex;

    /// <summary>
    /// Names of material which should be exchanged.
    /// </summary>
    [SerializeField]
    private string materialName;

    /// <summary>
    /// Objects which became only visible when its night.
    /// </summary>
    [SerializeField]
    private GameObject[] nightObjects;

    /// <summary>
    /// Scripts which should be activated or disabled when its day/night.
    /// </summary>
    [SerializeField]
    private MonoBehaviour[] nightScripts;

    /// <summary>
    /// The standard material which should be changed back if it is day.
    /// </summary>
    private Material standardMaterial;

    /// <summary>
    /// Initializes this script.
    /// </summary>
    private void Start()
    {
        if (this.affectedRenderer == null)
        {
            // Falls back to this object's own renderer.
            this.affectedRenderer = this.GetComponent<Renderer>();
        }

        if (this.standardMaterial == null)
        {
            // The day material is captured once at start. materialIndex must be a valid slot of
            // the renderer.
            this.standardMaterial = this.affectedRenderer.sharedMaterials[this.materialIndex];
        }

        // Only buildings with a renderer are registered for day and night changes.
        if (this.affectedRenderer != null)
        {
            WeatherManager.AddToNightBuildings(this);
        }
    }

    /// <summary>
    /// Change a material if its night.
    /// </summary>
    public void ChangeToNight()
    {
        if (this.affectedRenderer != null && !string.IsNullOrEmpty(this.materialName))
        {
            // Loaded from Resources/NightMaterials by name on every switch. A missing material
            // leaves the day material in place.
            Material nightMaterial = Resources.Load<Material>("NightMaterials/" + this.materialName);
            if (nightMaterial != null && this.affectedRenderer.sharedMaterials[this.materialIndex] != nightMaterial)
            {
                // sharedMaterials returns a copy of the array, so the changed array must be
                // assigned back.
                Material[] mats = this.affectedRenderer.sharedMaterials;
                mats[this.materialIndex] = nightMaterial;
                this.affectedRenderer.sharedMaterials = mats;
            }
        }

        this.ChangeObjects(true);
    }

    /// <summary>
    /// Change a material if its day.
    /// </summary>
    public void ChangeToDay()
    {
        if (this.affectedRenderer != null && this.standardMaterial != null)
        {
            Material[] mats = this.affectedRenderer.sharedMaterials;
            mats[this.materialIndex] = this.standardMaterial;
            this.affectedRenderer.sharedMaterials = mats;
        }
        this.ChangeObjects(false);
    }

    private void OnDestroy()
    {
        // Night objects and scripts are switched off before the building is unregistered.
        this.ChangeObjects(false);
        WeatherManager.RemoveFromNightBuildings(this);
    }

    private void ChangeObjects(bool activate)
    {
        // Night objects and scripts are active exactly at night and inactive by day.
        if (this.nightObjects != null && this.nightObjects.Length > 0)
        {
            foreach (GameObject nightObject in this.nightObjects)
            {
                nightObject.SetActive(activate);
            }
        }

        if (this.nightScripts != null && this.nightScripts.Length > 0)
        {
            foreach (MonoBehaviour script in this.nightScripts)
            {
                script.enabled = activate;
            }
        }
    }
}
