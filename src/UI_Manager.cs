/*
 * Shows and hides the phone's app panels and handles scene changes. Awake publishes the instance
 * as a static singleton. Most methods toggle one panel's active state, while OpenHomePage hides
 * every panel except profile and closes the open chat. OpenGame loads scene 1 after a fixed delay,
 * StartAgain loads scene 0, and RestoreGame sets a static flag on ChatApplication.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Manager : MonoBehaviour
{
    public GameObject messenger;
    public GameObject music;
    public GameObject gallery;
    public GameObject currentChat;
    public GameObject notes;
    public GameObject credit;
    public GameObject profile;
    public GameObject global;
    public GameObject alberoGen;
    public GameObject addressBook;

    public static UI_Manager instance;
    public CanvasScaler canvasScaler;

    private void Awake()
    {
        instance = this;
    }

    public void OpenHomePage()
    {
        messenger.SetActive(false);  
        currentChat.SetActive(false);
        // CloseChat runs only when a character is selected, since currentCharacter is null
        // otherwise.
        if (ChatApplication.currentCharacter != null)
            ChatApplication.currentCharacter.CloseChat();
        music.SetActive(false);
        gallery.SetActive(false);
        notes.SetActive(false);
        credit.SetActive(false);
        global.SetActive(false);
        alberoGen.SetActive(false);
        addressBook.SetActive(false);

    }
    public void OpenCloseMessenger()
    {
        messenger.SetActive(!messenger.activeSelf);
        
    }
    public void OpenCloseMusic()
    {
        music.SetActive(!music.activeSelf);
    }

    public void OpenCloseGallery()
    {
        gallery.SetActive(!gallery.activeSelf);
    }

    /// <summary>
    /// This toggles currentChat, so calling it while the chat is open closes it.
    /// </summary>
    public void OpenCurrentChat()
    {
        currentChat.SetActive(!currentChat.activeSelf);
    }

    public void OpenCloseNote()
    {
        notes.SetActive(!notes.activeSelf);
    }

    public void OpenCloseProfile()
    {
        profile.SetActive(!profile.activeSelf);
    }

    public void OpenCloseAddressBook()
    {
        addressBook.SetActive(!addressBook.activeSelf);
    }

    public void OpenGame()
    {
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the scene never loads.
        yield return new WaitForSeconds(3.2f);
        SceneManager.LoadScene(1);
    }

    public void StartAgain()
    {
        SceneManager.LoadScene(0);
    }

    public void OpenCloseCredits()
    {
        credit.SetActive(!credit.activeSelf);
    }

    public void OpenCloseGlobal()
    {
        global.SetActive(!global.activeSelf);
    }
    public void OpenCloseAlbero()
    {
        alberoGen.SetActive(!alberoGen.activeSelf);
    }

    public void RestoreGame(bool restoreGame)
    {
        // The flag is static, so it keeps its value across the scene load started by OpenGame.
        ChatApplication.restoreGame = restoreGame;
        Debug.Log("Restore set to "+restoreGame);
    }

}
