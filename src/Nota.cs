/*
 * Models one note by letter (valor, matched against the notaruixa constants), accidental, octave,
 * duration and time position, and converts between that and semitone counts. Notes can be built
 * from a semitone number, from the fields directly, from a NotaAnglesa value, from a letter
 * character, or as a copy. ValorNumeric and ValorNumericAbsolut turn a note into a semitone
 * number. IncrementaSemitons goes back through the semitone constructor, which spells black keys
 * as sharps. EsIgual compares notes enharmonically, after first respelling flats as sharps.
 */
using PractiseMusicAnd;

namespace PractiseMusicAnd
{
    public class Nota
    {

        public long id { get; set; }

        /// <summary>
        /// Valor 1-Do,2-Re,3-Mi,4-Fa-5-Sol,6-La,7-Si
        /// </summary>
        public int valor { get; set; }
        /// <summary>
        /// Alteracio, -1-bemoll, 0-Normal,1-Sostingut
        /// </summary>
        public int alteracio { get; set; }
        /// <summary>
        /// Octava 1-4
        /// </summary>
        public int octava { get; set; }
        /// <summary>
        /// Duració Nota: 1- rodona,2-Blanca etc.
        /// </summary>
        public int duracio { get; set; }
        /// <summary>
        /// Posició en el temps: 1,2,...
        /// </summary>
        public long posicio { get; set; }

        public long posiciofinal { get; set; }
        /// <summary>
        /// Quina velocitat porta aquesta nota
        /// </summary>
        public float velocitat { get; set; }

        //1-Pentagrama amunt, 2- pentagrama avall
        public int staff { get; set; }

        //Quin tipus de nota "eight","quarter","half","whole"
        public string type { get; set; }

        public Status status { get; set; }
        public bool activa { get; set; }

        public Nota()
        {

        }
        /// <summary>
        /// Rejects a sharp on Mi or Si; the main constructor then turns such a note into a natural.
        /// </summary>
        public bool ValidaNota()
        {
            if (alteracio == 1)
                if (valor == notaruixa.mi ||
                    valor == notaruixa.si)
                    return false;

            if (valor == -1)
                if (valor == notaruixa.fa ||
                    valor == notaruixa.do_i)
                    return false;

            return true;


        }
        /// <summary>
        /// Semitone 1 is Do, and each black key gets the letter below plus a sharp: 2 is Do#, 7 is
        /// Fa# and 12 is Si. Values below 1 match no case and leave valor and alteracio at 0.
        /// Duration, position and velocity keep their default of zero.
        /// </summary>
        public Nota(int semito, int octava)
        {
            if (semito > 12)
            {
                // Each whole twelve above 1 is an octave up: 13 becomes C one octave up, 24 B one
                // octave up and 25 C two octaves up.
                octava = octava + (semito - 1) / 12;
                semito = (semito - 1) % 12 + 1;
            }

            this.octava = octava;

            switch (semito)
            {
                case 1:
                    valor = notaruixa.do_i;
                    break;
                case 2:
                    valor = notaruixa.do_i;
                    break;
                case 3:
                    valor = notaruixa.re;
                    break;
                case 4:
                    valor = notaruixa.re;
                    break;
                case 5:
                    valor = notaruixa.mi;
                    break;
                case 6:
                    valor = notaruixa.fa;
                    break;
                case 7:
                    valor = notaruixa.fa;
                    break;
                case 8:
                    valor = notaruixa.sol;
                    break;
                case 9:
                    valor = notaruixa.sol;
                    break;
                case 10:
                    valor = notaruixa.la;
                    break;
                case 11:
                    valor = notaruixa.la;
                    break;
                case 12:
                    valor = notaruixa.si;
                    break;
            }
            switch (semito)
            {
                case 1:
                    alteracio = 0;
                    break;
                case 2:
                    alteracio = 1;
                    break;
                case 3:
                    alteracio = 0;
                    break;
                case 4:
                    alteracio = 1;
                    break;
                case 5:
                    alteracio = 0;
                    break;
                case 6:
                    alteracio = 0;
                    break;
                case 7:
                    alteracio = 1;
                    break;
                case 8:
                    alteracio = 0;
                    break;
                case 9:
                    alteracio = 1;
                    break;
                case 10:
                    alteracio = 0;
                    break;
                case 11:
                    alteracio = 1;
                    break;
                case 12:
                    alteracio = 0;
                    break;

            }


        }
        /// <summary>
        /// Valor numeric de la nota
        /// begins in Do primera octava =12
        /// Do segona octava=24
        /// Sol primera octava=19
        /// Sol segona octava=31
        /// </summary>
        /// <returns></returns>
        public int ValorNumericAbsolut()
        {
            // Adds 11 and twelve per octave to ValorNumeric: Sol in octave 3 is 11 + 8 + 36 = 55.
            return 11 + ValorNumeric() + 12 * octava;
        }
        /// <summary>
        /// Valor numeric de la nota
        /// Do= 1
        /// Re=3
        /// Mi=5
        /// Fa=6
        /// Sol=8
        /// La=10
        /// Si=12
        /// </summary>
        /// <returns></returns>
        public int ValorNumeric()
        {
            // The natural letter gives 1 to 12, and the accidental is then added. So Reb and Do#
            // both give 2, Sib gives 11, Dob gives 0, and an unknown valor gives just the
            // accidental.
            int resultat = 0;
            switch (valor)
            {

                case notaruixa.do_i:
                    resultat = 1;
                    break;
                case notaruixa.re:
                    resultat = 3;
                    break;
                case notaruixa.mi:
                    resultat = 5;
                    break;
                case notaruixa.fa:
                    resultat = 6;
                    break;
                case notaruixa.sol:
                    resultat = 8;
                    break;
                case notaruixa.la:
                    resultat = 10;
                    break;
                case notaruixa.si:
                    resultat = 12;
                    break;
                default:
                    break;
            }//fi switch


            resultat += alteracio;


            return resultat;
        }//fi ValorNumeric

