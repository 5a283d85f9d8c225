/*
 * A data asset for one contact: its true identity, displayed name, role and number, two profile
 * photos, and the sended and received message lists that Character pairs by index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Character", order = 1)]
public class CharacterData : ScriptableObject
{
   /// <summary>
   /// Unknown comes last and means no guess. Character's dropdown maps option n to value n - 1.
   /// </summary>
   public enum Relationship { Mother, Father, Sister, StepBrother, GrandMother, Uncle, Aunt, Cousine, StepMother, DaughterInLaw, BrotherInLaw, GirlFriend, Lover  ,Colleague, PhoneOperator, Roomate, PoolInstructor, BankOperator, Medic, Unknown};

   public string characterName;
   public string role;
   public string phoneNumber;

   /// <summary>
   /// The true relationship, matched by AddressBook and compared with the player's guess in
   /// CalcScores.
   /// </summary>
   public Relationship identity = Relationship.Mother;
   public Relationship fakeIdentity = Relationship.Mother;

   /// <summary>
   /// Compared with the dropdown index in GuessChar.Check.
   /// </summary>
   public int ID;
   public Sprite profilePhoto;
   public Sprite profilePhotoUnknown;

   [Header("Messaggi inviati da questo personaggio")]
   public List<Message> sended;
    [Header("Messaggi ricevuti da questo personaggio")]
    public List<Message> received;
}
