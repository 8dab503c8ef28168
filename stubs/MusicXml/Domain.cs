// Replacement for the MusicXml library, which no registry serves: the score model that
// MusicXmlParser fills, with the types and members MySong reads.
using System.Collections.Generic;

namespace MusicXml.Domain
{
    public class Score
    {
        public string MovementTitle { get; set; }
        public List<Part> Parts { get; } = new List<Part>();
    }

    public class Part
    {
        public List<Measure> Measures { get; } = new List<Measure>();
    }

    public class Measure
    {
        public int Number { get; set; }
        /// <summary>
        /// Null where the measure has no attributes element.
        /// </summary>
        public MeasureAttributes Attributes { get; set; }
        /// <summary>
        /// Notes, backups, forwards, barlines and directions in document order.
        /// </summary>
        public List<MeasureElement> MeasureElements { get; } = new List<MeasureElement>();
    }

    public class MeasureAttributes
    {
        public int Divisions { get; set; }
        public Key Key { get; set; }
        public Time Time { get; set; }
        public Clef Clef { get; set; }
    }

    public class Key
    {
        public int Fifths { get; set; }
    }

    public class Time
    {
        public int Beats { get; set; }
        public int BeatType { get; set; }
    }

    public class Clef
    {
        public string Sign { get; set; }
    }

    public enum MeasureElementType { Note, Backup, Forward, Barline, Direction }

    public class MeasureElement
    {
        public MeasureElementType Type { get; set; }
        public object Element { get; set; }
    }

    public class Note
    {
        /// <summary>
        /// Null for a rest.
        /// </summary>
        public Pitch Pitch { get; set; }
        public string Type { get; set; }
        public int Duration { get; set; }
        public int Staff { get; set; }
        public bool IsChordTone { get; set; }
        public bool IsTieStart { get; set; }
        public bool IsTieStop { get; set; }
    }

    public class Pitch
    {
        public char Step { get; set; }
        public int Alter { get; set; }
        public int Octave { get; set; }
    }

    public class Backup
    {
        public int Duration { get; set; }
    }

    public class Forward
    {
        public int Duration { get; set; }
    }

    public enum RepeatDirection { Forward, Backward }

    public class Barline
    {
        public Repeat repeat { get; set; }
        public Ending ending { get; set; }
    }

    public class Repeat
    {
        public RepeatDirection direction { get; set; }
    }

    public class Ending
    {
        public int number { get; set; }
        /// <summary>
        /// "start", "stop" or "discontinue".
        /// </summary>
        public string type { get; set; }
    }

    public class Direction
    {
        /// <summary>
        /// Quarter notes a minute, from a sound element's tempo; null where there is none.
        /// </summary>
        public int? tempo { get; set; }
    }
}
