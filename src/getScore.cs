using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hämtar och visar highscore för de olika banans längder.
/// </summary>
public class getScore : MonoBehaviour {
	int x;
	public int GameType = 1;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake () {
		if (PlayerPrefs.HasKey ("HiScore1") && GameType == 1) {
			x = PlayerPrefs.GetInt ("HiScore1");
		} else if (PlayerPrefs.HasKey("HiScore2") && GameType == 2) { 
			x = PlayerPrefs.GetInt ("HiScore2");
		} else if (PlayerPrefs.HasKey("HiScore3") && GameType == 3) { 
			x = PlayerPrefs.GetInt ("HiScore3");
		} else {
			x = 0;
		}

		GetComponent<Text>().text = x.ToString("### ##0");
	}
}
