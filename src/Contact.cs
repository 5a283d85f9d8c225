/*
 * Shows contactPhotos[index] on this object's Image; index must lie within the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Contact : MonoBehaviour
{
    public List<Sprite> contactPhotos;

    public void OnPersonChange(int index)
    {
        GetComponent<Image>().sprite = contactPhotos[index];
    }
}
