/*
 * Central controller for the chat phone. Awake fills the static UI references every Character
 * shares, then either restores saved chats or starts each character's opening message. It hosts
 * the message coroutines, raises pop-ups while draining the battery bar, routes the send button to
 * the current character and scores guesses. Saves are written and read by index in the characters
 * list, so that order must stay the same between save and load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatApplication : MonoBehaviour
{
    public int scores;
    public Text scores_text;
    public GameObject score_panel;
    #region Telefono
    public float nextMessage = 10;
    public float[] delayList = new float[] { 10, 20, 30, 40 };
    public Image batteryLevel;
    /// <summary>
    /// Counts pop-ups; SendPopUp turns this count into the battery level.
    /// </summary>
    public int messageSended;

    public ContactElement contactElementPrefab;
    public Transform contactElementParent;
    #endregion
    #region Chat singola
    /// <summary>
    /// The character the shared panel shows and the send button targets. OpenChat and
    /// CompileQuestions set it.
    /// </summary>
    public static Character currentCharacter;
    public GameObject singleChat;
    [Header("Contact UI Elements")]
    public Text contactName;
    public Image chatPhoto;
    public Sprite unknownContact;
    public Button closeChat;
    public GameObject isWritingElement;
    public PopUp popUpPrefab;
    public Transform popUpParent;

    [Header("Chat history element")]
    public Animator isWritingAnimation;
    public Transform chatHistoryParent;
    public MessageElement messageSendedPrefab;
    public MessageElement messageReceivedPrefab;
    public MessageElement photoReceivedPrefab;
    public MessageElement audioReceivedPrefab;
    public Text messageField;
    public Text lastSeenOnline;
    public GameObject listOfSendableMsg;
    public SendableMessage[] sendableMessages;
    public ScrollRect historyScrollRect;

    #endregion
    #region Personaggi
    public int delayIndex = 0;
    #endregion

    #region UI ELEMENTS
    public List<Character> characters;
    public GameObject unread;
    #endregion

    #region Start & Create Single Chat
    public static ChatApplication instance;
    /// <summary>
    /// Read once in Awake: true loads saved chats, false starts fresh.
    /// </summary>
    public static bool restoreGame;
    void Awake()
    {
        // instance and the Character statics must be set before LoadGame or SendingFirstMessages,
        // because both reach Character code that uses them.
        instance = this;

        Gallery.instance = FindObjectOfType<Gallery>();
        Character.lastSeenOnline = lastSeenOnline;
        Character.historyScrollRect = historyScrollRect;
        Character.listOfSendableMsg = listOfSendableMsg;
        Character.messageField = messageField;
        Character.sendableMessages = sendableMessages;
        Character.unknownContact = unknownContact;
        Character.closeChat = closeChat;

        Character.contactPhoto = chatPhoto;

        Character.isWriting = isWritingElement;
        Character.isWritingAnimation = isWritingAnimation;
        Character.messageSendedPrefab = messageSendedPrefab;
        Character.messageReceivedPrefab = messageReceivedPrefab;
        Character.photoReceivedPrefab = photoReceivedPrefab;
        Character.audioReceivedPrefab = audioReceivedPrefab;
        Character.singleChat = singleChat;
        Character.contactName = contactName;
        Character.chatHistoryParent = chatHistoryParent;
        Character.contactElementParent = contactElementParent;
        Character.contactElementPrefab = contactElementPrefab;

        if (ChatApplication.restoreGame)
        {
            LoadGame();
        }
        else
        {
            SendingFirstMessages();
        }
    }
    /// <summary>
    /// S saves and L loads on key release.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            SaveGame();
        }
        if (Input.GetKeyUp(KeyCode.L))
        {
            LoadGame();
        }
    }
    /// <summary>
    /// Shows the global unread marker while any contact's unread flag is on, stopping at the first
    /// one found.
    /// </summary>
    private void LateUpdate()
    {
        foreach (var item in characters)
        {
            if (item.haveUnread.activeSelf)
            {
                unread.SetActive(true);
                return;
            }
        }
        unread.SetActive(false);
    }
    /// <summary>
    /// Starts every character's opening message sended[0]. Posting it runs Initialize and adds the
    /// contact.
    /// </summary>
    public void SendingFirstMessages()
    {
        foreach (var item in characters)
        {
            StartCoroutine(item.SendMessage(0));
        }
    }
    #endregion

    /// <summary>
    /// Each pop-up drains 1/154 of the battery. After 77 pop-ups the fill is 1 - 77/154 = 0.5, and
    /// the colour is halfway between red and green.
    /// </summary>
    public void SendPopUp(string message, Sprite sprite, string senderName)
    {
        messageSended++;
        float knowledge = messageSended/154f;
        float level = 1 - knowledge;
        batteryLevel.fillAmount = level;
        batteryLevel.color = Color.Lerp(Color.red, Color.green, batteryLevel.fillAmount);
        PopUp obj = Instantiate(popUpPrefab, popUpParent);
        obj.Pop(message, sprite, senderName, "base");
    }

    /// <summary>
    /// Sets the current contact's dropdown. If the value changes, the dropdown's listener updates
    /// the relationship.
    /// </summary>
    public void SetRelationship(int relationship)
    {
        currentCharacter.contactElement.dropdownMenu.value = relationship;
    }

    /// <summary>
    /// Scores one point for each character whose guessed relationship equals its identity.
    /// </summary>
    public void CalcScores()
    {
        int _scores = 0;
        foreach (var item in characters)
        {
            if (item.assigned.Equals(item.characterData.identity))
            {
                _scores++;
            }
        }
        scores = _scores;
        scores_text.text = scores + "";
        score_panel.SetActive(true);

    }

    /// <summary>
    /// A negative id means no reply has been picked.
    /// </summary>
    public void OnSendButtonPressed()
    {
        if (currentCharacter.selectedMsgId >= 0)
        {
            currentCharacter.OnMessageReceived(currentCharacter.selectedMsgId);
        }
    }

    #region SaveData

    /// <summary>
    /// Saves whenever the application loses focus.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {
            Debug.Log("Focus lost");
            SaveGame();
        }
    }
    private void OnApplicationQuit()
    {
        SaveGame();
    }
    /// <summary>
    /// Each character's history is saved under its index in characters.
    /// </summary>
    public void SaveGame()
    {
        Debug.Log("Saving game");

        for (int i = 0; i < characters.Count; i++)
        {
            SaveSystem.SaveHistory(characters[i], i);
        }
    }
    /// <summary>
    /// Reads each character's save by the same index used in SaveGame.
    /// </summary>
    public void LoadGame()
    {
        Debug.Log("Loading data");
        for (int i = 0; i < characters.Count; i++)
        {
            // Progress in percent, used only in the log.
            float progressive = (float)i / characters.Count * 100;
            HistoryData chat = SaveSystem.LoadHistory(i);

            // Not initialized means the opening message had not arrived at save time. The saved
            // timeSinceStartup is passed so SendMessage waits only for the remainder.
            if (chat.isInitialized)
            {
                //carica il character come già inizializzato
                characters[i].UploadData(chat);
                Debug.Log(i + " loaded " + progressive + " %");
            }
            else
            {
                //Tenta di inviare un messaggio
                StartCoroutine(characters[i].SendMessage(0, chat.timeSinceStartup));
                Debug.Log(i + " not initialized " + progressive +" %");
            }
        }
    }
    #endregion
}