        public Nota(int valor,
                                int octava,
                                int duracio,
                                int alteracio,
                                long posicio)
        {

            this.valor = valor;
            this.octava = octava;
            this.duracio = duracio;
            this.alteracio = alteracio;
            this.posicio = posicio;
            // Starts at velocity 0.5. A note that fails ValidaNota keeps its letter but loses its
            // sharp, so Mi# becomes Mi.
            velocitat = 0.5f;
            if (!ValidaNota())
                this.alteracio = 0;

        }//fi nota

        /// <summary>
        /// Copies every property of pnota one by one, including id and status.
        /// </summary>
        public Nota(Nota pnota)
        {
            id = pnota.id;
            valor = pnota.valor;
            alteracio = pnota.alteracio;
            octava = pnota.octava;
            duracio = pnota.duracio;
            posicio = pnota.posicio;
            posiciofinal = pnota.posiciofinal;
            velocitat = pnota.velocitat;
            staff = pnota.staff;
            type = pnota.type;
            status = pnota.status;
            activa = pnota.activa;
        }

        //La 5a sol és la real: La=69=440 Hz
        public Nota(NotaAnglesa notaAnglesa, int alteracio = 0, int octava = 5)
        {
            // valor is the enum value plus one; duration and position are left at zero.
            valor = (int)notaAnglesa + 1;
            this.octava = octava;
            this.alteracio = alteracio;
            velocitat = 0.5f;
        }//fi nota



        public Nota(char lletra, string type, int alteracio = 0, int octava = 3)
        {
            // A character outside A to G matches no case and leaves valor at 0. Duration, position
            // and velocity all stay zero.
            switch (lletra)
            {
                case 'C':
                    valor = notaruixa.do_i;
                    break;
                case 'D':
                    valor = notaruixa.re;
                    break;
                case 'E':
                    valor = notaruixa.mi;
                    break;
                case 'F':
                    valor = notaruixa.fa;
                    break;
                case 'G':
                    valor = notaruixa.sol;
                    break;
                case 'A':
                    valor = notaruixa.la;
                    break;
                case 'B':
                    valor = notaruixa.si;
                    break;

            }//fi case

            this.octava = octava;
            this.alteracio = alteracio;
            this.type = type;
        }//fi nota



