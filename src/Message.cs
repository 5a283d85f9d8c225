/*
 * One chat message as authored in a CharacterData asset: text, optional photo and audio, delays
 * and type. The default text "None" makes CompileQuestions skip it as a reply, and hour is filled
 * in when the message is posted.
 */
using UnityEngine;

[System.Serializable]
public class Message
{
    public string messageText = "None";
    public enum Type { Sended, Received};
    [Header("Dopo quanti secondi dall'inizio del gioco questo messaggio viene ricevuto")]
    public float messageTime;
    [Header("SOLO INVIATI DAI PERSONAGGI: Il tempo in secondi impiegato a scrivere il messaggio")]
    public float writingTime;
    public Sprite attachedPhoto;
    public Type type;
    public AudioClip attachedAudio;
    [HideInInspector]
    [Header("L'ora reale in che verrà associata nella chat history")]
    public string hour;
}
