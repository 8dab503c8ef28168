/*
 * Describes a key: its name, the name of its relative minor, its tonic note and the notes altered
 * by its key signature. A key is built from a name, or from a fifths count that selects one of
 * twelve names. SetArmadura then fills in the minor, tonic and signature for that name. GetFifths
 * maps a name back to a count from 0 to 11, so a count given as a negative comes back as its
 * positive equivalent.
 */
using System.Collections.Generic;

namespace PractiseMusicAnd
{
    public class Tone
    {
        public string nom { get; set; }
        public string menor { get; set; }

        public Nota tonica { get; set; }
        /// <summary>
        /// Empty for C and for names SetArmadura does not know; null after the parameterless
        /// constructor.
        /// </summary>
        public List<Nota> armadura { get; set; }

        public Tone()
        {
        }
        /// <summary>
        /// Creates a fresh armadura on every call. A name outside the listed cases, or null,
        /// matches no case, leaving armadura empty and menor and tonica as they were. Sharps are
        /// added in the order F, C, G, D, A and flats in the order B, E, A, D, G, C, so the list
        /// length equals the number of accidentals.
        /// </summary>
        void SetArmadura(string nom)
        {
            armadura = new List<Nota>();
            switch (nom)
            {
                // Each case sets the relative minor name, a tonic in octave 4 and the signature
                // notes.
                case "C":
                    menor = "Am";
                    tonica = new Nota(NotaAnglesa.C, 0, 4);
                    break;
                case "G":
                    menor = "Em";
                    tonica = new Nota(NotaAnglesa.G, 0, 4);
                    armadura.Add(new Nota(NotaAnglesa.F, 1, 5));
                    break;
                case "D":
                    menor = "Bm";
                    tonica = new Nota(NotaAnglesa.D, 0, 4);
                    armadura.Add(new Nota(NotaAnglesa.F, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.C, 1, 5));
                    break;
                case "A":
                    menor = "F#m";
                    tonica = new Nota(NotaAnglesa.A, 0, 4);
                    armadura.Add(new Nota(NotaAnglesa.F, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.C, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.G, 1, 5));
                    break;
                case "E":
                    menor = "C#m";
                    tonica = new Nota(NotaAnglesa.E, 0, 4);
                    armadura.Add(new Nota(NotaAnglesa.F, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.C, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.G, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.D, 1, 5));
                    break;
                case "B":
                    menor = "G#m";
                    tonica = new Nota(NotaAnglesa.B, 0, 4);
                    armadura.Add(new Nota(NotaAnglesa.F, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.C, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.G, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.D, 1, 5));
                    armadura.Add(new Nota(NotaAnglesa.A, 1, 4));
                    break;
                // Gb carries six flats, ending with Cb; the fifths counts 6 and -6 both land here.
                case "Gb":
                    menor = "D#m";
                    tonica = new Nota(NotaAnglesa.G, -1, 4);
                    armadura.Add(new Nota(NotaAnglesa.B, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.E, -1, 5));
                    armadura.Add(new Nota(NotaAnglesa.A, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.D, -1, 5));
                    armadura.Add(new Nota(NotaAnglesa.G, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.C, -1, 5));
                    break;
                case "F":
                    menor = "Dm";
                    tonica = new Nota(NotaAnglesa.F, 0, 4);
                    armadura.Add(new Nota(NotaAnglesa.B, -1, 4));
                    break;
                case "Bb":
                    menor = "Gm";
                    tonica = new Nota(NotaAnglesa.B, -1, 4);
                    armadura.Add(new Nota(NotaAnglesa.B, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.E, -1, 5));
                    break;
                case "Eb":
                    menor = "Cm";
                    tonica = new Nota(NotaAnglesa.E, -1, 4);
                    armadura.Add(new Nota(NotaAnglesa.B, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.E, -1, 5));
                    armadura.Add(new Nota(NotaAnglesa.A, -1, 4));
                    break;
                case "Ab":
                    menor = "Fm";
                    tonica = new Nota(NotaAnglesa.A, -1, 4);
                    armadura.Add(new Nota(NotaAnglesa.B, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.E, -1, 5));
                    armadura.Add(new Nota(NotaAnglesa.A, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.D, -1, 5));
                    break;
                case "Db":
                    menor = "Bbm";
                    tonica = new Nota(NotaAnglesa.D, -1, 4);
                    armadura.Add(new Nota(NotaAnglesa.B, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.E, -1, 5));
                    armadura.Add(new Nota(NotaAnglesa.A, -1, 4));
                    armadura.Add(new Nota(NotaAnglesa.D, -1, 5));
                    armadura.Add(new Nota(NotaAnglesa.G, -1, 4));
                    break;
            }//fi swich
        }//fi SetArmadura

        /// <summary>
        /// Counts steps round the circle of fifths from C in the sharp direction: G is 1 and F is
        /// 11. An unknown or null name gives 0, the same as C.
        /// </summary>
        public int GetFifths()
        {


            switch (nom)
            {
                case "C":
                    return 0;
                case "G":
                    return 1;
                case "D":
                    return 2;
                case "A":
                    return 3;
                case "E":
                    return 4;
                case "B":
                    return 5;
                case "Gb":
                    return 6;
                case "Db":
                    return 7;
                case "Ab":
                    return 8;
                case "Eb":
                    return 9;
                case "Bb":
                    return 10;
                case "F":
                    return 11;
                default:
                    return 0;

            }
        }



        /// <summary>
        /// Counts from -11 to -1 are read as 12 plus the count, so -1 gives F and -3 gives Eb, and
        /// Tone(-3).GetFifths() returns 9. A count outside -11 to 11 leaves nom null, so
        /// SetArmadura adds nothing and tonica and menor stay null.
        /// </summary>
        public Tone(int fifths)
        {


            switch (fifths)
            {
                case 0:
                    nom = "C";
                    break;
                case 1:
                case -11:
                    nom = "G";
                    break;
                case 2:
                case -10:
                    nom = "D";
                    break;
                case 3:
                case -9:
                    nom = "A";
                    break;
                case 4:
                case -8:
                    nom = "E";
                    break;
                case 5:
                case -7:
                    nom = "B";
                    break;
                case 6:
                case -6:
                    nom = "Gb";
                    break;
                case 7:
                case -5:
                    nom = "Db";
                    break;
                case 8:
                case -4:
                    nom = "Ab";
                    break;
                case 9:
                case -3:
                    nom = "Eb";
                    break;
                case 10:
                case -2:
                    nom = "Bb";
                    break;
                case 11:
                case -1:
                    nom = "F";
                    break;
            }//fi switch
            SetArmadura(nom);
        }//fi constructor

        /// <summary>
        /// Keeps pnom as given even when SetArmadura does not recognise it.
        /// </summary>
        public Tone(string pnom)
        {
            nom = pnom;
            SetArmadura(nom);
        }//fi tone Constructor constrcutor
    }//fin class
}//fi namespace
