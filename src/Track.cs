/*
 * Sets up a race track. Awake spawns the start gate at the pose and scale of startPositionGare,
 * and takes the gate's start positions when it carries a StartGate. It then counts the waypoints
 * visible to the player as checkpoints. Start, which Unity runs after every Awake, keeps only the
 * hidden waypoints and randomly places barrier, speed-up or speed-down props under probsParrent at
 * each of their child positions.
 */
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
        go.transform.localScale = startPositionGare.localScale;
        startGate = go.GetComponent<StartGate>();
        if(startGate != null)
        { startPosition = startGate.startPosition; 
        }
			// Only WP objects active in the scene at this moment are found.
			wPoints = FindObjectsOfType<WP> ();
			totalCheckPoint = wPoints.Count (p => p.visibleforPlayer);

    }
    [SerializeField] enum probsType {   barier, speedUp, speedDown }
    private void Start()
    {
			// Overwrites the array, so after Start it no longer holds the visible checkpoints
			// counted in Awake.
			wPoints = wPoints.Where (p => !p.visibleforPlayer).ToArray ();
			foreach (var item in wPoints)
			{
				foreach (var point in item.childPosition)
				{
					// Integer Range excludes 100, so roll is 0..99: 61..99 barrier, 31..49 speed-up,
					// 11..30 and 50..60 speed-down, 0..10 nothing.
					var roll = Random.Range (0,100);
					if (roll > 60) {
						// With barriers disabled, a roll above 60 places nothing at that point.
						if (GeneralController.Instance.trackEnableBarier) {
							Instantiate (PrefabManager.Instance.barier, point.position.XZ(new Vector3(0,0.82F,0)), point.rotation,probsParrent);
						}
					}
					else if (roll > 30 && roll < 50) {
						Instantiate (PrefabManager.Instance.speedUp, point.position.XZ(new Vector3(0,0.36F,0)), point.rotation,probsParrent);
					}
					else if (roll > 10) {
						Instantiate (PrefabManager.Instance.speedDown, point.position.XZ(new Vector3(0,0.36F,0)), point.rotation,probsParrent);
					}
				}
			}
    }
    private void Update()
    {

    }
}
