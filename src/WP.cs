/*
 * Race waypoint. Awake caches the child WPShow and the waypoint's own renderer, clears the active
 * flag and hides every child spawn marker. NextWp links waypoints into a chain that the editor
 * draws as gizmos.
 */
using UnityEngine;

public class WP : MonoBehaviour {

    public Transform NextWp;
    public WPShow targetForPlayer;
    public bool IsActive { get { return activeForPlayer; } }
	public bool check;
	public Transform[] childPosition;
	public bool visibleforPlayer;

    [SerializeField] private bool activeForPlayer;
    private MeshRenderer meshRenderer;
	private void Awake () {
        targetForPlayer = GetComponentInChildren<WPShow>();
		// Must be set before ActivateForPlayer, which uses meshRenderer.
		meshRenderer = GetComponent<MeshRenderer> ();
        ActivateForPlayer(false);

		foreach (var item in childPosition)
		{
			// Each childPosition entry needs a MeshRenderer here.
			item.GetComponent<MeshRenderer>().enabled = false;
		}
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        if (NextWp != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, NextWp.transform.position);
        }
    }

    private void Update () {
	
	}
    public void ActivateForPlayer(bool _activate)
    {
        activeForPlayer = _activate;
		// Visibility follows visibleforPlayer only; the argument affects just IsActive.
		meshRenderer.enabled = visibleforPlayer;
    }
}
