/*
 * Runs a single play scene. On Awake it registers itself in the static GM, reads the mode chosen
 * in the main menu from the CurrentGame preference and configures obstacle spawning. It also
 * records where the in-game menu canvas rests and applies the saved colour pack; Start then
 * applies the saved sound setting. During play other scripts call in to play clips, to count
 * dropped shapes (every stoneInterval-th drop asks Net for an obstacle) and to end the game, which
 * slides the menu in and hands off to GameOverScript. Sharing hides the menus, fills in the score
 * text and grabs a screenshot, and Update brings the menus back once finishedScreenshot is raised.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameMaster : MonoBehaviour
{
    //Needed for shapes
    [SerializeField] private Score scoreController;

    //Used with sharing functionalities
    [SerializeField] private Text shareScore;
    /// <summary>
    /// Filled in Awake with the mode's display name and shown on the share canvas next to
    /// shareScore.
    /// </summary>
    [SerializeField] private Text shareMode;
    [SerializeField] private GameObject ref2CanvasShare;

    // Reference to other classes
    [SerializeField] private Net link2Nettet;

    [SerializeField] private GameObject CanvasStyle;
    [SerializeField] private Camera cam;

    /// <summary>
    /// Static handle other scripts use to reach the running controller; assigned in Awake.
    /// </summary>
    public static GameMaster GM;

    //Point to game Objects
    public GameObject GameOverImage;

    //Audio Sources
    public AudioSource sfxManager;
    public AudioSource soundManager;
    public GameObject InGameMenuCanvas;
    public DragAndDrop linkToInGameUI;


    public GameObject InMenu_GameOn;
    public GameObject InMenu_GameOver;
    public GameObject inGameMenuPanel;

    //Buttons
    public GameObject inGameMenuPanelBtm; // Replay og exit buttons


    /// <summary>
    /// True while the menu is slid in through ShowInGameMenu; Update uses it to decide whether
    /// Escape opens or closes the menu.
    /// </summary>
    private bool inGameMenuActive = false;

    //Should shape in bottom be enlarged?
    public int DebugShapes = -1;

    //Determines size of shapes in bottom container
    public float BottomShapeScaleFactor = 1.5f;

    /// <summary>
    /// Set only by GameOver; while true, Escape and closing the style canvas leave the menu in
    /// place so the game-over screen stays up.
    /// </summary>
    private bool GameIsOver;
    /// <summary>
    /// Polled every frame by Update; once true it is cleared and EndSharing runs, undoing what
    /// ShareThisScore hid.
    /// </summary>
    public bool finishedScreenshot;

    // How many?
    private int shapesDropped = 0;

    //Palette color
    public List<Material> Materialer = new List<Material>();

    // SFX
    public List<AudioClip> sound = new List<AudioClip>();

    // Show per how many?
    [SerializeField] private int stoneInterval = 10;

    /// <summary>
    /// Resting position of the menu canvas, captured in Awake; HideInGameMenu tweens back to it.
    /// </summary>
    private Vector3 InMenuOrigPos;
    private RaycastHit hit;
    private bool hidingInGameMenu;
    private Ray ray;

    /// <summary>
    /// Indexed by the style pack number, so it needs an entry for every pack the main menu can save
    /// (0 to 4).
    /// </summary>
    [SerializeField]
    public Color[] BG_Colors;

    private void Start()
    {
        inGameMenuActive = false;
        GameIsOver = false;

        // A missing sound key reads as 0, so sound stays muted unless the main menu stored 1; the
        // main menu writes 1 the first time it starts.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            soundManager.volume = 0f;
            sfxManager.volume = 0f;
        }
        else
        {
            soundManager.volume = 0.7f;
            sfxManager.volume = 0.7f;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            print("ESC");
            // Escape toggles the menu, except after game over, when an open menu stays open.
            if (inGameMenuActive == true)
            {
                if (GameIsOver == false)
                {
                    HideInGameMenu(true);
                }
            }
            else
            {
                // false opens the in-play variant, without the Replay and Exit buttons.
                ShowInGameMenu(false);
            }
        }

        if (finishedScreenshot)
        {
            // Lets notify player
            finishedScreenshot = false;
            EndSharing();
        }
    }

    private void Awake()
    {
        if (GM != null)
        {
            Destroy(GM);
        }
        else
        {
            GM = this;
        }

        // Mode numbers come from MainMenu: 1 from Start1to3, 2 from StartStoned, 3 from Start3.
        // SpawnEveryTime goes to BottomContainerShapes and stoneInterval drives ShapeDropped,
        // where 0 turns obstacles off. An unknown value leaves both as serialized and the share
        // label unchanged.
        switch (PlayerPrefs.GetInt("CurrentGame"))
        {
            case 1:
                linkToInGameUI.transform.GetComponent<BottomContainerShapes>().SpawnEveryTime = false;
                stoneInterval = 0;
                shareMode.text = "Original mode";
                break;
            case 2:
                linkToInGameUI.transform.GetComponent<BottomContainerShapes>().SpawnEveryTime = true;
                stoneInterval = 10;
                shareMode.text = "Stoned mode";
                break;
            case 3:
                linkToInGameUI.transform.GetComponent<BottomContainerShapes>().SpawnEveryTime = true;
                stoneInterval = 0;
                shareMode.text = "Arcade mode";
                break;
            default:
                print("Fall through - ERROR!");
                break;

        }

        // Must be captured before LoadStyle: SetMaterialColor ends in HideCanvasStyle, which, with
        // the game not over, calls HideInGameMenu and starts a tween towards this position.
        InMenuOrigPos = InGameMenuCanvas.transform.position;
        LoadStyle();
    }

    /// <summary>
    /// Indices 0 to 2 go to soundManager and the rest to sfxManager. So PlaySingle(2) replaces
    /// whatever soundManager was playing, while PlaySingle(3) plays alongside it. Any index must
    /// lie within the sound list.
    /// </summary>
    public void PlaySingle(int soundIndex)
    {
        // AMBIGOUOS INDEXING SETUP... #FAIL!!!!

        if (soundIndex <= (3 - 1))
        {
            // Global sound clip
            soundManager.clip = sound[soundIndex];
            soundManager.Play();
        }
        else
        {
            // Normal SFX
            sfxManager.clip = sound[soundIndex];
            sfxManager.Play();
        }
    }

    /// <summary>
    /// Always uses soundManager, whatever the index.
    /// </summary>
    public void PlaySingle2(int soundIndex)
    {
        // Used for Main Menu
        soundManager.clip = sound[soundIndex];
        soundManager.Play();
    }

    /// <summary>
    /// Changes the pitch and restarts sfxManager's current clip at that pitch; the pitch stays
    /// until restoreSFXPitch.
    /// </summary>
    public void sfxPitch(float pitch)
    {
        sfxManager.pitch = pitch;
        sfxManager.Play();
    }

    /// <summary>
    /// Undoes sfxPitch so later clips play at normal pitch.
    /// </summary>
    public void restoreSFXPitch()
    {
        //restore the pitch
        sfxManager.enabled = false;
        sfxManager.pitch = 1;
        sfxManager.enabled = true;
    }

    /// <summary>
    /// When game is over, otherwise show(ish) normal Menu
    /// </summary>
    public void GameOver()
    {
        // Set before the menu is shown so that Escape and HideCanvasStyle no longer close it.
        GameIsOver = true;
        ShowInGameMenu(true);
        // GameOverScript must sit on the same object as the DragAndDrop in linkToInGameUI; it
        // draws the message and then shows an ad.
        linkToInGameUI.transform.GetComponent<GameOverScript>().showAndMakeGameOver();
    }

    /// <summary>
    /// gets called via a button
    /// </summary>
    public void ShowInGameMenu(bool GameIsOver)
    {
        // The parameter shares its name with the field, so this method never changes the field
        // GameIsOver; only GameOver does.
        inGameMenuActive = true;

        if (GameIsOver == true)
        {
            InMenu_GameOver.SetActive(true);
            InMenu_GameOn.SetActive(false);
            inGameMenuPanelBtm.SetActive(true);
        }
        else
        {
            InMenu_GameOver.SetActive(false);
            InMenu_GameOn.SetActive(true);
            inGameMenuPanelBtm.SetActive(false);
        }

        // Dragging is blocked while the menu covers the board; HideInGameMenu(true) turns it back
        // on.
        linkToInGameUI.DragActive = false;
        // Slides the canvas to a fixed point over one second; OutBack overshoots slightly before
        // settling.
        InGameMenuCanvas.transform.DOMove(new Vector3(5, 5, -1), 1).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Slides in the same canvas as ShowInGameMenu but leaves inGameMenuActive and the panel choice
    /// untouched, so Escape afterwards still counts as opening the menu.
    /// </summary>
    public void ShowStyleMenu()
    {
        linkToInGameUI.DragActive = false;
        InGameMenuCanvas.transform.DOMove(new Vector3(5, 5, -1), 1).SetEase(Ease.OutBack);
    }

    public void HideInGameMenu(bool continuePlaying)
    {
        inGameMenuActive = false;
        InGameMenuCanvas.transform.DOMove(InMenuOrigPos, 1).SetEase(Ease.InBack);
        // false leaves dragging off, which closes the menu without resuming play.
        if (continuePlaying == true) { linkToInGameUI.DragActive = true; }
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadMainMenu()
    {
        // Relies on the main menu being the scene just before this one in the build order;
        // MainMenu loads index + 1 to get here.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
    }

    /// <summary>
    /// Toggles the game-over image and the menu panel. ShareThisScore and EndSharing each call it
    /// once, so a share hides them and then brings them back.
    /// </summary>
    public void EyeButton()
    {
        if (hidingInGameMenu)
        {
            GameOverImage.SetActive(true);
            inGameMenuPanel.SetActive(true);
            hidingInGameMenu = false;
        }
        else
        {
            GameOverImage.SetActive(false);
            inGameMenuPanel.SetActive(false);
            hidingInGameMenu = true;
        }
    }
    public void ShowMatColors()
    {

    }

    /// <summary>
    /// Sets the color on the main prefab and all instances of said prefab
    /// </summary>
    public void SetMaterialColor(int colorPack)
    {
        // Channels are 0–255 and are divided by 255 below; for example 186 becomes about 0.73.
        // Pack 0, or any pack outside 1 to 4, keeps these defaults.
        Vector3 backGroundColor = new Vector3(255, 255, 255);
        Vector3 color01 = new Vector3(186, 78, 78);
        Vector3 color02 = new Vector3(98, 124, 248);
        Vector3 color03 = new Vector3(125, 189, 120);
        Vector3 color04 = new Vector3(93, 195, 204);
        Vector3 color05 = new Vector3(227, 157, 93);
        Vector3 color06 = new Vector3(184, 93, 204);

        if (colorPack > 0)
        {
            switch (colorPack)
            {
                case 1:
                    backGroundColor = new Vector3(200, 200, 200);
                    color01 = new Vector3(150, 65, 65);
                    color02 = new Vector3(80, 110, 230);
                    color03 = new Vector3(110, 175, 105);
                    color04 = new Vector3(85, 175, 185);
                    color05 = new Vector3(200, 145, 75);
                    color06 = new Vector3(170, 75, 185);
                    break;
                case 2:
                    backGroundColor = new Vector3(255, 255, 255);
                    color01 = new Vector3(255, 0, 0);
                    color02 = new Vector3(0, 0, 255);
                    color03 = new Vector3(0, 255, 0);
                    color04 = new Vector3(0, 204, 255);
                    color05 = new Vector3(153, 204, 255);
                    color06 = new Vector3(153, 51, 102);
                    break;
                case 3:
                    backGroundColor = new Vector3(255, 204, 255);
                    color01 = new Vector3(255, 104, 204);
                    color02 = new Vector3(102, 51, 204);
                    color03 = new Vector3(204, 153, 204);
                    color04 = new Vector3(255, 0, 255);
                    color05 = new Vector3(153, 0, 51);
                    color06 = new Vector3(102, 0, 102);
                    break;
                case 4:
                    backGroundColor = new Vector3(204, 255, 255);
                    color01 = new Vector3(102, 51, 204);
                    color02 = new Vector3(0, 0, 255);
                    color03 = new Vector3(102, 255, 255);
                    color04 = new Vector3(0, 204, 255);
                    color05 = new Vector3(0, 255, 153);
                    color06 = new Vector3(153, 0, 255);
                    break;
            }
        }

        // Materialer needs at least seven entries: 0 takes the background colour and 1 to 6 take
        // the block colours. Changing the shared materials recolours every object that uses them.
        Materialer[0].color = new Color(backGroundColor.x / 255, backGroundColor.y / 255, backGroundColor.z / 255);
        Materialer[1].color = new Color(color01.x / 255, color01.y / 255, color01.z / 255);
        Materialer[2].color = new Color(color02.x / 255, color02.y / 255, color02.z / 255);
        Materialer[3].color = new Color(color03.x / 255, color03.y / 255, color03.z / 255);
        Materialer[4].color = new Color(color04.x / 255, color04.y / 255, color04.z / 255);
        Materialer[5].color = new Color(color05.x / 255, color05.y / 255, color05.z / 255);
        Materialer[6].color = new Color(color06.x / 255, color06.y / 255, color06.z / 255);

        // The camera background comes from BG_Colors, not from backGroundColor above, so the pack
        // number must also be a valid index there.
        SetBGColor(colorPack);

        // Closing the style canvas also resumes play unless the game is over.
        HideCanvasStyle();
        // Saved so that LoadStyle and the main menu apply the same pack next time.
        PlayerPrefs.SetInt("styleIndex", colorPack);
    }

    public void SetBGColor(int BG_ColorIdx)
    {
        cam.backgroundColor = BG_Colors[BG_ColorIdx];
    }

    /// <summary>
    /// Same lookup as SetBGColor, without touching the camera.
    /// </summary>
    public Color GetBGColor(int BG_ColorIdx)
    {
        return BG_Colors[BG_ColorIdx];
    }

    public void ShowCanvasStyle()
    {
        CanvasStyle.SetActive(true);
    }

    public void HideCanvasStyle()
    {
        CanvasStyle.SetActive(false);
        // After game over the menu stays visible once the style canvas closes.
        if (GameIsOver == false)
        {
            HideInGameMenu(true);
        }
    }

    private void LoadStyle()
    {
        // Called from Awake; with no saved pack, the default 0 is applied and then saved by
        // SetMaterialColor.
        if (PlayerPrefs.HasKey("styleIndex"))
        {
            SetMaterialColor(PlayerPrefs.GetInt("styleIndex"));
        }
        else
        {
            SetMaterialColor(0);
        }
    }

    /// <summary>
    /// Used to time when an obstacle should be inserted into netting
    /// </summary>
    public void ShapeDropped()
    {
        shapesDropped += 1;
        // With stoneInterval 10, drops 10, 20, 30 and so on each request one obstacle. A value of
        // 0 disables obstacles, and the check also keeps % from dividing by zero.
        if (stoneInterval > 0 && shapesDropped % stoneInterval == 0)
        {
            link2Nettet.InsertObstacleASAP(0);
        }
    }

    /// <summary>
    /// Initiates the share this score functionality
    /// </summary>
    public void ShareThisScore()
    {
        // Hides the game-over image and panel first, so the screenshot shows the board together
        // with the share canvas.
        EyeButton();
        UpdateShareInfo();
        ref2CanvasShare.SetActive(true);
        // ScreenshotUtility must be on this object; Update finishes the share once
        // finishedScreenshot becomes true.
        GetComponent<ScreenshotUtility>().GrabScreenshot();
    }

    /// <summary>
    /// Is called once the screenshot has been taken
    /// </summary>
    private void EndSharing()
    {
        EyeButton();
        ref2CanvasShare.SetActive(false);
    }

    private void UpdateShareInfo()
    {
        // The score text is taken when sharing starts, so it matches the screenshot.
        shareScore.text = scoreController.GetScore().ToString() + " points!";
    }
}
