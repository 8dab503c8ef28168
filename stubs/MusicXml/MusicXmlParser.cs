// Replacement for the MusicXml library, which no registry serves: reads a score-partwise
// MusicXML document into MusicXml.Domain.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MusicXml.Domain;

namespace MusicXml
{
    public static class MusicXmlParser
    {
        public static Score GetScore(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            var score = new Score { MovementTitle = (string)root.Element("movement-title") };
            foreach (XElement part in root.Elements("part"))
            {
                var newPart = new Part();
                foreach (XElement measure in part.Elements("measure"))
                    newPart.Measures.Add(GetMeasure(measure));
                score.Parts.Add(newPart);
            }
            return score;
        }

        static Measure GetMeasure(XElement measure)
        {
            var result = new Measure { Number = (int)measure.Attribute("number") };
            XElement attributes = measure.Element("attributes");
            if (attributes != null)
            {
                XElement key = attributes.Element("key");
                XElement time = attributes.Element("time");
                XElement clef = attributes.Element("clef");
                result.Attributes = new MeasureAttributes
                {
                    Divisions = (int?)attributes.Element("divisions") ?? 0,
                    Key = key == null ? null : new Key { Fifths = (int)key.Element("fifths") },
                    Time = time == null ? null : new Time { Beats = (int)time.Element("beats"), BeatType = (int)time.Element("beat-type") },
                    Clef = clef == null ? null : new Clef { Sign = (string)clef.Element("sign") }
                };
            }
            foreach (XElement element in measure.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "note":
                        Add(result, MeasureElementType.Note, GetNote(element));
                        break;
                    case "backup":
                        Add(result, MeasureElementType.Backup, new Backup { Duration = (int)element.Element("duration") });
                        break;
                    case "forward":
                        Add(result, MeasureElementType.Forward, new Forward { Duration = (int)element.Element("duration") });
                        break;
                    case "barline":
                        Add(result, MeasureElementType.Barline, GetBarline(element));
                        break;
                    case "direction":
                        string tempo = (string)element.Element("sound")?.Attribute("tempo");
                        Add(result, MeasureElementType.Direction, new Direction
                        {
                            tempo = tempo == null ? null : (int)double.Parse(tempo, CultureInfo.InvariantCulture)
                        });
                        break;
                }
            }
            return result;
        }

        static void Add(Measure measure, MeasureElementType type, object element)
        {
            measure.MeasureElements.Add(new MeasureElement { Type = type, Element = element });
        }

        static Note GetNote(XElement note)
        {
            XElement pitch = note.Element("pitch");
            var ties = note.Elements("tie").Select(t => (string)t.Attribute("type")).ToList();
            return new Note
            {
                Pitch = pitch == null ? null : new Pitch
                {
                    Step = ((string)pitch.Element("step"))[0],
                    Alter = (int?)pitch.Element("alter") ?? 0,
                    Octave = (int)pitch.Element("octave")
                },
                Type = (string)note.Element("type"),
                Duration = (int?)note.Element("duration") ?? 0,
                // MusicXML's staff is 1 where the note names none.
                Staff = (int?)note.Element("staff") ?? 1,
                IsChordTone = note.Element("chord") != null,
                IsTieStart = ties.Contains("start"),
                IsTieStop = ties.Contains("stop")
            };
        }

        static Barline GetBarline(XElement barline)
        {
            XElement repeat = barline.Element("repeat");
            XElement ending = barline.Element("ending");
            return new Barline
            {
                repeat = repeat == null ? null : new Repeat
                {
                    direction = (string)repeat.Attribute("direction") == "forward" ? RepeatDirection.Forward : RepeatDirection.Backward
                },
                // An ending may name several passes ("1, 2"); the first is kept.
                ending = ending == null ? null : new Ending
                {
                    number = int.Parse(((string)ending.Attribute("number")).Split(',')[0]),
                    type = (string)ending.Attribute("type")
                }
            };
        }
    }
}
