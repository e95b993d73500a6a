using UnityEngine;

/// <summary>
/// Race state: whether this track places barriers, as the garage chose, and the checkpoints
/// the player has passed.
/// </summary>
public class GeneralController : MonoBehaviour {

    public static GeneralController Instance { get; private set; }
    public bool trackEnableBarier;
    public int PlayerCount;

    private void Awake()
    {
        Instance = this;
        trackEnableBarier = PlayerPrefs.GetInt("TrackBarierEnable") == 1;
    }
}
