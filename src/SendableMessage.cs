using UnityEngine;
using UnityEngine.UI;

public class SendableMessage : MonoBehaviour
{
    public Text content;
    public int messageId;

    /// <summary>
    /// Called by the reply button: selects this reply for the send button and shows it in the
    /// message field.
    /// </summary>
    public void SelectMessage()
    {
        ChatApplication.currentCharacter.selectedMsgId = messageId;
        ChatApplication.currentCharacter.FillMessageField();
    }
}