        //en esta conversión, solo la nccesitamos para equivaler
        // una nota con bemol con otra sin bemol, pero no equivalente a una nota con barra
        //despues  se ha de transformar a barra con "transformToBarra"

        private Nota BemolToSharp(Nota notaOri)
        {
            // Built through the main constructor, so ValidaNota is applied to the copy too.
            Nota copia = new Nota(notaOri.valor,
                notaOri.octava,
                notaOri.duracio,
                notaOri.alteracio,
                notaOri.posicio);

            //cambiamos valor del bemol a sostenido
            if (copia.alteracio == -1)
            {

                // A flat becomes the letter below, and below Do it wraps round to Si. For Do and
                // Fa that letter is already a semitone down, so Dob becomes Si and Fab becomes Mi
                // with no sharp, while Mib becomes Re#. The octave is not changed.
                copia.valor = copia.valor - 1;
                if (copia.valor == 0) copia.valor = notaruixa.si;
                if (notaOri.valor != notaruixa.do_i &&
                    notaOri.valor != notaruixa.fa)
                    copia.alteracio = 1;
                else
                    copia.alteracio = 0;
            };


            //eliminamos valor del bemol y cambiamos a valor de nota

            return copia;
        }


        public bool EsIgual(Nota obj)
        {
            // Both sides are respelled, so Reb equals Do# and Mib equals Re#. Only letter and
            // accidental are compared, so octave, duration and position do not matter.
            Nota copiaObj = BemolToSharp(obj);
            Nota copiaEste = BemolToSharp(this);

            return (copiaEste.valor == copiaObj.valor
                    && copiaEste.alteracio == copiaObj.alteracio);
        }//fi equals


        public string ToStringLLati()
        {
            string alt = "";
            // Do to Sol get a space before the sign and La and Si do not: sharp Do reads "Do #",
            // natural Do reads "Do " and sharp La reads "La#".
            if (alteracio == 1) alt = "#";
            if (alteracio == -1) alt = "b";
            switch (valor)
            {
                case notaruixa.do_i:
                    return "Do " + alt;
                case notaruixa.re:
                    return "Re " + alt;
                case notaruixa.mi:
                    return "Mi " + alt;
                case notaruixa.fa:
                    return "Fa " + alt;
                case notaruixa.sol:
                    return "Sol " + alt;
                case notaruixa.la:
                    return "La" + alt;
                case notaruixa.si:
                    return "Si" + alt;
                default:
                    return "";
            }
        }

        /// <summary>
        /// The result is spelled with sharps and carries only letter, accidental and octave. Mi
        /// plus 3 gives 8, which is Sol, and Mib plus 2 gives 6, which is Fa. A total of 0 or less
        /// matches no case in that constructor.
        /// </summary>
        public Nota IncrementaSemitons(int semitons)
        {
            // A result above 12 is passed on to the semitone constructor, which wraps it into the
            // octaves above.
            return new Nota(ValorNumeric() + semitons, octava);
        }

        /// <summary>
        /// Gives the English letter plus # or b; a valor outside the seven letters gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            string alt = "";
            if (alteracio == 1) alt = "#";
            if (alteracio == -1) alt = "b";

            switch (valor)
            {
                case notaruixa.do_i:
                    return "C" + alt;
                case notaruixa.re:
                    return "D" + alt;
                case notaruixa.mi:
                    return "E" + alt;
                case notaruixa.fa:
                    return "F" + alt;
                case notaruixa.sol:
                    return "G" + alt;
                case notaruixa.la:
                    return "A" + alt;
                case notaruixa.si:
                    return "B" + alt;
                default:
                    return "";
            }

        }


    }//fi class
}//fi namespace
