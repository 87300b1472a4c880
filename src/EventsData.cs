/*
 * Loads timed game events from CSV into Events, keyed by row position below the header. Each row
 * gives the start and end times, the GameEventType, and text keys for the early notification, the
 * regular notification, the event name and its info text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FSG.Util.Helpers;
using UnityEngine;

[System.Serializable]
public class EventsData : BaseSettings<EventsData>
{
    public enum GameEventType
    {
        GemEvent,
        CoinEvent,
        OreEvent
    }

    public class EventData
    {
        /// <summary>
        /// Both times are stored as UTC with Kind set to Utc by the parse below.
        /// </summary>
        public DateTime StartDateTimeUTC;
        public DateTime EndDateTimeUTC;
        public GameEventType EventType;
        public string EarlyNotificationTitleKey;
        public string EarlyNotificationDescriptionKey;
        public string NotificationTitleKey;
        public string NotificationDescriptionKey;
        public string EventNameKey;
        public string EventTextInfoKey;
    }

    /// <summary>
    /// Keys are the line number minus one. The header is skipped and blank lines still advance the
    /// key, leaving gaps.
    /// </summary>
    public Dictionary<int, EventData> Events = new Dictionary<int, EventData>();
    
    public EventsData()
    {
    }

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
        const int lineStartIndex = 1;

        var lines = settingsCSV.SplitCSVString(isLocal);

        for(int i = lineStartIndex; i < lines.Length; i++)
        {
            string currentLine = lines[i];

            if (string.IsNullOrEmpty(currentLine))
                continue;

            var csvLine = currentLine.Split(',');

            int index = 0;

            var data = new EventData
            {
                StartDateTimeUTC = DateTime.Parse(csvLine[index++], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal),
                EndDateTimeUTC = DateTime.Parse(csvLine[index++], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal),
                EventType = (GameEventType)Enum.Parse(typeof(GameEventType), csvLine[index++]),
                EarlyNotificationTitleKey = csvLine[index++],
                EarlyNotificationDescriptionKey = csvLine[index++],
                NotificationTitleKey = csvLine[index++],
               NotificationDescriptionKey = csvLine[index++],
                EventNameKey = csvLine[index++],
                EventTextInfoKey = csvLine[index++]
            };
            
            // The key is computed here because EventData has no index field of its own.
            Events.Add(i - lineStartIndex, data);
        }
    }
}
