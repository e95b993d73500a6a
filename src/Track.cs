using System.Linq;
using UnityEngine;

public class Track : MonoBehaviour {
    [SerializeField] private GameObject startPrefab;
    private StartGate startGate;
    public GameObject startWPoint;
    public GameObject finishWPoint;
    public Transform[] startPosition;
    public Transform[] foodPosition;
	public Transform foodParrent;
	public Transform startPositionGare;
	public Transform probsParrent;
	public bool typeRaseFree;
	private WP[] wPoints;
	public int totalCheckPoint;
    private void Awake()
    {

        var go = Instantiate(startPrefab, startPositionGare.position, startPositionGare.rotation);
        // The gate copies the marker's scale as well as its pose.
        go.transform.localScale = startPositionGare.localScale;
        startGate = go.GetComponent<StartGate>();
        // If the prefab has no StartGate, startPosition keeps its inspector value.
        if(startGate != null)
        { startPosition = startGate.startPosition; 
        }
			wPoints = FindObjectsOfType<WP> ();
			// Counted in Awake, before Start drops the visible waypoints from wPoints.
			totalCheckPoint = wPoints.Count (p => p.visibleforPlayer);

    }
    [SerializeField] enum probsType {   barier, speedUp, speedDown }
    private void Start()
    {
			wPoints = wPoints.Where (p => !p.visibleforPlayer).ToArray ();
			foreach (var item in wPoints)
			{
				foreach (var posis in item.childPosition)
				{
					// Integer Range excludes 100, so z is 0..99: 61..99 barrier, 31..49 speed-up,
					// 11..30 and 50..60 speed-down, 0..10 nothing.
					var z = Random.Range (0,100);
					if (z > 60) {
						// With barriers disabled, 61..99 places nothing and does not fall through.
						if (GeneralController.Instance.trackEnableBarier) {
							Instantiate (PrefabManager.Instance.barier, posis.position.XZ(new Vector3(0,0.82F,0)), posis.rotation,probsParrent);
						}
					}
					else if (z > 30 && z < 50) {
						Instantiate (PrefabManager.Instance.speedUp, posis.position.XZ(new Vector3(0,0.36F,0)), posis.rotation,probsParrent);
					}
					else if (z > 10) {
						Instantiate (PrefabManager.Instance.speedDown, posis.position.XZ(new Vector3(0,0.36F,0)), posis.rotation,probsParrent);
					}
				}
			}
    }
    private void Update()
    {

    }
}
