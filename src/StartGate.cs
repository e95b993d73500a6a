using UnityEngine;

/// <summary>
/// Holds spawn points for racers at the start of a track.
/// </summary>
public class StartGate : MonoBehaviour {
    public Transform[] startPosition;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
