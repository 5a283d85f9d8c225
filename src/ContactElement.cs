/*
 * One contact-list row. Initialize binds it to a Character, shows the phone number, and forwards
 * every dropdown change to OnDropDownSetRelation, where option 0 means Unknown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContactElement : MonoBehaviour
{
    public Text phoneNumber;
    public Dropdown dropdownMenu;

    public Character character;

    public void Initialize(Character character)
    {
        this.character = character;
        this.phoneNumber.text = character.characterData.phoneNumber;

        dropdownMenu.onValueChanged.AddListener(
          delegate
          {
              character.OnDropDownSetRelation(dropdownMenu.value);
          });

        this.name = "Contact of " + character.characterData.identity.ToString();
    }
}
