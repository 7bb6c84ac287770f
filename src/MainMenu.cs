/*
 * Drives the main menu scene. It stores the chosen mode in the CurrentGame preference and loads
 * the next scene, slides between the main and settings canvases, toggles and saves sound, resets
 * per-mode high scores and applies a background colour pack. The sound and styleIndex preferences
 * it writes are the ones the game scene reads when it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private Camera cam;
    public GameObject SettingsMenuCanvas;
    /// <summary>
    /// Recorded in Awake with setOrigPos; SettingsMenu swaps the two canvases between these
    /// positions.
    /// </summary>
    private Vector3 mainOrigPos;
    private Vector3 setOrigPos;

    //Gameobjects for On and off button
    public GameObject SoundOn;
    public GameObject SoundOff;

    //points to script
    public getScore[] scores;

    private AudioSource audioMgr;

    [SerializeField] private GameObject CanvasStyle;

    /// <summary>
    /// Five packs, indices 0 to 4; styleIndex must stay in this range here and in the game scene's
    /// own list.
    /// </summary>
    public Color[] BG_Colors = { new Color(141 /255f, 189/255f, 221/255f),
                                 new Color(110/255f, 150/255f, 180/255f),
                                 new Color(0,244/255f, 255/255f),
                                 new Color(234/255f, 155/255f, 193/255f),
                                 new Color(140/255f, 137/255f, 173/255f)};

    private void Awake()
    {
        // audioMgr must be set before the toggles below, which change its volume. With sound off,
        // the two toggles end where they began: the first sets 1 and shows SoundOn, the second
        // sets 0, shows SoundOff and mutes, so the buttons match the saved setting.
        audioMgr = GetComponent<AudioSource>();

        //when game starts and sound not defined, set it on
        if (!PlayerPrefs.HasKey("sound")) { PlayerPrefs.SetInt("sound", 1); }

        //Check if the it should be on
        //Stupid hack to make sound objects show correct - oh my, there must be a better way of doing this....
        if (PlayerPrefs.GetInt("sound") == 0) { toggleSound(); toggleSound(); }
        mainOrigPos = transform.position;
        setOrigPos = SettingsMenuCanvas.transform.position;
        // LoadStyle also saves styleIndex and closes the style canvas.
        LoadStyle();
    }

    void Start () {
    
    }

    public void Start1to3() {
		
		// 1, 2 and 3 are the mode numbers GameMaster.Awake switches on.
		PlayerPrefs.SetInt("CurrentGame", 1);
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// The 0.2-second wait lets the button sound start before the scene one build index further on
    /// loads.
    /// </summary>
    IEnumerator StartGame()
    {
        // Lets play that sound and let it ring!
        yield return new WaitForSeconds(0.2F);
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
    }

	public void Start3() {
		
		PlayerPrefs.SetInt("CurrentGame", 3);
        StartCoroutine(StartGame());
	}

	public void StartStoned() {
		PlayerPrefs.SetInt("CurrentGame", 2);
        StartCoroutine(StartGame());
    }

    public void SettingsMenu(bool show)
    {
        if (show)
        {
            // Showing moves the main canvas to the settings canvas's spot and the settings canvas
            // to the main spot over 1.5 seconds; hiding moves each one back.
            transform.DOMove(setOrigPos, 1.5f).SetEase(Ease.InOutBack);
            SettingsMenuCanvas.transform.DOMove(mainOrigPos, 1.5f).SetEase(Ease.InOutBack);
        }
        else
        {
            transform.DOMove(mainOrigPos, 1.5f).SetEase(Ease.InOutBack);
            SettingsMenuCanvas.transform.DOMove(setOrigPos, 1.5f).SetEase(Ease.InOutBack);
        }

    }

    /// <summary>
    /// Destroys player settings for a named highscore
    /// </summary>
	public void resetHiScore(int GameMode){
		// Mode numbers match CurrentGame; any other value only prints, and the scores still
		// refresh.
		switch (GameMode) {
		case 1:
			PlayerPrefs.SetInt ("HiScore1", 0);
			break;
		case 2:
			PlayerPrefs.SetInt ("HiScore2", 0);
			break;
		case 3:
			PlayerPrefs.SetInt ("HiScore3", 0);
			break;
		default:
			print ("Error!");
			break;
		}
		updateScores ();
	}

    public void toggleSound()
    {
        // A missing key reads as 0, so the first toggle turns sound on. The 0.8 volume applies to
        // the menu only; the game scene uses its own 0.7.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            PlayerPrefs.SetInt("sound", 1);
            SoundOn.SetActive(true);
            SoundOff.SetActive(false);
            audioMgr.volume = 0.8f;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            SoundOn.SetActive(false);
            SoundOff.SetActive(true);
            audioMgr.volume = 0.0f;
        }
    }

    /// <summary>
    /// updates the visual interface
    /// </summary>
    private void updateScores()
    {
        foreach (getScore g in scores)
        {
            // Re-running each getScore's Awake refreshes its display.
            g.Awake();
        }
    }

    public void OpenMarket()
    {
        Application.OpenURL("market://details?id=com.example.Orig10x10");
    }

    public void purchase()
    {
        Application.OpenURL("market://details?id=com.example.Orig10x10");
    }

    public void playSoundMenu()
    {
        audioMgr.Play();
    }

    private void LoadStyle()
    {
        if (PlayerPrefs.HasKey("styleIndex"))
        {
            SetBGColorOnly(PlayerPrefs.GetInt("styleIndex"));

        }
        else
        {
            SetBGColorOnly(0);
        }
    }

    /// <summary>
    /// colorPack must be 0 to 4 to index BG_Colors. It is saved as styleIndex, which GameMaster
    /// also uses to pick its block colour pack.
    /// </summary>
    public void SetBGColorOnly(int colorPack)
    {
        cam.backgroundColor = BG_Colors[colorPack];
        PlayerPrefs.SetInt("styleIndex", colorPack);
        HideStyleMenu();
    }

    public void ShowStyleMenu()
    {
        CanvasStyle.SetActive(true);
    }

    public void HideStyleMenu()
    {
        CanvasStyle.SetActive(false);
    }
}
