/*
 * Sends command strings such as call, click, select, key, mouse and wait to Program.Execute, then
 * checks scene objects found by name, their components and the captured console text. The
 * constructor gives each test a fresh temporary data folder, redirects Console into a
 * StringWriter, clears the static popup state and calls Program.Start. Dispose restores the
 * console and deletes the folder. The engine's object list, the popup counters and Console.Out are
 * static and shared, which is why the assembly attribute turns off parallel tests. Wait times are
 * seconds, and each test's timings chain on from NewGame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, through the scenes that the example builds and its commands, then
/// the rules that the jobs rest on.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Debug.Log in these stubs writes to Console, so everything logged lands here for tests such
    /// as Credits and the role-error test to search.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// The process's own writer, put back in Dispose so output after the test does not go into this
    /// test's buffer.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public JobTests()
    {
        // A new folder per test keeps the history files saved by one test out of the next, and it
        // is set before Program.Start runs.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(output);
        // Each test is a fresh launch: no popup is open or waiting from the one before.
        PopUp.waiting = 0;
        PopUp.popUps.Clear();
        Program.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // Recursive, so any save files written during the test go with the folder.
        Directory.Delete(Application.persistentDataPath, true);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Commands run in the given order, and the tests rely on each wait having passed
            // before the next click or call.
            Program.Execute(command);
        }
    }

    static GameObject Find(string name) => Program.Find(name);

    static T Get<T>(string name) => Find(name).GetComponent<T>();

    static string TextOf(string name) => Get<Text>(name).text;

    /// <summary>
    /// Uses activeInHierarchy, so an object whose own flag is on but whose parent is hidden counts
    /// as not shown, and any one active object with that name is enough.
    /// </summary>
    static bool Shown(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);

    /// <summary>
    /// Direct children only, in sibling order, so Last() is the entry most recently appended to a
    /// list such as History.
    /// </summary>
    static IEnumerable<GameObject> Children(string name)
    {
        Transform parent = Find(name).transform;
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject);
    }

    /// <summary>
    /// Menu, new game, messenger open: the first contact's message comes 7 s later.
    /// </summary>
    static void NewGame() => Run("call UI_Manager RestoreGame false", "call UI_Manager OpenGame", "wait 3.2", "call UI_Manager OpenCloseMessenger");

    /// <summary>
    /// 7.1 s lets the first message arrive. After Send, the writing indicator starts about 3 s
    /// later and the reply about 1 s after that, as Reply checks, so 4.1 s ends with the answer in
    /// the chat.
    /// </summary>
    static void Answer(int reply) => Run("wait 7.1", "click Chat1", "click Reply" + reply, "click Send", "wait 4.1");

    /// <summary>
    /// Three calls are sent, and the secret-level tests expect the level to be running after them.
    /// </summary>
    static void StartSecretLevel() => Run("call GGJLevelManager StartSecretLevel", "call GGJLevelManager StartSecretLevel", "call GGJLevelManager StartSecretLevel");

    [Fact]
    public void MessagesArrive()
    {
        NewGame();
        Run("wait 7.1");
        Character chat = Get<Character>("Chat1");
        Assert.True(chat.gameObject.activeSelf);
        // The chat that has just received a message sits at sibling index 0.
        Assert.Equal(0, chat.transform.GetSiblingIndex());
        Assert.Equal("+39 333 000 001", chat.phoneNumber.text);
        Assert.Equal("unknown photo", chat.profilePicture.sprite.name);
        Assert.Equal("Hi! Do you remember who I am?...", chat.msgPreview.text);
        // The hour is whatever Timer.time shows at arrival, so the test reads it rather than a
        // fixed clock.
        Assert.Equal(Timer.time, chat.msgHour.text);
        Assert.True(chat.haveUnread.activeSelf && Shown("Unread"));
        Assert.Equal("+39 333 000 001", PopUp.popUps.Last().sendersNameT.text);
        Image battery = Get<Image>("Battery");
        Assert.True(battery.fillAmount < 1);
        // The battery has drained below full and its colour is the red-to-green blend at that
        // fill; for example, half fill gives (0.5, 0.5, 0, 1).
        Assert.Equal(Color.Lerp(Color.red, Color.green, battery.fillAmount), battery.color);
        Assert.True(MusicManager.instance._audioSourceNotification.isPlaying);
        Assert.Equal("Online", TextOf("LastSeen"));
        Assert.Equal(chat, Get<ContactElement>("Contact of Mother").character);
        Assert.False(Get<Character>("Chat2").gameObject.activeSelf);
        // After fifty more seconds the header has switched from Online to a last-seen time, and
        // every popup has closed and been destroyed.
        Run("wait 50");
        Assert.Matches(@"^Ultimo accesso alle \d\d:\d\d$", TextOf("LastSeen"));
        Assert.DoesNotContain(Engine.Objects, g => g.name == "PopUp(Clone)");
    }

    [Fact]
    public void OpenAndCloseChat()
    {
        NewGame();
        // 17.1 s covers both contacts: the first message at 7 s, the second at 15 s plus 2 s of
        // writing.
        Run("wait 17.1", "click Chat1", "click Close", "click Chat2");
        Assert.Equal("+39 333 000 002", TextOf("ContactName"));
        Assert.Equal(2, Children("History").Count());
        // Of the two history entries only one is active for Chat2, and closing the chat hides that
        // one too.
        Assert.Single(Children("History"), g => g.activeSelf);
        Assert.Equal(new[] { "Who are you?", "Send me something" }, Children("Replies").Where(g => g.activeSelf).Select(g => g.GetComponent<Text>().text));
        Run("click Close");
        Assert.DoesNotContain(Children("History"), g => g.activeSelf);
    }

    [Fact]
    public void Reply()
    {
        NewGame();
        Run("wait 7.1", "click Chat1", "click Reply1");
        Assert.Equal("Who are you?", TextOf("MessageField"));
        // Choosing a reply fills the message field and hides the reply list.
        Assert.False(Find("Replies").activeSelf);
        Run("click Send");
        MessageElement sent = Children("History").Last().GetComponent<MessageElement>();
        Assert.Equal("SentBubble(Clone)", sent.name);
        Assert.Equal(Timer.time, sent.time.text);
        // A reply that has been sent is not offered again.
        Assert.False(Find("Reply1").activeSelf);
        Run("wait 3.1");
        // 3.1 s after sending, the writing indicator runs at speed 1, and the reply lands one
        // second later.
        Assert.Equal(1, Get<Animator>("Writing").GetFloat("Speed"));
        Run("wait 1");
        Assert.Equal("Look at this", Children("History").Last().GetComponent<MessageElement>().messageContent.text);
        Assert.Equal("Look at this", PopUp.popUps.Last().message.text);
    }

    [Fact]
    public void NameAContact()
    {
        NewGame();
        Run("wait 7.1", "select \"Contact of Mother\" 1");
        Character chat = Get<Character>("Chat1");
        Assert.Equal(CharacterData.Relationship.Mother, chat.assigned);
        Assert.Equal("Mother", chat.phoneNumber.text);
        Assert.Equal("Mother photo", chat.profilePicture.sprite.name);
        // Relationship 0 undoes the naming, so the chat header goes back to the phone number.
        Run("click Chat1", "call ChatApplication SetRelationship 0");
        Assert.Equal(CharacterData.Relationship.Unknown, chat.assigned);
        Assert.Equal("+39 333 000 001", TextOf("ContactName"));
    }

    [Fact]
    public void RoleOutsideTheAddressBookLogsAnErrorAndFallsBackToTheFirstEntry()
    {
        NewGame();
        Run("wait 7.1", "click Chat1", "call ChatApplication SetRelationship 2");
        Assert.Equal(CharacterData.Relationship.Father, Get<Character>("Chat1").assigned);
        Assert.Contains("Error: Personaggio non trovato", output.ToString());
        Assert.Equal("Mother", TextOf("ContactName"));
    }

    [Fact]
    public void Score()
    {
        NewGame();
        // With the mother's chat named correctly, CalcScores shows the panel with a score of 1.
        Run("wait 7.1", "select \"Contact of Mother\" 1", "call ChatApplication CalcScores");
        Assert.True(Shown("ScorePanel"));
        Assert.Equal("1", TextOf("Score"));
    }

    [Fact]
    public void SaveAndRestore()
    {
        NewGame();
        Answer(1);
        Run("select \"Contact of Mother\" 1", "key S");
        // Hours are read before the restart so that the restored history can be compared with them
        // entry by entry.
        List<string> hours = Get<Character>("Chat1").chatHistory.Select(m => m.hour).ToList();
        Assert.Equal(3, Directory.GetFiles(Application.persistentDataPath, "history_*.fun").Length);
        // Back to the menu, then the same opening as NewGame but restoring the save.
        Run("call UI_Manager StartAgain", "call UI_Manager RestoreGame true", "call UI_Manager OpenGame", "wait 3.2", "call UI_Manager OpenCloseMessenger");
        Character chat = Get<Character>("Chat1");
        Assert.Equal(hours, chat.chatHistory.Select(m => m.hour));
        Assert.Equal(CharacterData.Relationship.Mother, chat.assigned);
        Assert.Equal("Mother", chat.phoneNumber.text);
        Assert.True(chat.haveUnread.activeSelf);
        Assert.Equal(0, chat.transform.GetSiblingIndex());
        Assert.Contains("1 not initialized 33.3", output.ToString());
        // Saved 11.3 s into the level: the second contact's message (15 s, then 2 s of writing) is 5.7 s away.
        Run("wait 5.3");
        // 5.3 s is short of the 5.7 s still to go, so Chat2 is hidden; 0.5 s more passes it.
        Assert.False(Get<Character>("Chat2").gameObject.activeSelf);
        Run("wait 0.5");
        Assert.True(Get<Character>("Chat2").gameObject.activeSelf);
    }

    [Fact]
    public void Gallery()
    {
        NewGame();
        Answer(1);
        // Answer 1 brings a photo, which also appears as the only gallery thumbnail.
        Assert.Equal("photo 1", Get<MessageElement>("PhotoBubble(Clone)").photoContent.sprite.name);
        Assert.Equal("photo 1", Children("Thumbnails").Single().GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void VoiceMessage()
    {
        NewGame();
        Answer(2);
        MessageElement bubble = Get<MessageElement>("AudioBubble(Clone)");
        // Bars of 40 scaled by five times the sample under them, sin(0.5 i) * 0.3, within 0.025 and 1.
        Assert.Equal(new[] { 1f, 28.77f, 40f }, bubble.spettro.visualizer.Take(3).Select(bar => (float)Math.Round(bar.sizeDelta.y, 2)));
        Run("call \"AudioBubble(Clone)\" PlayPause");
        // PlayPause toggles: the first call plays and the second pauses.
        Assert.True(bubble.audioContent.isPlaying);
        Run("call \"AudioBubble(Clone)\" PlayPause");
        Assert.False(bubble.audioContent.isPlaying);
    }

    [Fact]
    public void MusicPlayer()
    {
        NewGame();
        AudioSource music = MusicManager.instance._audioSourceMusic;
        Run("call MusicManager PlaySong song2");
        Assert.True(music.isPlaying && music.clip.name == "song2");
        // Shuffle hides the play button, which is switched back on by hand to see whether the next
        // song hides it again.
        Run("call MusicManager StartShuffle");
        Assert.False(Find("PlayButton").activeSelf);
        Find("PlayButton").SetActive(true);
        // The wait is exactly one clip length, written with an invariant decimal point so the
        // command reads the same under any locale.
        Run("wait " + music.clip.length.ToString(CultureInfo.InvariantCulture));
        Assert.False(Find("PlayButton").activeSelf);
        // After StopSong and 31 s, no music plays and the play button is back.
        Run("call MusicManager StopSong", "wait 31");
        Assert.False(music.isPlaying);
        Assert.True(Find("PlayButton").activeSelf);
    }

    [Fact]
    public void PhoneApps()
    {
        // At 3.1 s the menu still shows, and by 3.3 s the phone has replaced it, which is why
        // NewGame waits 3.2 s.
        Run("call UI_Manager RestoreGame false", "call UI_Manager OpenGame", "wait 3.1");
        Assert.True(Shown("Menu"));
        Run("wait 0.2");
        Assert.True(Shown("Phone") && !Shown("Menu"));
        Run("call UI_Manager OpenCloseMessenger", "call UI_Manager OpenCloseGallery", "call UI_Manager OpenCloseAddressBook");
        Assert.True(Shown("Messenger") && Shown("GalleryPanel") && Shown("AddressBookPanel"));
        // OpenHomePage closes every app and the open chat, and the message bubble is hidden with
        // them.
        Run("wait 7.1", "click Chat1", "call UI_Manager OpenHomePage");
        Assert.False(Shown("Messenger") || Shown("GalleryPanel") || Shown("AddressBookPanel") || Shown("Chat"));
        Assert.False(Find("ReceivedBubble(Clone)").activeSelf);
        Run("call UI_Manager StartAgain");
        Assert.True(Shown("Menu"));
    }

    [Fact]
    public void Credits()
    {
        Run("call CreditsPanel OnButtonCreditClick https://example.org/credits");
        Assert.Contains("OpenURL https://example.org/credits", output.ToString());
    }

    [Fact]
    public void FinalGuess()
    {
        NewGame();
        Run("call EndGame EndGamePanel");
        Assert.True(Shown("ChoosePanel"));
        // Guesses 1, 1 and 3 score 2, and after Retry, ending again keeps the same guesses and the
        // same 2 points.
        Run("select Guess1 1", "select Guess2 1", "select Guess3 3", "call EndGame End");
        Assert.True(Shown("EndPanel"));
        Assert.Equal("2", TextOf("EndPoints"));
        Run("call EndGame Retry");
        Assert.False(Shown("EndPanel"));
        Run("call EndGame End");
        Assert.Equal("2", TextOf("EndPoints"));
    }

    [Fact]
    public void SecretAlienGame()
    {
        NewGame();
        // The pointer is set straight above the centre before the level starts, and the world's up
        // is checked later at y 1.
        Run("mouse 0 5");
        StartSecretLevel();
        Assert.Equal("Livello segreto sbloccato!", PopUp.popUps.Last().message.text);
        Assert.True(Shown("World") && !Shown("Home"));
        // At least one spawned alien starts at least 3 units out in x and 2 in y.
        Assert.Contains(GameObject.FindGameObjectsWithTag("Alien"), a => Math.Abs(a.transform.position.x) >= 3 && Math.Abs(a.transform.position.y) >= 2);
        GGJLevelManager level = GGJLevelManager.instance;
        // Alien type 2, placed 1.5 above the world's centre, is gone within a second and then
        // equals null through the stub's destroyed check, and the bar reads 0.01.
        AlienController alien = Object.Instantiate(level.aliens[2], new Vector3(0, 1.5f, 1), Quaternion.identity);
        alien.center = level.world.transform;
        Run("wait 1");
        Assert.True(alien == null);
        Assert.Equal(0.01f, level.CGGJ.fillAmount, 3);
        Assert.Equal(1, level.world.transform.up.y, 3);
        Run("call World Fire");
        Assert.All(GameObject.FindGameObjectsWithTag("Shot"), shot => Assert.Equal(1, shot.transform.position.z));
    }

    [Fact]
    public void AlienReachingTheWorldEndsTheLastLife()
    {
        NewGame();
        StartSecretLevel();
        WorldController world = GGJLevelManager.instance.world;
        // One life left and the pointer aimed down, so an alien reaches the world within 8 s.
        world.life = 1;
        Run("mouse 0 -5", "wait 8");
        Assert.True(Shown("GameOver") && Shown("Home") && !Shown("World"));
        Assert.StartsWith("x", TextOf("Score0"));
        // Game over resets the lives to 5 and clears every alien.
        Assert.Equal(5, world.life);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Alien"));
    }

    [Fact]
    public void PointsStepTheBarAndTheFireRate()
    {
        NewGame();
        // Three points of type 4 and one of type 5 fill the bar to 0.03 and set the fire rate to
        // 0.8.
        Run("call GGJLevelManager ResetGameStats", "call GGJLevelManager AddPoint 4", "call GGJLevelManager AddPoint 4", "call GGJLevelManager AddPoint 4", "call GGJLevelManager AddPoint 5");
        Assert.Equal(0.03f, GGJLevelManager.instance.CGGJ.fillAmount, 3);
        Assert.Equal(0.8f, GGJLevelManager.instance.world.fireRate, 3);
        // Seven steps of type 0 would take the spawn interval from 3 s below zero; it stops at 0.5 s.
        for (int i = 0; i < 35; i++)
        {
            GGJLevelManager.instance.AddPoint(0);
        }
        StartSecretLevel();
        Run("wait 1");
        // With 0.5 s between spawns, one second leaves at most three aliens.
        Assert.True(GameObject.FindGameObjectsWithTag("Alien").Length <= 3);
    }

    [Fact]
    public void InstantCloseOfAPopUpResetsTheRoundAndOpensTheMessenger()
    {
        NewGame();
        Run("call UI_Manager OpenCloseMessenger");
        StartSecretLevel();
        // Closing the popup at once stops the round and returns to the messenger on the home
        // screen, with 2 still counted as waiting.
        Run("call \"PopUp(Clone)\" InstantClose");
        Assert.True(Shown("Messenger") && Shown("Home") && !Shown("World"));
        Assert.False(GGJLevelManager.instance.running);
        Assert.Equal(2, PopUp.waiting);
    }

    [Fact]
    public void AtMostFivePopUpsAtOnce()
    {
        NewGame();
        for (int i = 0; i < 6; i++)
        {
            // Six popups are requested at once, but after a frame only five exist and five are
            // counted as waiting.
            ChatApplication.instance.SendPopUp("hi", null, "sender");
        }
        Run("wait 0.02");
        Assert.Equal(5, Engine.Objects.Count(g => g.name == "PopUp(Clone)"));
        Assert.Equal(5, PopUp.waiting);
    }

    [Fact]
    public void Clock()
    {
        NewGame();
        // The minute may turn during the wait, so either reading is accepted.
        string before = DateTime.Now.ToString("HH:mm");
        Run("wait 0.02");
        Assert.Contains(TextOf("Clock"), new[] { before, DateTime.Now.ToString("HH:mm") });
    }

    [Fact]
    public void LayoutHelpers()
    {
        NewGame();
        RectTransform layout = (RectTransform)Find("Layout").transform;
        // The layout is 60 × 20 at start and 100 × 50 once AddAChild has added a child.
        Assert.Equal(new Vector2(60, 20), layout.sizeDelta);
        Run("call Layout AddAChild");
        Assert.Equal(new Vector2(100, 50), layout.sizeDelta);
        // With auto validation off, the bubble text grown to 70 high still resizes the layout to
        // 100 × 70 after one frame.
        Get<SizeFitter>("Layout").autoValidate = false;
        ((RectTransform)Find("BubbleText").transform).sizeDelta = new Vector2(70, 40);
        Run("wait 0.02");
        Assert.Equal(new Vector2(100, 70), layout.sizeDelta);
        // Two SizeFitters are found in the layout and its descendants.
        Assert.Equal(2, Find("Layout").GetComponentsRecursive<SizeFitter>().Count);
        // Resolution 800 × 600 sets the background's width to 800, and choosing person 1 shows the
        // colleague photo.
        Run("call ResolutionController SetResolution 800 600", "call Contact OnPersonChange 1");
        Assert.Equal(800, ((RectTransform)Find("Background").transform).sizeDelta.x);
        Assert.Equal("Colleague photo", Get<Image>("Contact").sprite.name);
    }
}
