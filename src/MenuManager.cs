using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the race of the chosen track; build index 0 is the garage, so track n is scene n + 1.
/// </summary>
public class MenuManager : MonoBehaviour {

    private static MenuManager instance;
    public static MenuManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<MenuManager>();
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void btnStart()
    {
        SceneManager.LoadScene(PlayerPrefs.GetInt("TrackNum") + 1);
    }
}
