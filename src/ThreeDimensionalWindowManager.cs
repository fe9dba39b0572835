/*
 * Shows one 3D interface object at a time, loaded from Resources under 3DInterface and parented to
 * this component's object, with an optional material passed to its MaterialChanger. A call with
 * the same name and material keeps the current object. Any other call destroys it and loads the
 * new one. Awake must set the instance first.
 */
using UnityEngine;

public class ThreeDimensionalWindowManager : MonoBehaviour {

	static ThreeDimensionalWindowManager instance;
    static string actualName;
    static GameObject actualObject;
    static Material actualMaterial;

	public static void Initialize(string name, Material mat = null)
    {
        if(actualObject != null)
        {
            if(actualName != name || actualMaterial != mat)
            {
                Destroy(actualObject);
            }
            else
            {
                return;
            }
        }

        // An unknown name returns here, after any previous object has already been destroyed.
        GameObject resource = Resources.Load<GameObject>("3DInterface/" + name);

        if(resource == null)
        {
            return;
        }

        actualObject = Instantiate<GameObject>(resource);
        actualObject.transform.parent = instance.transform;
        actualObject.transform.localPosition = Vector3.zero;
        actualObject.transform.localRotation = Quaternion.identity;
        actualName = name;

        actualMaterial = mat;

        if (mat != null)
        {
           MaterialChanger materialChanger = actualObject.GetComponent<MaterialChanger>();

           if (materialChanger != null)
           {
               materialChanger.Initialize(mat);
           }
        }
    }

    void Awake()
    {
        instance = this;
    }
}
