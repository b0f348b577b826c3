/*
 * One parsed cue: start time, end time and display text, held in public fields assigned by the
 * constructor.
 */
using System;

namespace JustSubsPlayer
{
    public class Subtitle
    {
        public TimeSpan timeStart;
        public TimeSpan endTime;
        public string text;
        public Subtitle(TimeSpan timeStart, TimeSpan endTime, string text)
        {
            this.timeStart = timeStart;
            this.endTime = endTime;
            this.text = text;
        }
    }
}
