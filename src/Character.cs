/*
 * Runs one contact's chat. The player's replies come from characterData.received and the contact's
 * messages from characterData.sended, and the two lists are paired by index. Choosing reply i
 * records i in sendedMessage and posts the reply. It then starts SendMessage on ChatApplication's
 * instance, which waits, plays the writing animation and posts sended[i] through OnMessageSended.
 * Every posted message goes through InstantiateMsg, which stores it in chatHistory and builds its
 * UI elements, shown only while this is ChatApplication.currentCharacter. The static UI fields are
 * shared by all characters and are assigned in ChatApplication.Awake, which must run before any of
 * this code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Messages in the order they were posted, each stamped with its hour.
    /// </summary>
    public List<Message> chatHistory = new List<Message>();
    /// <summary>
    /// UI elements for chatHistory, up to three per message (audio, photo, text), shown and hidden
    /// together when the chat opens and closes.
    /// </summary>
    public List<MessageElement> chatHistoryInstance = new List<MessageElement>();
    /// <summary>
    /// Indices into characterData.received of replies already chosen. CompileQuestions hides these,
    /// and saving and loading replays them in this order.
    /// </summary>
    public List<int> sendedMessage = new List<int>();
    /// <summary>
    /// The player's guessed relationship. While it is Unknown, the contact shows its phone number
    /// and the unknown photo.
    /// </summary>
    public CharacterData.Relationship assigned = CharacterData.Relationship.Unknown;
    /// <summary>
    /// Reply slots shared by all characters. ChatApplication.Awake replaces this array with its
    /// own, and the entries of the initial array of 10 are null.
    /// </summary>
    public static SendableMessage[] sendableMessages = new SendableMessage[10];

    public bool isInitialized = false;
    public ContactElement contactElement;
    public CharacterData characterData;
    public MusicManager musicManagerREF;

    public Text phoneNumber;
    public Text msgPreview;
    public Text msgHour;
    public GameObject haveUnread;
    public Image profilePicture;
    public static Text lastSeenOnline;
    public static GameObject isWriting;
    public static Animator isWritingAnimation;

    public static MessageElement messageSendedPrefab;
    public static MessageElement messageReceivedPrefab;
    public static MessageElement photoReceivedPrefab;
    public static MessageElement audioReceivedPrefab;

    public static GameObject singleChat;
    public static Text contactName;
    public static Text profileName;
    public static Image contactPhoto;
    public static Image profilePhoto;
    public static Transform chatHistoryParent;
    public static Button closeChat;
    public static Sprite unknownContact;

    public static Text messageField;
    public static GameObject listOfSendableMsg;
    public static ScrollRect historyScrollRect;
    public static ContactElement contactElementPrefab;
    public static Transform contactElementParent;

    private AddressBook addressBook;

    /// <summary>
    /// Index into characterData.received of the picked reply. CompileQuestions sets it to -1, and
    /// OnSendButtonPressed ignores negative values.
    /// </summary>
    public int selectedMsgId = 0;

    private void Awake()
    {
        addressBook = FindObjectOfType<AddressBook>();
    }

    /// <summary>
    /// Shows the guessed role and photo once a relationship is assigned, otherwise the raw phone
    /// number and the unknown-contact photo.
    /// </summary>
    public void OnEnable()
    {
        if (assigned.Equals(CharacterData.Relationship.Unknown))
        {
            phoneNumber.text = characterData.phoneNumber;
            profilePicture.sprite = characterData.profilePhotoUnknown;
        }
        else
        {
            phoneNumber.text = addressBook.FindInformation(assigned).role;
            profilePicture.sprite = addressBook.FindInformation(assigned).profilePhoto;
        }
    }

    #region SendMessage
    /// <summary>
    /// Copies the picked reply into the input field. selectedMsgId must already point at a valid
    /// entry, because at -1 the list indexer throws.
    /// </summary>
    public void FillMessageField()
    {
        messageField.text = characterData.received[selectedMsgId].messageText;
        listOfSendableMsg.SetActive(false);
    }
    /// <summary>
    /// Posts the player's reply i and queues the contact's answer sended[i]. CompileQuestions runs
    /// after i is recorded, so the chosen reply drops out of the slots.
    /// </summary>
    public void OnMessageReceived(int i)
    {
        Debug.Log("Message id " + i);
        sendedMessage.Add(i);
        CompileQuestions();

        Message m = characterData.received[i];
        m.hour = Timer.time;

        AddOnHistory(m);

        // The coroutine runs on ChatApplication's instance rather than on this object, so it does
        // not depend on this character's GameObject being active.
        ChatApplication.instance.StartCoroutine(SendMessage(i));
    }
    /// <summary>
    /// Waits for the messageTime of sended[i]. If wait is given, it waits messageTime minus wait,
    /// where wait is time already played before a save: messageTime 30 and wait 12 gives 18
    /// seconds. The default -1 means no offset. Writing speed is then raised for writingTime before
    /// the message is posted.
    /// </summary>
    public IEnumerator SendMessage(int i, float wait = -1)
    {
        if (wait == -1)
        {
            yield return new WaitForSeconds(characterData.sended[i].messageTime);
        }
        else
        {
            float waitTime = characterData.sended[i].messageTime - wait;
            Debug.Log("Waiting" + waitTime + "seconds instead of " + characterData.sended[i].messageTime + " for message " + i + " of " + this.name);
            yield return new WaitForSeconds(waitTime);
        }


        //Il personaggio sta scrivendo, imposta l'animazione
        isWritingAnimation.SetFloat("Speed", 1);
        yield return new WaitForSeconds(characterData.sended[i].writingTime);

        OnMessageSended(i);
    }
    /// <summary>
    /// Posts the contact's message i. Sibling index 0 moves this contact to the top of the list,
    /// and the contact is marked unread and Online.
    /// </summary>
    public void OnMessageSended(int i)
    {
        isWritingAnimation.SetFloat("Speed", 0.1f);
        MusicManager.instance.ReciveMessageAudio();
        
        Message m = characterData.sended[i];       

        transform.SetSiblingIndex(0);

        // Message 0 is the contact's opening message, so this is where the object is activated and
        // its contact row is created.
        if (i == 0)
        {
            Initialize();
        }

        haveUnread.SetActive(true);
        lastSeenOnline.text = "Online";

        // After a random 5 to 30 seconds, the shared status label switches from Online to a
        // last-seen time.
        Invoke("SetAccessStatus",Random.Range(5f,30f));
        AddOnHistory(m);
    }
    /// <summary>
    /// Activates this object and creates its contact row. Each call adds another ContactElement, so
    /// it runs once per contact, on the first message or on load.
    /// </summary>
    public void Initialize()
    {
        this.gameObject.SetActive(true);
        contactElement = Instantiate(contactElementPrefab, contactElementParent);
        contactElement.Initialize(this);
        isInitialized = true;
    }
    public void SetAccessStatus()
    {
        lastSeenOnline.text = "Ultimo accesso alle " + Timer.time;
    }
    /// <summary>
    /// The hour "default" means stamp the message with Timer.time now; any other value is a saved
    /// hour and is reused. A message yields audio, photo and text elements in that order, each
    /// visible only when this chat is open. A photo is also added to the gallery.
    /// </summary>
    public void InstantiateMsg(Message m, string hour = "default")
    {
        if (hour.Equals("default"))
        {
            m.hour = Timer.time;
            msgHour.text = Timer.time;
        }
        else
        {
            m.hour = hour;
            msgHour.text = hour;
        }

        chatHistory.Add(m);

        if (m.attachedAudio != null)
        {
            MessageElement go = Instantiate(Character.audioReceivedPrefab, Character.chatHistoryParent);
            go.CompileMessage(m);
            chatHistoryInstance.Add(go);
            go.gameObject.SetActive(this.Equals(ChatApplication.currentCharacter));
        }
        if (m.attachedPhoto != null)
        {
            MessageElement go = Instantiate(Character.photoReceivedPrefab, Character.chatHistoryParent);
            go.CompileMessage(m);
            chatHistoryInstance.Add(go);
            go.gameObject.SetActive(this.Equals(ChatApplication.currentCharacter));
            Gallery.instance.AddInGallery(m.attachedPhoto);
        }
        // An empty text adds no bubble, but the preview is still set from it.
        if (m.messageText != "")
        {
            // The bubble prefab is chosen by the message's type.
            MessageElement go = Instantiate(m.type.Equals(Message.Type.Received) ? Character.messageReceivedPrefab : Character.messageSendedPrefab, Character.chatHistoryParent);
            go.CompileMessage(m);
            chatHistoryInstance.Add(go);

            go.gameObject.SetActive(this.Equals(ChatApplication.currentCharacter));
        }
        // Scrolling happens only when this chat is the one open.
        if (this.Equals(ChatApplication.currentCharacter))
        {
            ChatApplication.instance.StartCoroutine(ScrollHistoryDown());
        }

        SetPreview(m);
    }
    /// <summary>
    /// Replays a save: sended[0] first if initialized, then received[i] and sended[i] for each
    /// saved index. msg_hours is read in the same order. With sendedMessage [2, 0], hour 0 goes to
    /// the opening message, hours 1 and 2 to reply 2 and its answer, and hours 3 and 4 to reply 0
    /// and its answer.
    /// </summary>
    public void UploadData(HistoryData history)
    {
        if (history.isInitialized)
        {
            InstantiateMsg(characterData.sended[0], history.msg_hours[0]);          
        }

        Initialize();
        // The saved list itself becomes sendedMessage, so later replies extend it.
        sendedMessage = history.messageSended;
        assigned = (CharacterData.Relationship)history.assignedIdentity;
        
        if (sendedMessage.Count > 0)
        {
            int j = 1;
            foreach (int i in sendedMessage)
            {
                InstantiateMsg(characterData.received[i], history.msg_hours[j]);
                j++;
                InstantiateMsg(characterData.sended[i], history.msg_hours[j]);
                j++;
            }
        }

        this.transform.SetSiblingIndex(history.siblingIndex);
        haveUnread.SetActive(history.haveUnread);
    }

    /// <summary>
    /// The live path for new messages. A Received-type message also raises a pop-up, with its text
    /// cut to 29 characters plus "..." and the sender shown as the guessed role and photo, or the
    /// phone number and unknown photo.
    /// </summary>
    public void AddOnHistory(Message m)
    {
        InstantiateMsg(m);

        if (m.type.Equals(Message.Type.Received))
        {
            string popUpText = m.messageText.Length > 29 ? m.messageText.Substring(0, 29) + "..." : m.messageText;
            ChatApplication.instance.SendPopUp(popUpText, assigned.Equals(CharacterData.Relationship.Unknown) ? characterData.profilePhotoUnknown : addressBook.FindInformation(assigned).profilePhoto, assigned.Equals(CharacterData.Relationship.Unknown) ? characterData.phoneNumber : addressBook.FindInformation(assigned).role);
        }
    }
    /// <summary>
    /// Cuts the preview to 29 characters plus "...". A 40-character text shows 29 + 3 = 32
    /// characters.
    /// </summary>
    public void SetPreview(Message m)
    {
        string preview = m.messageText;
        if (preview.Length > 29)
        {
            preview = preview.Substring(0, 29) + "...";
        }
        msgPreview.text = preview;       
    }
    /// <summary>
    /// Setting the position to 0, the bottom, waits two end-of-frame yields, past the frames in
    /// which the new elements were added.
    /// </summary>
    public  IEnumerator ScrollHistoryDown()
    {
        Debug.Log("ScrollDown");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        historyScrollRect.verticalNormalizedPosition = 0;
    }
    #endregion

    #region Open & Close single Chat
    /// <summary>
    /// Opens this chat in the shared panel. It hooks the close button, makes this character
    /// current, clears unread, and then fills the header, history and reply slots.
    /// </summary>
    public void OpenChat()
    {
        // CloseChat removes all listeners, so reopening after a close leaves just this one.
        closeChat.onClick.AddListener(
          delegate
          {
              CloseChat();
          });

        ChatApplication.currentCharacter = this;
        haveUnread.SetActive(false);

        CompileHeader();
        CompileHistory();
        CompileQuestions();

        singleChat.SetActive(true);

        StartCoroutine(ScrollHistoryDown());
    }
    /// <summary>
    /// Hides this chat's elements. currentCharacter still points at this character afterwards.
    /// </summary>
    public void CloseChat()
    {
        closeChat.onClick.RemoveAllListeners();

        foreach (MessageElement m in chatHistoryInstance)
        {
            m.gameObject.SetActive(false);
        }
        haveUnread.SetActive(false);
    }
    #endregion

    #region Compile single char
    public void CompileHistory()
    {
        foreach (MessageElement message in chatHistoryInstance)
        {
            message.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Sets both the shared chat header and this contact's row, using the guessed role and photo,
    /// or the phone number and unknown photo while Unknown.
    /// </summary>
    public void CompileHeader()
    {
        if (!assigned.Equals(CharacterData.Relationship.Unknown))
        {
            CharacterData actualperson = addressBook.FindInformation(assigned);
            contactName.text = actualperson.role;
            contactPhoto.sprite = actualperson.profilePhoto;
            phoneNumber.text = actualperson.role;
            profilePicture.sprite = actualperson.profilePhoto;
        }
        else
        {
            contactName.text = characterData.phoneNumber;
            contactPhoto.sprite = characterData.profilePhotoUnknown;
            phoneNumber.text = characterData.phoneNumber;
            profilePicture.sprite = characterData.profilePhotoUnknown;
        }
    }
    public void CompileProfile()
    {

    }
    /// <summary>
    /// Fills the shared reply slots. Received entries with text "None" get no slot; the rest take
    /// consecutive slots and are hidden if already chosen. For texts A, None, B with A chosen, slot
    /// 0 is hidden and slot 1 shows B with messageId 2. The array needs at least as many slots as
    /// non-"None" replies.
    /// </summary>
    public void CompileQuestions()
    {
        ChatApplication.currentCharacter = this;

        // Clears the selection, so the send button does nothing until a slot sets selectedMsgId
        // again.
        selectedMsgId = -1;
        messageField.text = "Message";

        int actualIndex = 0;

        for (int i = 0; i < characterData.received.Count; i++)
        {
            if (characterData.received[i].messageText.Equals("None"))
            {  
                Debug.Log(" message " + i + " is none");
            }
            else
            {
                if (!sendedMessage.Contains(i))
                {
                    Debug.Log(" message " + i + " is " + characterData.received[i].messageText);
                    sendableMessages[actualIndex].gameObject.SetActive(true);
                    sendableMessages[actualIndex].content.text = characterData.received[i].messageText;
                    sendableMessages[actualIndex].messageId = i;
                }
                else
                {
                    sendableMessages[actualIndex].gameObject.SetActive(false);
                }
                actualIndex++;
            }
        }
        // Slots past this character's replies may still hold the previous chat's.
        for (int i = actualIndex; i < sendableMessages.Length; i++)
        {
            sendableMessages[i].gameObject.SetActive(false);
        }
    }
    #endregion

    #region Events
    /// <summary>
    /// Dropdown option 0 maps to Unknown and option n maps to enum value n - 1, so option 1 is
    /// Mother and option 3 is Sister.
    /// </summary>
    public void OnDropDownSetRelation(int relationship)
    {
        relationship--;
        if(relationship < 0)
        {
            assigned = CharacterData.Relationship.Unknown;
        }
        else
        {
        assigned = (CharacterData.Relationship)relationship;
        Debug.Log(assigned.ToString());
        }
        CompileHeader();
    }
    #endregion
}
