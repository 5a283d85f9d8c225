/*
 * Saves and loads one character's chat state per index as a binary file named history_ plus the
 * index with a .fun extension under Application.persistentDataPath. SaveHistory gathers the
 * message hours, the character's sibling position in the hierarchy and its unread flag into a
 * HistoryData and serializes it with BinaryFormatter. LoadHistory reads the same path back and
 * returns null with a warning when no file exists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class SaveSystem
{
    public static void SaveHistory(Character character, int index)
    {
        BinaryFormatter bf = new BinaryFormatter();
        string path = Application.persistentDataPath + @"/history_" + index + ".fun";
        // FileMode.Create overwrites any earlier save for the same index.
        FileStream fs = new FileStream(path, FileMode.Create);
        
        List<string> hour = new List<string>();

        foreach (Message t in character.chatHistory)
            hour.Add(t.hour);
        
        int siblingIndex = character.transform.GetSiblingIndex();
        HistoryData hd = new HistoryData(character.sendedMessage, index, (int)character.assigned, character.isInitialized, hour, siblingIndex, character.haveUnread.activeSelf);

        bf.Serialize(fs, hd);
        fs.Close();
    }

    public static HistoryData LoadHistory(int index)
    {
        string path = Application.persistentDataPath + @"/history_" + index + ".fun";

        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = new FileStream(path, FileMode.Open))
            {
                return bf.Deserialize(file) as HistoryData;
            }
        }
        Debug.LogWarning("Path doesnt exist");
        return null;
    }
}
