/*
 * Shows a farm animal as a normal or fat model, plays random numbered animations, and keeps its
 * materials and extra attachments matched to the skin stored for it in ProductionManager. Every
 * 0.25 seconds Update reloads the animal's record by BuildingID and looks up the skin ID at
 * OffsetID in SkinManager.Config. It applies that skin through SetSkin, falling back to the first
 * entry in skinList. SetState has to run before Update, because it picks the Animator from the
 * active model.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
    [SerializeField]
    public List<SkinMaterials> skinList = new List<SkinMaterials>();

    [SerializeField]
    public List<AdditionalAnimalObjects> AdditionalObjects = new List<AdditionalAnimalObjects>();

    public GameObject NormalObject;
    public GameObject FatObject;

    public int AnimationCount;

    public int ID { get; set; }
    /// <summary>
    /// Replaced on each skin refresh; its Skins list is indexed by OffsetID.
    /// </summary>
    public ProductionManager.Animal animalData { get; set; }
    public int OffsetID { get; set; }

    [SerializeField]
    private List<SkinnedMeshRenderer> meshRenderer;

    public bool IsFat { get; private set; }

    public List<AudioClip> Sounds;
    private Animator animator;

    private float updateSkinTimer;
    private string currentSkin;
    private int skinListCount;

    private void Awake()
    {
        SetState(false);

        if (SkinManager.Config != null &&
            skinList[0].materialList != null && skinList[0].materialList.Count > 0 &&
            meshRenderer != null && meshRenderer.Count > 0 &&
            animalData != null)
        {
            SetSkin(skinList[0].name);
            if (skinListCount >= skinList.Count)
            {
                skinListCount = 0;
            }            
        }
    }

    private void SetSkin(string skinName)
    {        
        int materialCount = 1;
        // A name equal to the applied skin changes nothing; currentSkin is updated only after all
        // renderers are processed.
        if (skinName.Equals(currentSkin))
        {
            return;
        }

        foreach (SkinnedMeshRenderer skin in meshRenderer)
        {           
            materialCount = skinList[skinListCount].materialList.Count;
            // Finds the skin by name, using the first skin when the name is not in skinList.
            skinListCount = skinList.FindIndex(obj => obj.name.Equals(skinName));
            if (skinListCount < 0)
            {
                skinListCount = 0;
            }
            
            // The material set is built as a new array and assigned to the renderer as a whole.
            Material[] materialList = new Material[skinList[skinListCount].materialList.Count];
            for (int i = 0; i < materialList.Length; i++)
            {
                materialList[i] = skinList[skinListCount].materialList[i];
                if (materialList != null)
                {
                    skin.materials = materialList;
                }
            }

            if (AdditionalObjects != null)
            {
                for (int i = 0; i < AdditionalObjects.Count; i++)
                {
                    // An attachment is shown only when the configured skin lists its name. If
                    // there is no matching config entry or the entry has no attachment list, the
                    // attachment is hidden.
                    SkinManager.SkinConfigElement customSkin = SkinManager.Config.Find(obj => obj.ID == animalData.Skins[OffsetID]);

                    if (customSkin != null && AdditionalObjects != null && customSkin.AdditionalObjects != null)
                    {
                        AdditionalObjects[i].additionalObject.SetActive(customSkin.AdditionalObjects.Exists(obj => obj == AdditionalObjects[i].name));
                    }
                    else
                    {
                        AdditionalObjects[i].additionalObject.SetActive(false);
                    }
                }
            }
        }

        currentSkin = skinName;
    }

    private void Update()
    {
        // When the base layer is in a state named NoState, a state named by a random number from 0
        // to AnimationCount minus 1 is played.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("NoState"))
        {
            animator.Play(Random.Range(0, AnimationCount).ToString());
        }

        if (updateSkinTimer <= 0)
        {
            if (SkinManager.Config != null && SkinManager.Config.Count > 0 &&
                animalData != null &&
                skinList[skinListCount].materialList != null && skinList[skinListCount].materialList.Count > 0 &&
                meshRenderer != null && meshRenderer.Count > 0)
            {
                animalData = ProductionManager.Animals.Find(obj => obj.BuildingID == animalData.BuildingID);                
                if (animalData != null && animalData.Skins != null)
                {
                    SkinManager.SkinConfigElement skin = SkinManager.Config.Find(obj => obj.ID == animalData.Skins[OffsetID]);
                    if (skin != null)
                    {
                        SetSkin(skin.Name);
                    }
                    else
                    {
                        SetSkin(skinList[0].name);
                    }
                }
            }
            // The timer resets whether or not the refresh ran, so the check happens about four
            // times a second.
            updateSkinTimer = 0.25f;
        }
        updateSkinTimer -= Time.deltaTime;
    }

    public void SetState(bool fat)
    {
        IsFat = fat;
        FatObject.SetActive(fat);
        NormalObject.SetActive(!fat);

        // The Animator is taken from whichever model was just activated.
        animator = (fat ? FatObject : NormalObject).GetComponent<Animator>();
    }

    [System.Serializable]
    public class SkinMaterials
    {
        /// <summary>
        /// Skin names are matched against this serialized field through the name property.
        /// </summary>
        [SerializeField]
        private string AnimalSkinName;

        [SerializeField]
        public List<Material> materialList = new List<Material>();

        public string name
        {
            get { return AnimalSkinName; }
        }
    }

    [System.Serializable]
    public class AdditionalAnimalObjects
    {
        [SerializeField]
        private string AdditionalObjectName;

        public GameObject additionalObject;

        public string name
        {
            get { return AdditionalObjectName; }
        }
    }
}
