/*
 * Keeps the player's score records (Marca) in a list in memory and mirrors that list to
 * scores.json in the app's personal folder with SharpSerializer. GetMarques reads the file lazily
 * while the list is empty. addMarca appends one record and rewrites the whole file. Read and write
 * errors are swallowed without being reported, and getMaxLevel answers from the in-memory list
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Polenter.Serialization;
using Android.Content.Res;
using System.IO;
using Android.App;
using Android.Content;

namespace PractiseMusicAnd
{
    public class DataSource
    {
        /// <summary>
        /// An empty list is the signal that the file has not been read, so each GetMarques call
        /// rereads the file until the list holds a record.
        /// </summary>
        private List<Marca> _marques;
        private const string filename = "scores.json";
        public DataSource()
        {
            _marques = new List<Marca>();
        }

        private async Task ensureDataLoaded() {
            if (_marques.Count == 0) {
                await getDataAsync();
            }
        }
        private async Task getDataAsync()
        {
            if (_marques.Count != 0) return;
            _marques = new List<Marca>();
            var dataLocalPath = System.IO.Path.Combine(System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Personal), filename);
            try
            {
                // The true argument selects SharpSerializer's binary format, and saving uses the
                // same setting, so the file can be read back.
                var serializer = new SharpSerializer(true);
                // OpenOrCreate makes an empty file when none exists. Content that fails to
                // deserialize, as a fresh empty file can, lands in the catch and leaves an empty
                // list.
                using (Stream stream = new FileStream(dataLocalPath, FileMode.OpenOrCreate))
                {
                    _marques = (List<Marca>)serializer.Deserialize(stream);
                }
            }
            catch (Exception) {
                _marques = new List<Marca>();
            }
            
        }
        private async Task saveDataAsync() {

            var dataLocalPath = System.IO.Path.Combine(System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Personal), filename);
            try
            {
                var serializer = new SharpSerializer(true);
                // FileMode.Create truncates any existing file, so each save replaces it with the
                // full current list.
                using (Stream stream = new FileStream(dataLocalPath, FileMode.Create))
                {
                    serializer.Serialize(_marques, stream);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The record stays in memory even if the save fails. Saving writes only what is in memory,
        /// so records on disk survive only if GetMarques loaded them first.
        /// </summary>
        public async void addMarca(Marca marca) {
            _marques.Add(marca);
            await saveDataAsync();
            
        }
        public async Task<List<Marca>> GetMarques()
        {
            await ensureDataLoaded();
            return _marques;
        }
        /// <summary>
        /// Returns the highest nivell saved for the given clef among levels strictly between 0 and
        /// constants.LEVELSONGS, and 1 when nothing qualifies. Example: treble records at levels 3,
        /// 5 and LEVELSONGS give 5 for true, while with only bass records true gives 1.
        /// </summary>
        public int getMaxLevel(bool clau) { 
            if (_marques.Count == 0) return 1;
            if (_marques.Where(o => o.claudesol == clau).Count() > 0)
            {


                var a = _marques.Where(o => o.claudesol == clau && o.nivell<constants.LEVELSONGS && o.nivell>0);
                if (a.Count() == 0) return 1;
                return a.Max(o => o.nivell);
            }

            return 1;
        }

    }

    public class Marca:IComparable{
        public int partida { get; set; }
        public DateTime data { get; set; }
        public int puntuacio { get; set; }
        public int nivell { get; set; }
        public bool claudesol { get; set; }
        public int notesok { get; set; }
        public int notesko { get; set; }
        public int totalnotes { get; set; }
        public TipusDePractica tipusDePractica { get; set; }
        public int toneFifths { get; set; }
        public String songname { get; set; }

        

        /// <summary>
        /// Lets a record be created without arguments, as rebuilding the list from the file needs.
        /// </summary>
        public Marca() { 
        
        }
        public Marca(int partida, int nivell, bool claudesol, int puntuacio, int notesok, int notesko,TipusDePractica tipusDePractica,int toneFifths, String songname, int totalnotes) {
            this.partida = partida;
            // The timestamp is taken from the clock here, not passed in.
            this.data = DateTime.Now;
            this.puntuacio = puntuacio;
            this.nivell = nivell;
            this.claudesol = claudesol;
            this.notesko = notesko;
            this.notesok = notesok;
            this.tipusDePractica = tipusDePractica;
            this.toneFifths = toneFifths;
            this.songname = songname;
            this.totalnotes = totalnotes;
        }
        /// <summary>
        /// Orders records by puntuacio, so sorting ranks them by score. A null argument counts as
        /// smaller.
        /// </summary>
        public int CompareTo(object m) {
            if (m == null) return 1;
            Marca y = m as Marca;
            return this.puntuacio.CompareTo(y.puntuacio);
        }
    }
}
