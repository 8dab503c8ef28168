/*
 * Builds and holds a playable sequence of Nota events placed along a horizontal axis, either
 * parsed from MusicXML or generated at random. LoadStreamAsync resets the song and walks each
 * part's measures through AddMeasures. AddMeasures turns durations into distances with espai and
 * expands repeats by calling itself. GeneraEscala and GeneraSong instead build notes from interval
 * patterns or per-level note pools. Every note added through AfegirNota becomes a pair: an active
 * entry at its start and an inactive copy at its end. Readers such as ObtenirNotes and
 * posicioFinal therefore see both entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MusicXml;
using MusicXml.Domain;
using System.IO;

namespace PractiseMusicAnd
{
	
	public class MySong
	{
		/// <summary>
		/// Holds start and end entries side by side, where the inactive copies mark where each note
		/// stops.
		/// </summary>
		public IList<Nota> notes;
		/// <summary>
		/// Distance for one quarter note: a duration equal to the MusicXML divisions moves the
		/// cursor by espai. It is set by LoadStreamAsync and by tempo directions.
		/// </summary>
		private int espai;
		/// <summary>
		/// Next id for a start entry. Clear does not reset it, so ids keep rising across loads.
		/// </summary>
		private int id = 1;
		public string file;		//Song's name
		public string Titol;	//Title
		public Tone To;			//Tonality
		public bool claudesol;	// treble clef
		
		public MySong() {
			Titol = "";
			To = new Tone("C");
			notes = new List<Nota>();
			claudesol = true;
		}
		public MySong(String titol, String to) {
			Titol = titol;
			To = new Tone(to);
			notes = new List<Nota>();
			claudesol = true;
		}
		public void SetTone(Tone to){
			this.To = to;
		}
		
		/// <summary>
		/// Largest posicio among all entries, end copies included, so it is where the last note
		/// stops. It is -1 for an empty song.
		/// </summary>
		public long posicioFinal(){
			if(notes.Count()>0){
				return notes.Max(o=>o.posicio);
			}else
				return -1;
		}
		/// <summary>
		/// Both bounds are exclusive, so a note exactly at StartPosition or EndPosition is left
		/// out.
		/// </summary>
		public List<Nota> ObtenirNotes( long StartPosition, long EndPosition){		//Obté les notes entre aquests marges
			return notes.Where(o=>o.posicio>StartPosition && o.posicio <EndPosition).ToList();
		}
		
		
		/// <summary>
		/// Appends notes for the given measures and moves position forward as it goes. divisions,
		/// position and previous_position are passed by reference. A repeat expanded by the
		/// recursive call therefore continues from where the outer loop stands, and the outer loop
		/// resumes after it.
		/// </summary>
		void AddMeasures(List<MusicXml.Domain.Measure> measures, ref int divisions, ref long position,ref long previous_position, bool OnlyOneStaff, bool InRepetition){
			
			var clef ="G";
			var firstNote = true;
			var inTie = false;
			var inChord = false;
			// Without a forward repeat sign, a backward repeat replays from the first measure in
			// the list.
			var repeatStartMeasure = measures.Min(t=>t.Number);
			// Zero means no first ending has been seen. Otherwise it holds the last measure before
			// that ending.
			var lastRepeatMeasure = 0;
			int staff = 0;
			int staff2 = 0;
			
			
			foreach (var measure in measures)
			{
				if (measure.Attributes != null)
				{
					if (measure.Attributes.Clef != null)
						clef = measure.Attributes.Clef.Sign;
					if (measure.Attributes.Divisions != 0)
						divisions = measure.Attributes.Divisions;
					if (measure.Attributes.Time != null)
					{
						var beatType = measure.Attributes.Time.BeatType;
						var beats = measure.Attributes.Time.Beats;
					}
				}
				
				firstNote = true;
				
				foreach (var element in measure.MeasureElements)
				{
					if (element.Type == MeasureElementType.Note)
					{
						var note = element.Element as Note;
						// A first pass over the measure records the staff of the first note and
						// the first different staff. staff is fixed once set, so it stays the
						// first staff met in the list.
						if (staff==0)
							staff = note.Staff;
						if(staff2==0 && note.Staff!=staff){
							staff2 = note.Staff;
						}
					}
				}
				
				foreach (var element in measure.MeasureElements)
				{
					
					// Repeats are expanded only outside a repetition, so measures replayed by the
					// recursive call do not expand their own barlines again.
					if (element.Type == MeasureElementType.Barline && !InRepetition)
					{
						var barline = element.Element as Barline;
						if(barline.repeat!=null){
							if(barline.repeat.direction==RepeatDirection.Forward)
								repeatStartMeasure = measure.Number;
							if(barline.repeat.direction==RepeatDirection.Backward){
								// Example: a forward repeat at measure 5, a first ending starting
								// at 8 and a backward repeat at 8 replay measures 5 to 7, skipping
								// the first ending. With no ending, the replay runs from 5 to the
								// current measure.
								if(lastRepeatMeasure==0)
									lastRepeatMeasure = measure.Number;
								var measures_inRepetition = measures.Where(o=>o.Number>=repeatStartMeasure && o.Number<=lastRepeatMeasure).ToList();
								AddMeasures(measures_inRepetition,ref divisions, ref position, ref previous_position, OnlyOneStaff, true);
								lastRepeatMeasure = 0;
							}
						}
						if(barline.ending!=null &&barline.ending.number==1 && barline.ending.type=="start"){
							lastRepeatMeasure = measure.Number-1;
						}
					}
					
					if (element.Type == MeasureElementType.Note)
					{
						var note = element.Element as Note;
						// Rests carry no Pitch and add no note, but they still move the cursor
						// below.
						if(note.Pitch!=null){
							// With OnlyOneStaff, only notes on the first staff met are kept.
							if(!OnlyOneStaff || ( OnlyOneStaff && note.Staff==staff)){
								var nota = new Nota(note.Pitch.Step,note.Type, note.Pitch.Alter, note.Pitch.Octave );
								nota.duracio = note.Duration;
								// position has already moved past the previous note, so a chord
								// tone takes that note's start, previous_position.
								if(note.IsChordTone)
									nota.posicio = previous_position;
								else
									nota.posicio = position;
								
								// The first pitched note kept in each measure gets a higher
								// velocitat than the rest.
								if(firstNote){
									nota.velocitat = 0.4f;
								}
								else{
									nota.velocitat = 0.2f;
								}
								
								firstNote=false;
								nota.staff = note.Staff;
								nota.type = note.Type;
								// End position in the same units as the cursor. Example: espai
								// 120, divisions 2 and duration 1 give start + 60, and integer
								// division drops any remainder.
								nota.posiciofinal = (long)nota.posicio + espai * note.Duration/ divisions;
								if(nota.staff == staff){
									// A note that starts a tie is added, while the tied
									// continuation after it is skipped and only clears the flag. A
									// tied pair therefore appears once, ending after the first
									// note's own duration. Notes on any other staff use inChord in
									// the same way.
									if(!inTie)
										AfegirNota(nota);
									if(note.IsTieStop)
										inTie = false;
									if(note.IsTieStart)
										inTie= true;
								}else{
									if(!inChord)
										AfegirNota(nota);
									if(note.IsTieStop)
										inChord = false;
									if(note.IsTieStart)
										inChord= true;
								}
							}
						}
						// Chord tones share the start of the note before them and do not move the
						// cursor.
						if (!note.IsChordTone)
						{
							previous_position = position;
							position = position + espai * note.Duration / divisions;
						}
					}
					if (element.Type == MeasureElementType.Forward)
					{
						var forward = element.Element as Forward;
						// forward and backup move the cursor without adding notes. backup lets a
						// later voice or staff start again from an earlier point in the measure.
						position = position + espai * forward.Duration / divisions;
					}
					if (element.Type == MeasureElementType.Backup)
					{
						var backup = element.Element as Backup;
						position = position - espai * backup.Duration / divisions;
					}
					if (element.Type == MeasureElementType.Direction)
					{
						var direction = element.Element as Direction;
						if (direction.tempo != null)
						{
							// Tempo sets the spacing: tempo 120 gives espai 140 and tempo 60 gives
							// 200, so faster music is drawn tighter.
							espai= 260 - direction.tempo.Value;
						}
					}
					
				}
				// Any second staff forces treble, and otherwise the latest clef sign decides. The
				// value is rewritten every measure, so the last measure processed wins.
				if (staff2!=0)
					claudesol = true;
				else
					claudesol = clef == "G";
			}
		}

		public async Task<bool> LoadStreamAsync(Stream data, bool OnlyOneStaff)
		{
			
			
			int divisions = 1;
			long position;
			long previous_position;
			
			// Clear empties the notes and resets title, tone and clef before parsing. espai is
			// then set to 120 for the loaded song.
			Clear();
			
			espai = 120;
			
			
			var score = MusicXmlParser.GetScore(data);
			Titol = score.MovementTitle;
			position = 700;
			// The key comes from the first measure of the first part, given as a count of fifths.
			To = new Tone( score.Parts[0].Measures[0].Attributes.Key.Fifths);
			foreach (var part in score.Parts)
			{
				// Each part restarts at 700, so parts lie over the same span rather than one after
				// another. divisions carries over between parts.
				position = 700;
				previous_position= 700;
				AddMeasures(part.Measures, ref divisions, ref position, ref previous_position, OnlyOneStaff, false);
			}

			return true;
			
		}
		
		
	    public void Clear(){
	    	
	    	notes.Clear();
			this.file="";
			this.Titol = "";
			this.espai = 80;
			this.To = new Tone("C");
			this.claudesol=true;
		}
		public Tone ObtenirTo(){
			return this.To;
		}
	    /// <summary>
	    /// true returns a new list of start entries only. false returns the notes field itself, end
	    /// copies included, so changes to that list change the song.
	    /// </summary>
	    public IList<Nota> ObtenirNotes(bool activa)
	    {
	    	if(activa==true){
	    		
	    		return notes.Where(t=>t.activa==activa).ToList();
	    	}else
	    		return notes;
	    }
	    public void AfegirNota(Nota nota){
	    	
	    	AfegirNotaEvents(nota);
	    }
	    /// <summary>
	    /// The end copy is built from the note, moved to posiciofinal, marked inactive and added
	    /// straight after its start entry.
	    /// </summary>
	    public void AfegirNotaEvents(Nota nota)
	    {
	    	nota.id = id++;
	    	nota.activa = true;
	    	notes.Add(nota);
	    	var nota_off = new Nota(nota);
	    	nota_off.posicio = nota.posiciofinal;
	    	nota_off.activa = false;
	    	notes.Add(nota_off);
	    	
	    }
	    
	    /// <summary>
	    /// Adds notes as given, without ids or end copies, unlike AfegirNota.
	    /// </summary>
	    public void AfegirNotes(List<Nota> llistaDeNotes){
	    	foreach(var nota in llistaDeNotes){
	    		notes.Add(nota);
	    	}
	    }
	    
	    public void GeneraEscala(TipusEscala tipusEscala){
	    	// Local spacing of 70 between successive scale notes, which hides the espai field.
	    	var espai = 70;
	    	var r = new Random();
	    	int[] notaCombinacio = new int[0];
	    	// Step patterns in semitones. The length of the chosen pattern sets how many notes
	    	// follow the first: 7 for major and minor, 6 for blues, 5 for the pentatonics.
	    	int[] escalamajor = {2,2,1,2,2,2,1};
	    	int[] escalamenor = {2,1,2,2,1,2,2};
	    	int[] bluesPentagon ={3,2,1,1,3,2};
	    	int[] pentagonaMajor = {2,2,3,2,3};
	    	int[] pentagonmenor ={3,2,2,3,2 };
	    	switch (tipusEscala){
	    		case TipusEscala.Major:	notaCombinacio = escalamajor; break;
	    		case TipusEscala.Minor: notaCombinacio = escalamenor;break;
	    		case TipusEscala.PentatonicaMajor: notaCombinacio = pentagonaMajor;break;
	    		case TipusEscala.PentatonicaMenor: notaCombinacio = pentagonmenor;break;
	    		case TipusEscala.Blues: notaCombinacio = bluesPentagon;break;
	    	}
	    	// r.Next(100,1299)/100 yields an integer from 1 to 12, passed to Nota together with 4.
	    	var nota = new Nota( (r.Next(100,1299))/100,4);
	    	nota.duracio = 1;
			nota.posicio = 10;
			nota.velocitat =0.5f;
			nota.status = Status.none;
			AfegirNota(nota);
	    	foreach(var interval in notaCombinacio){
		    	// Each note is built from the previous note's ValorNumeric plus the step, in the
		    	// same octava, 70 further along.
		    	var notaseguent = new Nota(nota.ValorNumeric()+interval,nota.octava);
		    	notaseguent.duracio = nota.duracio;
		    	notaseguent.posicio = nota.posicio + espai;
		    	notaseguent.velocitat = nota.velocitat;  
		    	notaseguent.status = nota.status;
		    	AfegirNota(notaseguent);
		    	nota = notaseguent;
	    	}
	    	// foundall becomes true when some value from 1 to 7 is missing among the notes, and
	    	// that triggers the respelling below.
	    	var foundall = false;
	    	for(int i=1;i<8;i++){
	    		if(notes.Where(t=>t.valor ==i).Count()==0)foundall = true;
	    	}
	    	if(foundall){
	    		// Each sharped entry is respelled as a flat on the next value, with 7 wrapping to
	    		// 1: valor 4 with a sharp becomes valor 5 with a flat. End copies are respelled
	    		// too, because they sit in notes.
	    		foreach(var n in notes.Where(t=>t.alteracio ==1)){
	    			n.valor = 1+n.valor%7;
	    			n.alteracio = -1;
	    		}
	    	}
	    	
	    	// The title uses the first entry in notes, which is the starting note only if the song
	    	// was empty before.
	    	this.Titol = notes[0].ToString() +" " + Utils.GetString( tipusEscala.ToString());
	    }
	    
	    /// <summary>
	    /// Level 1 gives 8 notes, levels 2 to 9 give 20, and 10 and above give 40. Levels below 9
	    /// use generanota and the rest use generanotaOLD. Notes are appended to any already
	    /// present.
	    /// </summary>
	    public void GeneraSong(int level, bool claudesol){
	    	var r = new Random();
	    	int nombreDeNotes;

	    	if(level <10){
	    		if(level==1)
	    			nombreDeNotes = 8;
	    		else
	    			nombreDeNotes = 20;
	    	}else
	    		nombreDeNotes = 40;

	    	for(int i=0;i<nombreDeNotes; i++){
	    		if(level <9)
	    			generanota(r,i+1,level,claudesol, this.To);
	    		else
	    			generanotaOLD(r,i+1,level,claudesol, this.To);
	    	}
	    }

		public List<Nota> notesReference(bool claudesol){
			var llista = new List<Nota>();
			if(claudesol){
				llista.Add(new Nota(NotaAnglesa.C,0,4));
				llista.Add(new Nota(NotaAnglesa.G,0,4));
				llista.Add(new Nota(NotaAnglesa.C,0,5));		
				llista.Add(new Nota(NotaAnglesa.G,0,5));	
				llista.Add(new Nota(NotaAnglesa.C,0,6));
			}
			else{
				llista.Add(new Nota(NotaAnglesa.C,0,4));
				llista.Add(new Nota(NotaAnglesa.F,0,3));
				llista.Add(new Nota(NotaAnglesa.C,0,3));		
				llista.Add(new Nota(NotaAnglesa.F,0,2));	
				llista.Add(new Nota(NotaAnglesa.C,0,2));
			}
			return llista;
		}
		
		/// <summary>
		/// Level 1 pool: one octave of naturals, C4 to C5 in treble and C3 to C4 in bass.
		/// </summary>
		public List<Nota> notaLevel1(bool claudesol)
		{
			List<Nota> llista = new List<Nota>();
		    	if(claudesol){
					llista.Add(new Nota(NotaAnglesa.C,0,4));
					llista.Add(new Nota(NotaAnglesa.D,0,4));
					llista.Add(new Nota(NotaAnglesa.E,0,4));		
					llista.Add(new Nota(NotaAnglesa.F,0,4));	
					llista.Add(new Nota(NotaAnglesa.G,0,4));
					llista.Add(new Nota(NotaAnglesa.A,0,4));
					llista.Add(new Nota(NotaAnglesa.B,0,4));
					llista.Add(new Nota(NotaAnglesa.C,0,5));
				}
				else{
					llista.Add(new Nota(NotaAnglesa.C,0,3));
					llista.Add(new Nota(NotaAnglesa.D,0,3));
					llista.Add(new Nota(NotaAnglesa.E,0,3));		
					llista.Add(new Nota(NotaAnglesa.F,0,3));	
					llista.Add(new Nota(NotaAnglesa.G,0,3));		
					llista.Add(new Nota(NotaAnglesa.A,0,3));
					llista.Add(new Nota(NotaAnglesa.B,0,3));
					llista.Add(new Nota(NotaAnglesa.C,0,4));	
				}
				return llista;
		}
		public List<Nota> notaLevel2(bool claudesol)
		{
			List<Nota> llista = new List<Nota>();
		    	if(claudesol){
					llista.Add(new Nota(NotaAnglesa.C,0,4));
					llista.Add(new Nota(NotaAnglesa.D,0,4));
					llista.Add(new Nota(NotaAnglesa.E,0,4));		
					llista.Add(new Nota(NotaAnglesa.F,0,4));		
				}
				else{
					llista.Add(new Nota(NotaAnglesa.C,0,4));
					llista.Add(new Nota(NotaAnglesa.B,0,3));
					llista.Add(new Nota(NotaAnglesa.A,0,3));		
					llista.Add(new Nota(NotaAnglesa.G,0,3));
				}
				return llista;
		}
		
		public List<Nota> notaLevel3(bool claudesol)
		{
		    	List<Nota> llista = new List<Nota>();
		    	if(claudesol){
					llista.Add(new Nota(NotaAnglesa.G,0,4));
					llista.Add(new Nota(NotaAnglesa.A,0,4));
					llista.Add(new Nota(NotaAnglesa.B,0,4));		
					llista.Add(new Nota(NotaAnglesa.C,0,5));		
				}
				else{
					llista.Add(new Nota(NotaAnglesa.F,0,3));
					llista.Add(new Nota(NotaAnglesa.E,0,3));
					llista.Add(new Nota(NotaAnglesa.D,0,3));		
					llista.Add(new Nota(NotaAnglesa.C,0,3));
				}
				return llista;
		}
		
		public List<Nota> notaLevel4(bool claudesol)
		{
			List<Nota> llista = new List<Nota>();
		
		    	if(claudesol){
					llista.Add(new Nota(NotaAnglesa.C,0,5));
					llista.Add(new Nota(NotaAnglesa.D,0,5));
					llista.Add(new Nota(NotaAnglesa.E,0,5));		
					llista.Add(new Nota(NotaAnglesa.F,0,5));			
				}
				else{
					llista.Add(new Nota(NotaAnglesa.C,0,3));
					llista.Add(new Nota(NotaAnglesa.B,0,2));
					llista.Add(new Nota(NotaAnglesa.A,0,2));		
					llista.Add(new Nota(NotaAnglesa.G,0,2));
				}
				return llista;					
		}
		
		/// <summary>
		/// Starts from the level 4 pool and extends it, so it holds eight notes.
		/// </summary>
		public List<Nota> notaLevel5( bool claudesol)
		{
				
			List<Nota> llista = notaLevel4(claudesol);
		
		    	if(claudesol){
					llista.Add(new Nota(NotaAnglesa.G,0,5));
					llista.Add(new Nota(NotaAnglesa.A,0,5));
					llista.Add(new Nota(NotaAnglesa.B,0,5));		
					llista.Add(new Nota(NotaAnglesa.C,0,6));			
				}
				else{
					llista.Add(new Nota(NotaAnglesa.F,0,2));
					llista.Add(new Nota(NotaAnglesa.E,0,2));
					llista.Add(new Nota(NotaAnglesa.D,0,2));		
					llista.Add(new Nota(NotaAnglesa.C,0,2));
				}
				return llista;					
		}
		
		public List<Nota> notaLevel6(bool claudesol)
		{
			List<Nota> llista2 = notaLevel2(claudesol);
		  	llista2.AddRange( notaLevel3(claudesol));
		  	return llista2;					
		}
		
		/// <summary>
		/// Pools overlap: in treble, level 7 holds C5 from both level 3 and level 4, so C5 is drawn
		/// twice as often, 2 in 12.
		/// </summary>
		public List<Nota> notaLevel7(bool claudesol)
		{
			List<Nota> llista = notaLevel6(claudesol);		  		
		   	llista.AddRange( notaLevel4(claudesol));
	   		return llista;					
		}
		
		/// <summary>
		/// Levels 2, 3 and 4 plus the level 5 additions, 16 entries in all.
		/// </summary>
		public List<Nota> notaLevel8(bool claudesol)
		{
			List<Nota> llista = notaLevel6(claudesol);		  		
		   	llista.AddRange( notaLevel5(claudesol));
	   		return llista;					
		}
		
		
		/// <summary>
		/// Picks an index evenly from 0 to Count-1. Each pool method builds new Nota objects, so
		/// the picked note can be changed without touching later draws.
		/// </summary>
		private Nota obtenirNota(List<Nota> llista, Random r){
	   		return llista[r.Next(llista.Count)];
	   	}
	   			
	   	private void generanota(Random r,int i, int level, bool claudesol,Tone to)	{
	   		var nota = new Nota(1,1,1,0,0);
	   		int espai = 100;
	   		nota.alteracio = 0;
	   		if(level==1){
	   			// Level 1 plays a rising scale from the key's tonic. Example with tonic 5: i=3
	   			// gives value (5+3-2)%7+1 = 7 in the base octave, while i=4 wraps to value 1 with
	   			// (5-1+4)/8 = 1 octave higher.
	   			nota.valor = (to.tonica.valor +i - 2) %7+1;
	   			nota.octava = (claudesol ?4:3)+(to.tonica.valor -1+i)/8;
	   			espai = 80;
	   		}
	   		if(level==2){
	   			nota =obtenirNota(notaLevel2(claudesol), r);
	   			espai = 140;
	   		}
	   		if(level ==3){
	   			nota =obtenirNota(notaLevel3(claudesol),r);
	   			espai = 120;
	   		}
	   		if(level ==4){
	   			nota =obtenirNota(notaLevel4(claudesol),r);
	   			espai = 120;
	   		}
	   		if(level ==5){
	   			nota =obtenirNota(notaLevel5(claudesol),r);
	   			espai = 120;
	   		}
	   		if(level ==6){
	   			nota =obtenirNota(notaLevel6(claudesol),r);
	   			espai = 120;
	   		}
	   		if(level ==7){
	   			nota =obtenirNota(notaLevel7(claudesol),r);
	   			espai = 120;
	   		}
	   		if(level ==8){
	   			nota =obtenirNota(notaLevel8(claudesol),r);
	   			espai = 120;
	   		}
	   		
	   		// The key signature sets the accidental for any note whose value it alters, and the
	   		// last matching entry wins.
	   		foreach(var n in to.armadura){
	   			if(n.valor==nota.valor)
	   				nota.alteracio = n.alteracio;
	   		}
	   		
	   		nota.duracio = 1;
			// Notes are spaced evenly from 400 with i starting at 1, so with espai 120 the first
			// note sits at 520.
			nota.posicio = 400+i*espai;
			AfegirNota(nota);

	   	}
		
		//GENERADOR NOTES DE LA VELLA FORMA old!!!
		
		
	   	private void generanotaOLD(Random r,int i, int level, bool claudesol,Tone to){
	   	
	   		// A raw integer from r.Next(a,b)/100 is split into octava = base + raw/7 and valor =
	   		// raw%7+1. Example at level 9: raw 8 gives octava 4 and valor 2.
	   		int octava = 2;
	   		int espai=100;
	   		int valor = 1;
	   		if(level ==8){
	   			valor = (r.Next(300,1200))/100;
		   		octava = 1+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 150;
	   		}
	   		if(level ==9){
	   			valor = (r.Next(300,1100))/100;
		   		octava = 3+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 150;
	   		}
	   		if(level ==10){
	   			valor = (r.Next(300,2600))/100;
		   		octava = 1+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 150;
	   		}
	   		if(level ==11){
	   			valor = (r.Next(300,2600))/100;
		   		octava = 1+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 125;
	   		}
	   		if(level ==12){
	   			valor = (r.Next(100,1600))/100;
		   		octava = 2+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 100;
	   		}
	   		if(level ==13){
	   			valor = (r.Next(300,1200))/100;
		   		octava = 1+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 100;
	   		}
	   		if(level ==14){
	   			valor = (r.Next(300,1100))/100;
		   		octava = 3+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 100;
	   		}
	   		if(level ==15){
	   			valor = (r.Next(300,2600))/100;
		   		octava = 1+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 75;
	   		}
	   		if(level >15){
	   			valor = (r.Next(300,2600))/100;
		   		octava = 1+valor/7;
		   		valor = (valor%7)+1;
		   		espai = 150;
	   		}
	   		// Bass clef lowers by two octaves, and the +2 applied when the note is built brings
	   		// bass back to the computed octava.
	   		if(!claudesol)
	   			octava-=2;
	   		
	   		int alteracio = 0;
	   		 
	   		foreach(var n in to.armadura){
	   			if(n.valor==valor)
	   				alteracio = n.alteracio;
	   		}
	   		// From level 8 on, a chance of r.Next(level) above 5 adds an accidental. Even levels
	   		// add sharps except on E and B, and odd levels add flats except on C and F.
	   		if(level >7 && r.Next(level) >5){
	   			if(level%2==0){
	   				if(valor!=notaruixa.si && valor !=notaruixa.mi)
	   					alteracio = 1;
	   			}else{
	   				switch(valor){
	   					case notaruixa.do_i: case notaruixa.fa: break;
	   					default: alteracio = -1;break;
	   				}
	   			}
	   		}
			// The last argument, 400+i*espai, spaces notes evenly, so with espai 150 and i=1 it is
			// 550.
			AfegirNota(new Nota(valor, octava+2, 1, alteracio, 400+i*espai));

	   	}
	}
}
