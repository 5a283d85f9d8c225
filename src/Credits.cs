/*
 * Opens the given URL through Application.OpenURL when a credits button is clicked.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public void OnButtonCreditClick(string url)
    {
        Application.OpenURL(url);
    }
}
