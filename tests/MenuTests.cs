/*
 * The main menu (scene 0) and the sandbox (scene 2), pressed and run as the start runs them.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test inherits Play's setup, so it starts with its own temporary persistentDataPath and an
/// empty notification schedule, and tests run one at a time.
/// </summary>
public class MenuTests : Play
{
    /// <summary>
    /// Because this property calls Find on every access, after Engine.Load reloads scene 0 it
    /// returns the newly loaded menu rather than the old one.
    /// </summary>
    MainMenu Menu => Find<MainMenu>();

    [Theory]
    [InlineData("Start1to3", 1)]
    [InlineData("StartStoned", 2)]
    [InlineData("Start3", 3)]
    public void ModeButtonSavesTheModeAndLoadsTheGameAfterAFifthOfASecond(string button, int mode)
    {
        Engine.Load(0);
        Run("press MainMenu." + button, "wait 0.1");
        Assert.Equal(mode, PlayerPrefs.GetInt("CurrentGame"));
        // At 0.1 s the mode is already saved but scene 0 is still active; scene 1 becomes active
        // only after the second 0.1 s wait, 0.2 s in total.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run("wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameMaster.GM, Find<GameMaster>());
    }

    [Fact]
    public void SettingsSwapsTheCanvasesAndBack()
    {
        Engine.Load(0);
        Run("press MainMenu.SettingsMenu true", "wait 0.5");
        // Half a second in, the menu is still moving, so its x is off zero; by 1.5 s the canvases
        // have swapped, with the menu at x 20 and the settings canvas at the origin.
        Assert.NotEqual(0, Menu.transform.position.x);
        Run("wait 1");
        Assert.Equal(new Vector3(20, 0, 0), Menu.transform.position);
        Assert.Equal(Vector3.zero, Menu.SettingsMenuCanvas.transform.position);
        Run("press MainMenu.SettingsMenu false", "wait 1.5");
        Assert.Equal(Vector3.zero, Menu.transform.position);
        Assert.Equal(new Vector3(20, 0, 0), Menu.SettingsMenuCanvas.transform.position);
    }

    [Fact]
    public void SoundIsSavedOnAtFirstStartAndTheToggleIsRestoredAtTheNext()
    {
        Engine.Load(0);
        // With no saved preference, loading the menu stores sound as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Run("press MainMenu.toggleSound");
        Assert.Equal((0, false, true, 0f), (PlayerPrefs.GetInt("sound"), Menu.SoundOn.activeSelf, Menu.SoundOff.activeSelf, Menu.GetComponent<AudioSource>().volume));
        // Reloading must rebuild the off state (pref 0, SoundOff shown, volume 0) from the saved
        // pref alone.
        Engine.Load(0);
        Assert.Equal((0, false, true, 0f), (PlayerPrefs.GetInt("sound"), Menu.SoundOn.activeSelf, Menu.SoundOff.activeSelf, Menu.GetComponent<AudioSource>().volume));
        Run("press MainMenu.toggleSound");
        Engine.Load(0);
        // A second toggle followed by a reload restores the on state, with volume 0.8.
        Assert.Equal((1, true, false, 0.8f), (PlayerPrefs.GetInt("sound"), Menu.SoundOn.activeSelf, Menu.SoundOff.activeSelf, Menu.GetComponent<AudioSource>().volume));
    }

    [Fact]
    public void HighScoresShowPerModeAndResetOnlyAKnownMode()
    {
        PlayerPrefs.SetInt("HiScore1", 1234);
        PlayerPrefs.SetInt("HiScore2", 56);
        PlayerPrefs.SetInt("HiScore3", 789);
        Engine.Load(0);
        // The expected texts show the format: 1234 becomes "1 234" and values under a thousand get
        // a leading space, as in " 56".
        Assert.Equal(new[] { "1 234", " 56", " 789" }, Array.ConvertAll(Menu.scores, s => s.GetComponent<Text>().text));
        Run("press MainMenu.resetHiScore 2");
        Assert.Equal((0, " 0"), (PlayerPrefs.GetInt("HiScore2"), Menu.scores[1].GetComponent<Text>().text));
        PlayerPrefs.SetInt("HiScore3", 5);
        // HiScore3 is changed after load, so " 5" on the third label means the labels are re-read
        // from prefs even though mode 7 is rejected with Error!; HiScore1 must stay untouched.
        Assert.Contains("Error!", Run("press MainMenu.resetHiScore 7"));
        Assert.Equal(" 5", Menu.scores[2].GetComponent<Text>().text);
        Assert.Equal(1234, PlayerPrefs.GetInt("HiScore1"));
    }

    [Fact]
    public void StylePackSetsTheBackgroundAndIsAppliedAtTheNextStart()
    {
        Engine.Load(0);
        Run("press MainMenu.ShowStyleMenu");
        // Opening the style menu shows one Image per entry of BG_Colors, in the same order.
        Assert.Equal(Menu.BG_Colors, Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<Image>(), i => i.color));
        Run("press MainMenu.SetBGColorOnly 3");
        Assert.Equal((Menu.BG_Colors[3], 3), (Camera.main.backgroundColor, PlayerPrefs.GetInt("styleIndex")));
        // Choosing a style also closes the menu, so no Image remains.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Image>());
        Engine.Load(0);
        Assert.Equal(Menu.BG_Colors[3], Camera.main.backgroundColor);
    }

    [Fact]
    public void StoreButtonsOpenTheStorePage()
    {
        Engine.Load(0);
        // Each button prints the same OpenURL line, and splitting the output on it gives one more
        // piece than there are occurrences, so 2 means both buttons opened it once.
        Assert.Equal(2, Run("press MainMenu.OpenMarket", "press MainMenu.purchase").Split("OpenURL market://details?id=com.example.Orig10x10").Length - 1);
    }

    [Fact]
    public void ButtonSoundPlaysTheMenuSource()
    {
        Engine.Load(0);
        Assert.Contains("sound Click volume 0.8", Run("press MainMenu.playSoundMenu"));
    }

    [Fact]
    public void RemindersAreScheduledAtFirstStartAndRenewedOnlyAfterAnHour()
    {
        Engine.Load(0);
        Run("wait 0.1");
        // On a first start, four reminders are scheduled within 0.1 s and sysString is saved.
        Assert.Equal(new long[] { 257400, 603000, 1812600, 5184000 }, LocalNotification.scheduled.Values);
        string saved = PlayerPrefs.GetString("sysString");
        LocalNotification.scheduled.Clear();
        Engine.Load(0);
        Run("wait 0.1");
        // A start soon after the saved time schedules nothing.
        Assert.Empty(LocalNotification.scheduled);
        // Backdating the saved time by 61 minutes, just over an hour, makes the next start cancel
        // the old reminders, schedule all four again and store a new time.
        PlayerPrefs.SetString("sysString", DateTime.Now.AddMinutes(-61).ToBinary().ToString());
        Engine.Load(0);
        Assert.Contains("notification 4 cancelled", Run("wait 0.1"));
        Assert.Equal(4, LocalNotification.scheduled.Count);
        Assert.NotEqual(saved, PlayerPrefs.GetString("sysString"));
    }

    [Fact]
    public void RemindersNeedApiLevel16()
    {
        AndroidJNI.apiLevel = 15;
        Engine.Load(0);
        Run("wait 0.1");
        // The level is restored before the asserts, so a failing assert cannot leave level 15 for
        // later tests.
        AndroidJNI.apiLevel = 30;
        Assert.Empty(LocalNotification.scheduled);
        Assert.False(PlayerPrefs.HasKey("sysString"));
    }

    [Fact]
    public void BasicsYoyoTheCubesEndlessly()
    {
        Engine.Load(2);
        Run("wait 1");
        Assert.Equal((new Vector3(-2, 2, 0), new Vector3(-2, 0, 0)), (Find<Basics>().cubeA.position, Find<Basics>().cubeB.position));
        Run("wait 1");
        Assert.Equal((Vector3.zero, new Vector3(0, -2, 0)), (Find<Basics>().cubeA.position, Find<Basics>().cubeB.position));
        Run("wait 3");
        // Cube A is back at its 1 s position after 5 s, so the motion repeats rather than
        // stopping.
        Assert.Equal(new Vector3(-2, 2, 0), Find<Basics>().cubeA.position);
    }

    [Fact]
    public void SequenceRisesTurnsFlattensAndMovesAcross()
    {
        Engine.Load(2);
        Transform target = Find<Sequences>().target;
        Run("wait 1");
        Assert.Equal((new Vector3(3, 2, 0), new Vector3(0, 135, 0)), (target.position, target.eulerAngles));
        Run("wait 1");
        Assert.Equal((new Vector3(4, 2, 0), new Vector3(1, 0.2f, 1)), (target.position, target.localScale));
        Run("wait 1");
        Assert.Equal((new Vector3(3, 2, 0), Vector3.one), (target.position, target.localScale));
        Run("wait 5");
        // After 8 s every change has run, and the target is back at the origin with no rotation
        // and unit scale.
        Assert.Equal((Vector3.zero, Vector3.zero, Vector3.one), (target.position, target.eulerAngles, target.localScale));
        Run("wait 1");
        Assert.Equal(Vector3.zero, target.position);
    }

    [Fact]
    public void CubesTurnByTheirOffsetFromTheSphere()
    {
        Engine.Load(2);
        Run("wait 1.5");
        Quaternion side = Find<cubetestDelete>().transform.GetChild(1).rotation;
        Quaternion expected = Quaternion.Euler(new Vector3(Mathf.Atan2(-3, 1) * Mathf.Rad2Deg - 90, Mathf.Atan2(-3, 2) * Mathf.Rad2Deg - 90, side.y));
        // An absolute dot product near 1 accepts both q and -q, which stand for the same rotation.
        Assert.True(Math.Abs(side.x * expected.x + side.y * expected.y + side.z * expected.z + side.w * expected.w) > 0.999f);
        Assert.NotEqual(side, Find<cubetestDelete>().CenterCube.rotation);
    }

    [Fact]
    public void EyeButtonPrintsItsNameWhileHeldOverIt()
    {
        Engine.Load(2);
        Vector3 eye = Camera.main.WorldToScreenPoint(Find<EyeButton>().transform.position);
        // The four pointer events must print the name exactly twice; removing "\r" keeps the
        // comparison independent of the platform's line endings.
        Assert.Equal("EyeButton\nEyeButton\n", Run($"down {eye.x} {eye.y}", $"move {eye.x + 10} {eye.y}", "move 100 100", $"up {eye.x} {eye.y}").Replace("\r", ""));
    }
}
