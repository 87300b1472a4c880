/*
 * Groups dialogue rows by the key in their first column, so one key maps to an ordered list of NPC
 * and conversation-key pairs. Each run of the CSV loader rebuilds the whole table.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;

[System.Serializable]
public class DialogueData : BaseSettings<DialogueData>
{
    public class DialogueSetData
    {
        public NPC CurrentNPC;
        public string ConversationKey;
    }

    public Dictionary<string, List<DialogueSetData>>  Dialogues = new Dictionary<string, List<DialogueSetData>>();

    public DialogueData()
    {
    }

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
        // Clearing first makes a reload replace the groups instead of appending duplicate entries
        // to them.
        Dialogues.Clear();
        const int lineStartIndex = 1;
        
        var lines = settingsCSV.SplitCSVString(isLocal);

        for (int i = lineStartIndex; i < lines.Length; i++)
        {
            string currentLine = lines[i];

            if (string.IsNullOrEmpty(currentLine))
                continue;

            var csvLine = currentLine.Split(',');

            var dialogueKey = csvLine[0];

            // Column 1 must be an NPC enum name or Enum.Parse throws. Column 2 is the conversation
            // key, and any further columns are ignored.
            var data = new DialogueSetData
            {
                CurrentNPC = (NPC)Enum.Parse(typeof(NPC), csvLine[1]),
                ConversationKey = csvLine[2]
            };

            // Rows sharing a key are appended in file order. Two rows keyed "A" give
            // Dialogues["A"] a list of two entries, with the first row first.
            if (Dialogues.ContainsKey(dialogueKey))
            {
                Dialogues[dialogueKey].Add(data);
            }
            else
            {
                Dialogues.Add(dialogueKey, new List<DialogueSetData> { data });
            }
        }
    }

}
