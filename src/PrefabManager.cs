using UnityEngine;

/// <summary>
/// The props that Track places on the route.
/// </summary>
public class PrefabManager : MonoBehaviour {

    public static PrefabManager Instance { get; private set; }
    public GameObject barier, speedUp, speedDown;

    private void Awake()
    {
        Instance = this;
    }
}
