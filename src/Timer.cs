/*
 * Each frame after Update, formats local time as two-digit hours and minutes, so 9:05 becomes
 * 09:05, and writes it to the text and the static string.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Text timer;
    public static string time;

    private void LateUpdate()
    {
        string hour;
        if (System.DateTime.Now.Hour >= 10)
            hour = "" + System.DateTime.Now.Hour;
        else
            hour = "0" + System.DateTime.Now.Hour;

        string min = System.DateTime.Now.Minute < 10 ? "0" + System.DateTime.Now.Minute : "" + System.DateTime.Now.Minute;

        time = hour + ":" + min;
        timer.text = time;
    }
}
