/*
 * Collects photos from chats. AddInGallery stores each sprite and adds an Image showing it under
 * galleryParent. ChatApplication.Awake also sets instance, so it is ready when Character uses it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gallery : MonoBehaviour
{
    public List<Sprite> galleryImage = new List<Sprite>();

    public Transform galleryParent;
    public Image photoPrefab;

    public static Gallery instance;
    private void Awake()
    {
        instance = this;
    }
    public void AddInGallery(Sprite s)
    {
        galleryImage.Add(s);
        Image go = Instantiate(photoPrefab, galleryParent);
        go.sprite = s;
    }
}
