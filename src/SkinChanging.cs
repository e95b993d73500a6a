using UnityEngine;

/// <summary>
/// Applies a skin from the materials list to the first entry of materialplaces.
/// </summary>
public class SkinChanging : MonoBehaviour {
    public GameObject[] materialplaces;
    public Material[] materials;

	// Use this for initialization
	void Start () {
        
	}

    public void SetMaterial(int i)
    {
        // Assigning .material gives this renderer its own material instance, leaving the shared
        // asset unchanged.
        materialplaces[0].GetComponent<SkinnedMeshRenderer>().material = materials[i]; 
    }
	// Update is called once per frame
	void Update () {
		
	}
}
