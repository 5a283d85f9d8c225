// The host's part: the menu (scene 0) and the phone (scene 1), built in code and wired as the
// engine's editor would, with blank placeholder art and audio made in code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// The scene's assets that a command can name, such as the songs.
    /// </summary>
    public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

    public static void Register()
    {
        // The keys are the build indices that SceneManager.LoadScene takes; the host loads 0
        // first.
        SceneManager.builders[0] = BuildMenu;
        SceneManager.builders[1] = BuildPhone;
    }

    /// <summary>
    /// A null parent makes a root. Parenting comes before SetActive, so activeInHierarchy is judged
    /// with the final parent; while a scene is built, activation wakes nothing, because Engine
    /// skips it and wakes the roots once the builder returns.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Takes only component types with a public parameterless constructor, as the new() constraint
    /// demands; the component goes on a fresh object of that name.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Takes the component's object and its children out of the live list, so they get no messages
    /// and Find cannot reach them. Returning the component lets a prefab be made and assigned in
    /// one expression.
    /// </summary>
    static T Prefab<T>(T component) where T : Component
    {
        Engine.MakePrefab(component.gameObject);
        return component;
    }

    /// <summary>
    /// A sprite that carries only a name, which is what the show command prints for an Image.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name, float seconds)
    {
        // One thousand samples a second, mono, so 0.4 seconds gives 400 samples. The cast
        // truncates, and each sample is a sine of amplitude 0.3.
        float[] data = new float[(int)(seconds * 1000)];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = (float)Math.Sin(i * 0.01) * 0.3f;
        }
        AudioClip clip = AudioClip.Create(name, data.Length, 1, 1000, false);
        clip.SetData(data, 0);
        assets[name] = clip;
        return clip;
    }

    static void BuildMenu()
    {
        // The menu sets only the credits panel of its UI_Manager; the other panel fields stay
        // unset in this scene.
        Transform menu = Make("Menu", null).transform;
        UI_Manager ui = Add<UI_Manager>("UI_Manager", menu);
        ui.credit = Make("CreditsPanel", menu, false);
        ui.credit.AddComponent<Credits>();
    }

    /// <summary>
    /// i is zero-based, while the name, the ID and the end of the phone number count from one:
    /// Data(2, Medic) gives Contact 3, with ID 3 and role Medic.
    /// </summary>
    static CharacterData Data(int i, CharacterData.Relationship identity)
    {
        CharacterData data = ScriptableObject.CreateInstance<CharacterData>();
        data.name = data.characterName = "Contact " + (i + 1);
        data.role = identity.ToString();
        data.phoneNumber = "+39 333 000 00" + (i + 1);
        data.identity = identity;
        data.ID = i + 1;
        data.profilePhoto = Art(identity + " photo");
        data.profilePhotoUnknown = Art("unknown photo");
        // The list named sended holds the contact's messages, all typed Received; received holds
        // the player's replies, all typed Sended. The first message's messageTime is 5, 15 and 25
        // for the three contacts, and each voice clip is 400 samples stored in assets as voice 1
        // to voice 3.
        data.sended = new List<Message>
        {
            new Message { messageText = "Hi! Do you remember who I am? Guess!", messageTime = 5 + 10 * i, writingTime = 2, type = Message.Type.Received },
            new Message { messageText = "Look at this", messageTime = 3, writingTime = 1, type = Message.Type.Received, attachedPhoto = Art("photo " + (i + 1)) },
            new Message { messageText = "Listen", messageTime = 3, writingTime = 1, type = Message.Type.Received, attachedAudio = Clip("voice " + (i + 1), 0.4f) },
        };
        // The first reply sets no text; the replies set neither messageTime nor writingTime.
        data.received = new List<Message>
        {
            new Message { type = Message.Type.Sended },
            new Message { messageText = "Who are you?", type = Message.Type.Sended },
            new Message { messageText = "Send me something", type = Message.Type.Sended },
        };
        if (i == 0)
        {
            // The first contact has one reply more than the others.
            data.received.Add(new Message { messageText = "Mum, is that you?", type = Message.Type.Sended });
            data.sended.Add(new Message { messageText = "Of course, dear", messageTime = 3, writingTime = 1, type = Message.Type.Received });
        }
        return data;
    }

    /// <summary>
    /// Each bubble is a prefab root with no parent and always a Time text. The flags add a Text, an
    /// Image, or an AudioSource on the root together with a Spettro that reads that same source
    /// through eight bar children.
    /// </summary>
    static MessageElement Bubble(string name, bool text, bool photo, bool audio)
    {
        MessageElement bubble = Add<MessageElement>(name, null);
        bubble.time = Add<Text>("Time", bubble.transform);
        if (text)
        {
            bubble.messageContent = Add<Text>("Text", bubble.transform);
        }
        if (photo)
        {
            bubble.photoContent = Add<Image>("Photo", bubble.transform);
        }
        if (audio)
        {
            bubble.audioContent = bubble.gameObject.AddComponent<AudioSource>();
            bubble.spettro = Add<Spettro>("Spettro", bubble.transform);
            bubble.spettro.audioSource = bubble.audioContent;
            bubble.spettro.visualizer = new RectTransform[8];
            for (int i = 0; i < 8; i++)
            {
                // The cast needs Make's transform to be a RectTransform; each bar starts 4 wide
                // and 40 high.
                bubble.spettro.visualizer[i] = (RectTransform)Make("Bar" + i, bubble.spettro.transform).transform;
                bubble.spettro.visualizer[i].sizeDelta = new Vector2(4, 40);
            }
        }
        return Prefab(bubble);
    }

    static void BuildPhone()
    {
        // Every live object of this scene hangs under this root; only prefab roots are built
        // without a parent.
        Transform phone = Make("Phone", null).transform;
        Add<Camera>("Main Camera", phone);
        Timer timer = Add<Timer>("Clock", phone);
        timer.timer = timer.gameObject.AddComponent<Text>();
        GameObject home = Make("Home", phone);

        // Every panel but Home starts inactive, so UICharacterChat on the profile panel gets no
        // Awake or OnEnable until that panel is switched on.
        UI_Manager ui = Add<UI_Manager>("UI_Manager", phone);
        ui.canvasScaler = phone.gameObject.AddComponent<CanvasScaler>();
        ui.messenger = Make("Messenger", phone, false);
        ui.music = Make("MusicPanel", phone, false);
        ui.gallery = Make("GalleryPanel", phone, false);
        ui.currentChat = Make("Chat", phone, false);
        ui.notes = Make("Notes", phone, false);
        ui.credit = Make("CreditsPanel", phone, false);
        ui.profile = Make("Profile", phone, false);
        ui.profile.AddComponent<UICharacterChat>();
        ui.global = Make("Global", phone, false);
        ui.alberoGen = Make("Albero", phone, false);
        ui.addressBook = Make("AddressBookPanel", phone, false);

        // These three keep one order for the whole scene: chat row i, guess entry i and photo i of
        // Contact all take characterDatas[i].
        AddressBook book = Add<AddressBook>("AddressBook", phone);
        book.characterDatas = new List<CharacterData>
        {
            Data(0, CharacterData.Relationship.Mother),
            Data(1, CharacterData.Relationship.Colleague),
            Data(2, CharacterData.Relationship.Medic),
        };

        Gallery gallery = Add<Gallery>("Gallery", phone);
        gallery.galleryParent = Make("Thumbnails", ui.gallery.transform).transform;
        // The thumbnail prefab is a bare Image with no parent.
        gallery.photoPrefab = Prefab(Add<Image>("Thumbnail", null));

        MusicManager music = Add<MusicManager>("MusicManager", phone);
        music._audioSourceMusic = Add<AudioSource>("MusicSource", music.transform);
        music._audioSourceNotification = Add<AudioSource>("NotificationSource", music.transform);
        // Clip registers each sound in assets by name, so the call command can pass song1 or
        // song2; song1 is 30 seconds, or 30000 samples.
        music.messageRecive = Clip("message received", 0.2f);
        music.messageSent = Clip("message sent", 0.2f);
        music.musicList = new AudioClip[] { Clip("song1", 30), Clip("song2", 20) };
        music.playButton = Add<Button>("PlayButton", ui.music.transform).gameObject;

        ChatApplication app = Add<ChatApplication>("ChatApplication", phone);
        app.batteryLevel = Add<Image>("Battery", phone);
        app.unread = Make("Unread", phone, false);
        app.score_panel = Make("ScorePanel", phone, false);
        app.scores_text = Add<Text>("Score", app.score_panel.transform);
        // PopUps stays active, while the pop-up prefab is a root of its own; its baseColor is
        // plain white and its errorColor red.
        app.popUpParent = Make("PopUps", phone).transform;
        PopUp popUp = Add<PopUp>("PopUp", null);
        popUp.gameObject.AddComponent<Image>();
        popUp.sendersNameT = Add<Text>("Sender", popUp.transform);
        popUp.senderImage = Add<Image>("SenderImage", popUp.transform);
        popUp.message = Add<Text>("Message", popUp.transform);
        popUp.baseColor = new Color(1, 1, 1);
        popUp.errorColor = Color.red;
        app.popUpPrefab = Prefab(popUp);

        Transform chat = ui.currentChat.transform;
        app.singleChat = ui.currentChat;
        app.contactName = Add<Text>("ContactName", chat);
        app.chatPhoto = Add<Image>("ChatPhoto", chat);
        app.unknownContact = Art("unknown contact");
        app.lastSeenOnline = Add<Text>("LastSeen", chat);
        app.isWritingAnimation = Add<Animator>("Writing", chat);
        app.isWritingElement = app.isWritingAnimation.gameObject;
        app.historyScrollRect = Add<ScrollRect>("History", chat);
        app.chatHistoryParent = app.historyScrollRect.transform;
        app.messageField = Add<Text>("MessageField", chat);
        app.listOfSendableMsg = Make("Replies", chat);
        // Touching the message field opens the list of replies again.
        app.messageField.gameObject.AddComponent<Button>().onClick.AddListener(() => app.listOfSendableMsg.SetActive(true));
        // Five reply slots, each built inactive under Replies. Their buttons call SelectMessage,
        // which writes to ChatApplication.currentCharacter, so that must be set before a reply is
        // clicked.
        app.sendableMessages = new SendableMessage[5];
        for (int i = 0; i < 5; i++)
        {
            SendableMessage reply = Add<SendableMessage>("Reply" + (i + 1), app.listOfSendableMsg.transform, false);
            reply.content = reply.gameObject.AddComponent<Text>();
            reply.gameObject.AddComponent<Button>().onClick.AddListener(reply.SelectMessage);
            app.sendableMessages[i] = reply;
        }
        // The Send button is kept in no field and is reached only by name, as in click Send.
        Add<Button>("Send", chat).onClick.AddListener(app.OnSendButtonPressed);
        app.closeChat = Add<Button>("Close", chat);
        // Four bubble prefabs: text-only ones for sent and received messages, one photo-only and
        // one audio-only.
        app.messageSendedPrefab = Bubble("SentBubble", true, false, false);
        app.messageReceivedPrefab = Bubble("ReceivedBubble", true, false, false);
        app.photoReceivedPrefab = Bubble("PhotoBubble", false, true, false);
        app.audioReceivedPrefab = Bubble("AudioBubble", false, false, true);

        app.contactElementParent = Make("Contacts", ui.addressBook.transform).transform;
        // The contact entry prefab has a Dropdown on its root and a Number text.
        ContactElement entry = Add<ContactElement>("ContactElement", null);
        entry.dropdownMenu = entry.gameObject.AddComponent<Dropdown>();
        entry.phoneNumber = Add<Text>("Number", entry.transform);
        app.contactElementPrefab = Prefab(entry);

        Transform chatList = Make("ChatList", ui.messenger.transform).transform;
        app.characters = new List<Character>();
        // Chat rows start inactive. click Chat1 still finds one when no active object shares the
        // name, and the row's button opens that row's chat.
        for (int i = 0; i < 3; i++)
        {
            Character row = Add<Character>("Chat" + (i + 1), chatList, false);
            row.characterData = book.characterDatas[i];
            row.musicManagerREF = music;
            row.phoneNumber = Add<Text>("Number", row.transform);
            row.profilePicture = Add<Image>("Photo", row.transform);
            row.msgPreview = Add<Text>("Preview", row.transform);
            row.msgHour = Add<Text>("Hour", row.transform);
            row.haveUnread = Make("UnreadBadge", row.transform, false);
            // Listeners go only on live scene objects; a copy made from a prefab would start with
            // none, because Engine.Clone gives every event a fresh instance.
            row.gameObject.AddComponent<Button>().onClick.AddListener(row.OpenChat);
            app.characters.Add(row);
        }

        EndGame endGame = Add<EndGame>("EndGame", phone);
        endGame.choosePanel = Make("ChoosePanel", phone, false);
        endGame.panelEnd = Make("EndPanel", phone, false);
        endGame.endpoint = Add<Text>("EndPoints", endGame.panelEnd.transform);
        endGame.allContacts = new GuessChar[3];
        for (int i = 0; i < 3; i++)
        {
            // Guess i holds the contact it asks about, and a Dropdown that the select command
            // sets, as in select Guess1 2.
            GuessChar guess = Add<GuessChar>("Guess" + (i + 1), endGame.choosePanel.transform);
            guess.m_Dropdown = guess.gameObject.AddComponent<Dropdown>();
            guess.charToGuess = book.characterDatas[i];
            endGame.allContacts[i] = guess;
        }

        GGJLevelManager level = Add<GGJLevelManager>("GGJLevelManager", phone);
        level.world = Add<WorldController>("World", phone, false);
        level.world.gameObject.AddComponent<CircleCollider2D>();
        level.world.shotPoint = level.world.transform;
        // With radii of 0.1 and 0.25, a shot and an alien trigger once their centres are closer
        // than 0.35: a shot at (0,0) and an alien at (0.3,0) give 0.09 < 0.1225.
        ShotController shot = Add<ShotController>("Shot", null);
        shot.gameObject.tag = "Shot";
        shot.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        level.world.shotPrefab = Prefab(shot).gameObject;
        level.aliens = new List<AlienController>();
        for (int i = 0; i < 5; i++)
        {
            // Five alien prefabs with alienId 0 to 4. ggjLvManager points outside the prefab, so
            // Clone leaves that reference as it is and every copy shares this level manager.
            AlienController alien = Add<AlienController>("Alien" + i, null);
            alien.alienId = i;
            alien.ggjLvManager = level;
            alien.gameObject.tag = "Alien";
            alien.gameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
            alien.gameObject.AddComponent<SpriteRenderer>().sprite = Art("alien " + i);
            level.aliens.Add(Prefab(alien));
        }
        level.minX = 3;
        level.maxX = 5;
        level.minY = 2;
        level.maxY = 4;
        // The progress image starts empty, so show prints it as [no sprite, fill 0].
        level.CGGJ = Add<Image>("CGGJ", phone);
        level.CGGJ.fillAmount = 0;
        // Home is the only object listed in toDisable.
        level.toDisable = new GameObject[] { home };
        level.gameOverPanel = Make("GameOver", phone, false);
        // scores is not allocated here, so it must already be an array of at least four elements.
        for (int i = 0; i < 4; i++)
        {
            level.scores[i] = Add<Text>("Score" + i, level.gameOverPanel.transform);
        }

        Contact contact = Add<Contact>("Contact", phone);
        contact.gameObject.AddComponent<Image>();
        // ConvertAll keeps the contacts' order, so photo i belongs to characterDatas[i].
        contact.contactPhotos = book.characterDatas.ConvertAll(d => d.profilePhoto);
        Add<ResolutionController>("ResolutionController", phone).background = (RectTransform)Make("Background", phone).transform;
        SizeFitter layout = Add<SizeFitter>("Layout", phone);
        layout.widthFit = SizeFitter.FittingMode.BigChildren;
        layout.heighFit = SizeFitter.FittingMode.SumOfChildren;
        // One Bubble child holding a 60 by 20 text; the fitter's item prefab is 100 by 30.
        SizeFitter bubble = Add<SizeFitter>("Bubble", layout.transform);
        ((RectTransform)Make("BubbleText", bubble.transform).transform).sizeDelta = new Vector2(60, 20);
        layout.newChildren = Make("Item", null);
        ((RectTransform)layout.newChildren.transform).sizeDelta = new Vector2(100, 30);
        // newChildren is a GameObject, not a component, so it goes to Engine.MakePrefab directly
        // instead of through Prefab.
        Engine.MakePrefab(layout.newChildren);
    }
}
