/*
 * Shows a notification pop-up with a sender's name, photo and text, then destroys it after a
 * delay. All pop-ups share a static list capped at MAX_POP and a static waiting counter; each Pop
 * adds one and each close removes one, so the delay grows with the number of pop-ups pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    public Text message;
    public float wait = 2f;
    public int MAX_POP = 5;
    public static List<PopUp> popUps = new List<PopUp>();

    public Coroutine closeRoutine;
    public Color baseColor, errorColor;

    public static float waiting = 0f;
    public Text sendersNameT;
    public Image senderImage;

    private void Awake()
    {
        // Past MAX_POP the oldest entry, at index 0, is destroyed; with MAX_POP 5 the sixth Awake
        // removes the first.
        popUps.Add(this);
        if(popUps.Count > MAX_POP)
        {
            PopUp toDestroy = popUps[0];
            popUps.Remove(toDestroy);
            // Its Close never runs, so its share of the wait is released here.
            waiting -= 1;
            Destroy(toDestroy.gameObject);
        }
        
    }
    public void Pop(string msg, Sprite sprite, string sendersName, string color = "base")
    {
        waiting += 1;
        Color pop = baseColor;

        if (!color.Equals("base"))
            pop = errorColor;
        
        // A repeated Pop stops the earlier close and returns its count, so one pop-up holds at
        // most one unit of waiting.
        if(closeRoutine != null)
        {
            StopCoroutine(closeRoutine);
            waiting -= 1;
        }

        message.text = msg;
        sendersNameT.text = sendersName;
        senderImage.sprite = sprite;
        GetComponent<Image>().color = pop;
        gameObject.SetActive(true);
        closeRoutine = StartCoroutine(Close());
    }

    public IEnumerator Close()
    {
        // Realtime waiting ignores Time.timeScale; with wait 2 and three pending, including this
        // one, the delay is 5 seconds.
        yield return new WaitForSecondsRealtime(wait + waiting);
        waiting -= 1;
        if (waiting < 0f) waiting = 0;
        popUps.Remove(this);
        Destroy(this.gameObject);
    }

    public void InstantClose()
    {
        popUps.Remove(this);
        waiting -= 1;
        Destroy(gameObject);
        UI_Manager.instance.messenger.SetActive(true);
        
        if (GGJLevelManager.instance.running)
        {
            GGJLevelManager.instance.ResetGameStats();
        }
        
    }
}
