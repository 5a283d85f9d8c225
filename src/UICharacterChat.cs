/*
 * Holds a message prefab, contact name and number fields and a photo, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterChat : MonoBehaviour
{
    public MessageElement messagePrefab;
    public Text name, surname, phoneNumber;
    public Sprite photo;
}
