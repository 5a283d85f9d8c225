/*
 * A serializable snapshot of one character's chat for SaveSystem: chosen reply indices, the
 * guessed relationship as an int, whether the opening message arrived, hours in posting order,
 * list position and unread flag. timeSinceStartup is taken from Time.timeSinceLevelLoad at
 * construction, and LoadGame uses it to shorten the opening message's delay.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HistoryData
{
    public int charIndex;
    public int assignedIdentity = (int)CharacterData.Relationship.Unknown;
    public List<int> messageSended;
    public bool isInitialized;
    public List<string> msg_hours = new List<string>();
    public float timeSinceStartup;
    public int siblingIndex;
    public bool haveUnread;

    public HistoryData (List<int> messageSended, int charIndex, int identity, bool isInitialized, List<string> msg_hours, int siblingIndex, bool haveUnread)
    {
        this.charIndex = charIndex;
        this.messageSended = messageSended;
        this.assignedIdentity = identity;
        this.isInitialized = isInitialized;
        this.msg_hours = msg_hours;
        this.timeSinceStartup = Time.timeSinceLevelLoad;
        this.siblingIndex = siblingIndex;
        this.haveUnread = haveUnread;
    }
}
