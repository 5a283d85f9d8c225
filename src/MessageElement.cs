/*
 * Fills one chat message row from a Message and lets its audio be played or paused. CompileMessage
 * copies each part of the message into whichever photo, text, time and audio widget is assigned,
 * skipping any widget left null. The clip is set before the Spettro draws, because DrawTrack reads
 * its own AudioSource's clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageElement : MonoBehaviour
{
    public Message message;
    public Text messageContent;
    public Text time;
    public Image photoContent;
    public AudioSource audioContent;
    public Spettro spettro;
    
    public void CompileMessage(Message m)
    {
        if(m.attachedPhoto != null && photoContent != null)
        {
            photoContent.sprite = m.attachedPhoto;
        }
        
        if(m.messageText != null && messageContent != null)
        {
            // The message field is stored only when both the text and its widget exist, so a
            // photo-only or audio-only message leaves it unchanged.
            message = m;
            messageContent.text = m.messageText;
        }

        if (time != null)
        {
            time.text = m.hour;
        }

        if(audioContent != null)
        {
            if(m.attachedAudio != null)
            {
                audioContent.clip = m.attachedAudio;
                if (spettro != null)
                {
                    spettro.DrawTrack();
                }
                return;
            }
        }
    }

    public void PlayPause()
    {
        if (audioContent == null)
            return;

        if (audioContent.isPlaying)
        {
            audioContent.Pause();
            return;
        }

        audioContent.Play();
    }

}
