/*
 * Keeps a field building's plots in step with its productions. Each plot's model is named
 * Field_item_stage: stage 1 means growing, 2 means finished, and Field_0_0 means empty. SetFields
 * builds the wanted list of names, keeps plots that already match, and reloads models from
 * Resources for the rest. Harvested plots drop a sign from above, and finished plots get a
 * particle effect. HighlightFieldForProduction enlarges the empty plot nearest the pointer, and
 * ResetHighlightForProduction undoes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildingField : BuildingMoveable
{
    [Serializable]
    private class Field
    {
        /// <summary>
        /// Plot models are identified by this transform's name, which ChangeModel sets to the
        /// resource name it loaded.
        /// </summary>
        [SerializeField] public Transform FieldTrans;
        [SerializeField] public Transform SignTrans;
    }

    [SerializeField] private GameObject particleHarvest;
    [SerializeField] private GameObject particleFinished;
    [SerializeField] private List<Field> fields;
    [SerializeField] private Transform servantTransformParent;

    /// <summary>
    /// Starts true so that ChangeState is ignored until LateStart has run. It also acts as a
    /// one-frame guard inside SetFields.
    /// </summary>
    private bool isChangingState = true;

    public Transform ServantTransformParent
    {
        get { return servantTransformParent; }
    }

    public override void LateStart()
    {
        isChangingState = false;
        if (!isChangingState)
        {
            StartCoroutine(SetFields());
        }

        // Reset position of signs for some nice variety
        foreach (Field field in fields)
        {
            field.SignTrans.localPosition = new Vector3(
                UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0
            );
            field.SignTrans.localEulerAngles = new Vector3(180, 0, UnityEngine.Random.Range(0f, 360f));
        }
    }

    public override void ChangeState(Building.BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production && !isChangingState)
        {
            StartCoroutine(SetFields());
        }
    }

    private IEnumerator SetFields()
    {
        isChangingState = true; // Prevent multiple calls
        yield return null;
        isChangingState = false;

        // Get current productions
        List<ProductionManager.Production> productions =
            ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID);
        List<string> fieldNames = new List<string>();
        foreach (ProductionManager.Production production in productions)
        {
            // Example: a production of item 5 whose Duration is 0 wants the model "Field_5_2". The
            // same item with time left wants "Field_5_1".
            fieldNames.Add("Field_" + production.ItemID + "_" + (production.Duration <= 0 ? "2" : "1"));
        }

        // At least have every field with the unused model to count the empty fields
        while (fieldNames.Count < fields.Count)
        {
            fieldNames.Add("Field_0_0");
        }

        // Remove old fields and save their indices
        List<int> modelIndices = new List<int>();
        // Each plot whose current name is still wanted removes one copy of that name and keeps its
        // model. The other plots are collected in order and get the leftover names. Example: plots
        // [Field_0_0, Field_5_1, Field_0_0] against wanted [Field_5_2, Field_0_0, Field_0_0] keep
        // plots 0 and 2, and plot 1 becomes Field_5_2.
        for (int i = 0; i < fields.Count; i++)
        {
            if (fieldNames.Remove(fields[i].FieldTrans.name) == false)
            {
                modelIndices.Add(i);
            }
        }

        for (int i = 0; i < modelIndices.Count; i++)
        {
            ChangeModel(modelIndices[i], fieldNames[i]);
        }

        // The finished marker is skipped while visiting a friend. It shows when any production of
        // this building has run out of time.
        if (GameManager.ActualVisitedFriendID == null)
        {
            SetFinishedDisplay(
                ProductionManager.Productions.Exists(
                    obj => data.ID != null && obj.BuildingID == data.ID && obj.Duration <= 0
                )
            );
        }
    }

    private void ChangeModel(int modelID, string newModelName)
    {
        // Returning early on an unchanged name avoids replacing the model and replaying effects on
        // every refresh.
        if (fields[modelID].FieldTrans.name == newModelName)
        {
            return;
        }

        bool isHarvested = newModelName == "Field_0_0";
        bool isFinished = newModelName.EndsWith("2", StringComparison.Ordinal);

        // Instantiate a new model
        GameObject newObject =
            (GameObject)Resources.Load("Fields/" + newModelName) ?? (GameObject)Resources.Load("Fields/Field_24_2"); // Missing field model
        // The new model keeps the old plot's x, z and scale, sits at height 0.01 and takes the
        // prefab's own rotation. The height matches the unhighlighted height used by the highlight
        // methods.
        Vector3 position = new Vector3(fields[modelID].FieldTrans.position.x, 0.01f,
            fields[modelID].FieldTrans.position.z);
        var rotation = newObject.transform.rotation;
        Transform oldFieldTransform = fields[modelID].FieldTrans;
        Vector3 localScale = oldFieldTransform.localScale;
        UnityEngine.Object.Destroy(oldFieldTransform.gameObject);
        fields[modelID].FieldTrans = ((GameObject)UnityEngine.Object.Instantiate(newObject, position, rotation)).transform;
        fields[modelID].FieldTrans.name = newModelName;
        // The parent is set after spawning, so the world position stays fixed and the model moves
        // with the building afterwards.
        fields[modelID].FieldTrans.parent = transform;
        fields[modelID].FieldTrans.localScale = localScale;

        // Instantiate particles
        if (isHarvested)
        {
            UnityEngine.Object.Instantiate(particleHarvest, fields[modelID].FieldTrans.transform.position,
                Quaternion.identity);
            StartCoroutine(ShowFieldSignCoroutine(modelID));
        }
        else
        {
            // A planted or finished plot hides its sign, which only appears after harvesting.
            fields[modelID].SignTrans.gameObject.SetActive(false);
            if (isFinished)
            {
                GameObject particleObj =
                    (GameObject)UnityEngine.Object.Instantiate(particleFinished, position, particleFinished.transform.rotation);
                if (particleObj != null)
                {
                    // Parenting the effect to the plot model means it is destroyed along with that
                    // model when the plot changes again.
                    particleObj.transform.parent = fields[modelID].FieldTrans;
                }
            }
        }


        // A replacement model made while this building is selected in production mode needs the
        // selection layer too.
        if (GameManager.ActualGameState == GameManager.GameState.Production &&
            GameManager.SelectedBuilding == this)
        {
            fields[modelID].FieldTrans.gameObject.layer = LayerMask.NameToLayer("SelectedBuilding");
        }
    }


    public void HighlightFieldForProduction()
    {
        // The ray only hits the Floor layer, and the hit point is the reference for choosing the
        // nearest empty plot.
        int layer = 1 << LayerMask.NameToLayer("Floor");
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.LastPosition), out hit, float.PositiveInfinity,
            layer))
        {
            // Planted plots sort before empty ones. Among empty plots, the closer one sorts later,
            // so the empty plot nearest the hit point ends up last in the list.
            fields.Sort((x, y) =>
            {
                if (x.FieldTrans.name != "Field_0_0" && y.FieldTrans.name != "Field_0_0" || x == y)
                {
                    return 0;
                }

                if (x.FieldTrans.name != "Field_0_0")
                {
                    return -1;
                }

                if (y.FieldTrans.name != "Field_0_0")
                {
                    return 1;
                }

                return Vector3.Distance(hit.point, x.FieldTrans.position) <
                       Vector3.Distance(hit.point, y.FieldTrans.position)
                    ? 1
                    : -1;
            });
            // If any plot is empty, the last entry is the nearest empty plot, and it is enlarged
            // by 1.25 and lifted to 0.025. Every other plot is put back to scale 1 at 0.01.
            if (fields.Exists(obj => obj.FieldTrans.name == "Field_0_0"))
            {
                fields[fields.Count - 1].FieldTrans.localScale = Vector3.one * 1.25f;
                fields[fields.Count - 1].FieldTrans.position = new Vector3(
                    fields[fields.Count - 1].FieldTrans.position.x, 0.025f,
                    fields[fields.Count - 1].FieldTrans.position.z);
            }

            for (int i = fields.Count - 2; i >= 0; i--)
            {
                fields[i].FieldTrans.localScale = Vector3.one;
                fields[i].FieldTrans.position = new Vector3(fields[i].FieldTrans.position.x, 0.01f,
                    fields[i].FieldTrans.position.z);
            }
        }
    }

    public void ResetHighlightForProduction()
    {
        foreach (Field field in fields)
        {
            field.FieldTrans.localScale = Vector3.one;
            field.FieldTrans.position = new Vector3(field.FieldTrans.position.x, 0.01f, field.FieldTrans.position.z);
        }
    }

    /// <summary>
    /// The sign starts 8–13 units above the plot with a small sideways jitter. It falls at 8 units
    /// per second, so a drop from 10 units takes about 1.25 s, and it is then snapped to height 0.
    /// </summary>
    private IEnumerator ShowFieldSignCoroutine(int modelID)
    {
        Transform sign = fields[modelID].SignTrans;
        sign.gameObject.SetActive(true);
        sign.position = fields[modelID].FieldTrans.position + new Vector3(
            UnityEngine.Random.Range(-0.2f, 0.2f), 8 + UnityEngine.Random.Range(0f, 5f),
            UnityEngine.Random.Range(-0.2f, 0.2f)
        );
        sign.localEulerAngles = new Vector3(180, 0, UnityEngine.Random.Range(0f, 360f));
        while (sign.position.y > 0.01f)
        {
            sign.position -= new Vector3(0, 8 * Time.deltaTime, 0);
            yield return null;
        }

        sign.position = new Vector3(sign.position.x, 0, sign.position.z);
    }
}
