/*
 * One guess on the end screen. The dropdown's selected index goes into rolesINDEX, and Check
 * passes when it equals charToGuess.ID, so the option order must match the IDs. Until the dropdown
 * changes, rolesINDEX keeps its serialized value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuessChar : MonoBehaviour
{
    public Dropdown m_Dropdown;
    public Image currentImage;
    public CharacterData charToGuess;
    public int rolesINDEX;
    public Text m_Text;


    void Start()
    {
        m_Dropdown.onValueChanged.AddListener(delegate
        {
            DropdownValueChanged(m_Dropdown);
        });  
    }

    void DropdownValueChanged(Dropdown change)
    {
        rolesINDEX = m_Dropdown.value;
        Debug.Log(rolesINDEX);
    }

    public bool Check()
    {
        if (charToGuess.ID == rolesINDEX)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
