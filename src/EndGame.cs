/*
 * The end-of-game guessing screen. End hides the choice panel, adds one point for each GuessChar
 * whose Check passes, and shows the total. currentPoint accumulates, so Retry or Restart must
 * reset it before End runs again.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGame : MonoBehaviour
{
   public GuessChar[] allContacts;
   public int currentPoint;
   public int maxPoint = 14;
   public GameObject panelEnd;
    public GameObject choosePanel;
    public Text endpoint;
    
    public void End()
    {
        choosePanel.SetActive(false);
        foreach (GuessChar item in allContacts)
        {
            if (item.Check() == true)
            {
                currentPoint++;
            }
        }
        panelEnd.SetActive(true);
        endpoint.text = currentPoint.ToString();
        Debug.Log(currentPoint);
      }

    public void Restart()
    {
        currentPoint = 0;
    }

    public void EndGamePanel()
    {
        choosePanel.SetActive(true);
    }

    public void Retry()
    {
        panelEnd.SetActive(false);
        Restart();
    }
}
