/*
 * Plays background music and notification sounds on two separate AudioSources, so a notification
 * does not cut off the song. Awake publishes the latest instance as a static singleton.
 * StartShuffle picks a random clip and schedules itself again after that clip's length, repeating
 * until StopSong cancels the pending call and shows the play button again.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip messageRecive, messageSent;
    
    public AudioSource _audioSourceMusic, _audioSourceNotification;

    public GameObject playButton;

    public AudioClip[] musicList;

    public bool isShuffling;

    public int currentSongINDEX;

    public static MusicManager instance;

    private void Awake()
    {
        instance = this;
    }


    public void PlaySong(AudioClip s)
    {
        _audioSourceMusic.clip = s;
        _audioSourceMusic.Play();
    }

    public void StartShuffle()
        
    {
        playButton.SetActive(false);
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
        _audioSourceMusic.clip = musicList[Random.Range(0, musicList.Length)];
        _audioSourceMusic.Play();
        Invoke("StartShuffle", _audioSourceMusic.clip.length);
    }

    public void StopSong()
    {
        CancelInvoke("StartShuffle");
        _audioSourceMusic.Stop();
        playButton.SetActive(true);
    }

    public void ReciveMessageAudio()
    {
        _audioSourceNotification.clip = messageRecive;
        _audioSourceNotification.Play();
    }

    public void SendMessageAudio()
    {
        _audioSourceNotification.clip = messageSent;
        _audioSourceNotification.Play();
    }


}
