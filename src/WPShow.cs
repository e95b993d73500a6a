/*
 * Marker that hides itself when Next is called and, if Check is set, increments the controller's
 * PlayerCount.
 */
using UnityEngine;

public class WPShow : MonoBehaviour {
    public GeneralController GC;
    public bool Check;
    private void Start () {
        
	}

    public void Next()
    {
        gameObject.SetActive (false);
        if (Check) {
            GC.PlayerCount++;
        }
    }

	private void Update () {
	
	}
}
