/*
 * Exercises the game's UI screens end to end: title menu, level select, settings, confirmation
 * dialogs, pause, credits, end screen, tooltips and UI sounds. Each test opens or restarts a
 * scene, scripts input through Do, advances time with Frames, and checks focus, panel visibility,
 * opacity, the active scene, saved settings, or sound lines counted from the engine output. Menu
 * positions are reached by counting down-arrow presses.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

public class ScreenTests : Game
{
    /// <summary>
    /// Moves focus down the given number of times. Several tests reach a menu item this way, so a
    /// reordered menu changes these counts.
    /// </summary>
    private static void Down(int times)
    {
        for (int i = 0; i < times; i++) Do("press downArrow");
    }

    [Fact]
    public void TitleMenuWrapsFocusAndLoadsItsScenes()
    {
        Open("Title Screen");
        var title = Get<Title>("Title");
        Do("press downArrow");
        Assert.Same(title.play, Focused);
        Do("hover credits");
        Assert.Equal(2, Count("sound hover 1"));
        Do("press upArrow");
        Assert.Same(title.exit, Focused);
        // Down counts map to title entries. One press reaches the tutorial, two reach level select
        // and five reach credits. Each case restarts the scene so that counting begins from the
        // same focus.
        foreach (var (downs, scene) in new[] { (1, "Tutorial Level"), (2, "Level Select"), (5, "Credits") })
        {
            Restart("Title Screen");
            Down(downs);
            Do("press enter");
            Assert.Equal(scene, Engine.ActiveScene);
        }
    }

    [Fact]
    public void TitlePanelOpensOverTheFadedTitleWithItsKeysOff()
    {
        Open("Title Screen");
        Down(4);
        Do("press enter");
        Frames(60);
        Assert.True(Root("Settings").enabledInHierarchy);
        Assert.Equal(1f, Root("Settings").style.opacity.value);
        Assert.Equal(0f, Root("Title").style.opacity.value);
        // Notes how many "Stinky" lines exist before the key press. An unchanged count afterwards
        // shows the faded title did not respond while Settings was open.
        int titleDowns = Count("Stinky");
        Do("press downArrow");
        Assert.Equal(titleDowns, Count("Stinky"));
    }

    [Fact]
    public void HowToPlayBackTurnsTheTitleMenuOnAgain()
    {
        Open("Title Screen");
        Down(3);
        Do("press enter");
        Assert.True(Root("HowToPlay").enabledInHierarchy);
        Assert.False(Root("Title").enabledInHierarchy);
        // Focuses the How to Play back button and activates it.
        Do("press downArrow", "press enter");
        Assert.False(Root("HowToPlay").enabledInHierarchy);
        Assert.True(Root("Title").enabledInHierarchy);
        Do("press downArrow");
        Assert.Same(Get<Title>("Title").play, Focused);
    }

    [Fact]
    public void SettingsSliderMovesByOneAndIsSavedOnClose()
    {
        Open("Title Screen");
        Down(4);
        // Enter opens Settings, down focuses the music slider, and left lowers it one step from
        // 100 to 99.
        Do("press enter", "press downArrow", "press leftArrow");
        Assert.Equal(99f, Settings.BgmVolume);
        // The audio source volume is expected to follow only after a frame. 99 on the 0 to 100
        // scale gives 0.99, compared to four decimals.
        Frames(1);
        Assert.Equal(0.99f, Get<AudioSource>("Title").volume, 4);
        Do("press downArrow", "press downArrow", "press enter");
        Assert.True(Root("Title").enabledInHierarchy);
        // Reset should keep 99, because closing the panel through Back stored it.
        Engine.Reset();
        Assert.Equal(99f, Settings.BgmVolume);
    }

    [Fact]
    public void SettingsStartAtFullVolumeAndStoreRoundedValues()
    {
        Open("Title Screen");
        Assert.Equal(100f, Settings.BgmVolume);
        Assert.Equal(100f, Settings.SeVolume);
        ((Slider)Element("Settings", "SfxSlider")).value = 42.6f;
        Assert.Equal(43f, Settings.SeVolume);
    }

    [Fact]
    public void ExitConfirmationYesQuits()
    {
        Open("Title Screen");
        Down(6);
        // In the exit confirmation, down then enter picks Yes.
        Do("press enter", "press downArrow", "press enter");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ConfirmationNoHandsBackAndYesOverThePauseMenuLoadsTheTitle()
    {
        Open("Title Screen");
        Down(6);
        // Up then enter picks No. The game keeps running and the title menu is usable again.
        Do("press enter", "press upArrow", "press enter");
        Assert.False(Engine.QuitRequested);
        Assert.True(Root("Title").enabledInHierarchy);

        Level();
        // Escape pauses the level, and up wraps to Quit. Its confirmation plays the exit sound
        // once.
        Do("press escape", "press upArrow", "press enter");
        Assert.Equal(1, Count("sound exit 1"));
        Do("press upArrow", "press enter");
        Assert.True(Root("Pause").enabledInHierarchy);
        Assert.Equal(0f, Time.timeScale);
        // Takes the Quit path again and chooses Yes. Time scale must return to 1 as the title
        // loads.
        Do("press upArrow", "press enter", "press downArrow", "press enter");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Title Screen", Engine.ActiveScene);
    }

    [Fact]
    public void LevelSelectLoadsEachScene()
    {
        string[] scenes = { "Tutorial Level", "Level 1", "Level 2", "Level 3", "Level 4", "Title Screen" };
        for (int i = 0; i < scenes.Length; i++)
        {
            Restart("Level Select");
            // The Back entry ends the list, so i + 1 presses reach scenes[i]. Six presses reach
            // the Title Screen.
            Down(i + 1);
            Do("press enter");
            Assert.Equal(scenes[i], Engine.ActiveScene);
        }
    }

    [Fact]
    public void MenusWrapFocusAtBothEnds()
    {
        Open("Level Select");
        var select = Get<LevelSelect>("LevelSelect");
        // Up from the starting focus wraps to the last entry, and down from there wraps to the
        // first.
        Do("press upArrow");
        Assert.Same(select.back, Focused);
        Do("press downArrow");
        Assert.Same(select.tutorial, Focused);
        Do("press upArrow");
        Assert.Same(select.back, Focused);

        Restart("Title Screen");
        Down(4);
        Do("press enter", "press upArrow", "press upArrow");
        Assert.Same(Get<GameSettings>("Settings").back, Focused);
        Do("press downArrow");
        Assert.Same(Element("Settings", "SoundSlider"), Focused);

        Level();
        Do("press escape", "press upArrow");
        Assert.Same(Get<Pause>("Pause").quit, Focused);
        Do("press downArrow");
        Assert.Same(Get<Pause>("Pause").resume, Focused);
    }

    [Fact]
    public void CreditsScrollAfterASecondAndBackLoadsTheTitle()
    {
        Open("Credits");
        var text = Element("Credits", "TextParent");
        Frames(49);
        Assert.Equal(0f, text.transform.position.y);
        Frames(51);
        // After 49 frames the text has not moved. After 100 frames its y should be about -333.3
        // (-10000 / 30), checked with no decimals, so -333.
        Assert.Equal(-10000f / 30, text.transform.position.y, 0);
        Do("press downArrow", "press enter");
        Assert.Equal("Title Screen", Engine.ActiveScene);
    }

    [Fact]
    public void EndFadesInTurnThenMainMenuAndQuitWork()
    {
        Open("End");
        var end = Get<End>("End");
        // The text is fully shown after 51 frames while the buttons are still hidden. By 176
        // frames both buttons have faded in.
        Frames(51);
        Assert.Equal(1f, end.text.style.opacity.value);
        Assert.Equal(0f, end.mainMenu.style.opacity.value);
        Frames(125);
        Assert.Equal(1f, end.mainMenu.style.opacity.value);
        Assert.Equal(1f, end.quit.style.opacity.value);
        Do("press downArrow", "press enter");
        Assert.Equal("Title Screen", Engine.ActiveScene);
        // Reopens the screen so the second half starts with fresh focus. Up wraps to Quit.
        Open("End");
        Do("press upArrow", "press enter");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PauseStopsTimeOpensHowToPlayAndResumes()
    {
        Level();
        Do("press escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, Count("sound pause 1"));
        // Two down presses open How to Play from the pause menu. Its back button returns to Pause
        // without restoring time.
        Do("press downArrow", "press downArrow", "press enter");
        Assert.True(Root("HowToPlay").enabledInHierarchy);
        Assert.False(Root("Pause").enabledInHierarchy);
        Do("press downArrow", "press enter");
        Assert.True(Root("Pause").enabledInHierarchy);
        Assert.Equal(0f, Time.timeScale);
        // Escape resumes, plays the resume sound once and locks the cursor again.
        Do("press escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Count("sound resume 1"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void TooltipShowsOnEnterAndHidesOnExit()
    {
        Level();
        var label = (Label)Element("Tooltips", "text");
        Do("trigger enter Player HintJump");
        Frames(30);
        Assert.Equal("Press Space to jump.", label.text);
        Assert.Equal(1f, label.style.opacity.value);
        Do("trigger exit Player HintJump");
        Frames(30);
        Assert.Equal(0f, label.style.opacity.value);
        Do("trigger enter Player HintJump");
        Frames(30);
        // A newer hint entered and then left after 5 frames hides the label, even though HintJump
        // was never exited.
        Do("trigger enter Player HintDimension");
        Frames(5);
        Do("trigger exit Player HintDimension");
        Frames(60);
        Assert.Equal(0f, label.style.opacity.value);
    }

    [Fact]
    public void NewerTooltipReplacesAndAnOlderExitLeavesIt()
    {
        Level();
        var label = (Label)Element("Tooltips", "text");
        Do("trigger enter Player HintJump");
        Frames(30);
        Do("trigger enter Player HintDimension");
        Frames(60);
        Assert.Equal("Press Q to change dimension.", label.text);
        // Leaving the older HintJump zone must not hide the newer dimension hint.
        Do("trigger exit Player HintJump");
        Frames(30);
        Assert.Equal(1f, label.style.opacity.value);
    }

    [Fact]
    public void VolumesDefaultToFullAndAreKeptOnlyOnceSaved()
    {
        Settings.Init();
        Assert.Equal(1f, Settings.BgmNormVolume);
        // Only the effects volume is saved. The later music change of 10 is lost at Reset, so
        // music returns to 100 and effects read 40 / 100 = 0.4.
        Settings.SeVolume = 40;
        Settings.Save();
        Settings.BgmVolume = 10;
        Engine.Reset();
        Assert.Equal(0.4f, Settings.SeNormVolume);
        Assert.Equal(100f, Settings.BgmVolume);
    }

    [Fact]
    public void UiSoundsPlayAtTheEffectsVolume()
    {
        Open("Title Screen");
        Settings.SeVolume = 50;
        // One frame lets the 50% effects volume reach the sound controller. Each play call should
        // then log volume 0.5, in call order, as the last six output lines.
        Frames(1);
        var sounds = Get<UiSoundController>("UiSounds");
        sounds.PlayHoverSound();
        sounds.PlayAnyClickSound();
        sounds.PlayAnySelectSound();
        sounds.PlayPauseSound();
        sounds.PlayResumeSound();
        sounds.PlayExitSound();
        string[] expected = { "sound hover 0.5", "sound click 0.5", "sound select 0.5", "sound pause 0.5", "sound resume 0.5", "sound exit 0.5" };
        Assert.Equal(expected, Engine.Output.TakeLast(6));
        Assert.Equal(0.5f, Get<AudioSource>("UiSounds").volume);
    }
}
