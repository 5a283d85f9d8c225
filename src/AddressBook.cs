/*
 * Looks up a contact's details by relationship. FindInformation returns the first entry in
 * characterDatas whose identity matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddressBook : MonoBehaviour
{
    public List<CharacterData> characterDatas;

    public CharacterData FindInformation(CharacterData.Relationship relationship)
    {
        foreach (CharacterData characterData in characterDatas)
        {
            if (characterData.identity.Equals(relationship))
            {
                Debug.Log(characterData.identity);
                return characterData;
            }
        }
        // With no match it logs an error and returns the first entry instead, so an empty list
        // throws here.
        Debug.LogError("Personaggio non trovato");
        return characterDatas[0];
    }
}
