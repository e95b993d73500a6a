/*
 * Drives one track entry in a selection menu. Clicking forwards its track, level and barrier
 * setting to ShopManager. OpenStar, IsOpen and IsBuy are called from outside to show the earned
 * stars and best time, the lock state, and either the select window or the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrasesMenu : MonoBehaviour {
    [SerializeField] GameObject selectWindow;
    [SerializeField] GameObject moneyWindow;
    public int costUpdate;
    public int trackNumber;
    public int levelNumber;
	public bool berierEnable;
    [SerializeField] GameObject[] starOff;
    [SerializeField] GameObject[] starOn;
    [SerializeField] GameObject lockIcon;
    [SerializeField] Text bestTime;
    public GameObject NumObj;

    public Text priseText;

    private void Start() {

    }

    private void Update() {

    }

    public void ClickTrack() {
		
        ShopManager.Instance.btnSelectTrack(trackNumber, levelNumber, berierEnable);
    }
    public void OpenStar(int star)
    {

        // Always walks three stars, so starOn needs at least three entries; star 2 lights the
        // first two, and 0 or less lights none.
        for (int i = 0; i < 3; i++)
        {
            starOn[i].SetActive(i < star);
        }
		// Without a saved time for this level, the whole best-time panel, which is the text's
		// parent, is hidden.
		if (PlayerPrefs.HasKey ("bestTimeOnLevel" + levelNumber)) {
			bestTime.text = PlayerPrefs.GetFloat ("bestTimeOnLevel" + levelNumber).ToString ();
			bestTime.transform.parent.gameObject.SetActive (true);
		} else {
			bestTime.transform.parent.gameObject.SetActive (false);
		}
    }
    public void IsOpen(bool _open)
    {

        lockIcon.SetActive(!_open);
        NumObj.SetActive(_open);
        
    }
    public void IsBuy(bool _isBuy)
    {
        selectWindow.SetActive(_isBuy);
        moneyWindow.SetActive(!_isBuy);
        priseText.text = costUpdate.ToString();

    }


}
