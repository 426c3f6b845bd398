/*
 * Composes music procedurally into a 2×128-step score. Row 0 holds a bass line built from a chord
 * progression, and row 1 holds a melody picked step by step by weighted random choice; both are
 * turned into frequencies in the public freqScore. Awake fills the equal-tempered frequency table
 * and the transposed chord table, which GenerateMeasure and the harmony tests depend on. Update
 * calls GenerateMeasure whenever measureNum is changed from outside. Each call picks its settings
 * from GM.playerFloor, GM.fuel and GM.tutorialMode and fills the 64-step half chosen by
 * measureNum's parity, while prevNote carries melody continuity across steps and measures.
 */
using UnityEngine;
using System;

public class MusicGenerator : MonoBehaviour
{

	/// <summary>
	/// Pitch indices: 0 (Re) marks a rest, and each later member is one semitone above the one
	/// before, so adding 12 moves a note up an octave and the integer value indexes noteFreq
	/// directly.
	/// </summary>
	private enum Note
	{
		Re = 0,
		C1 = 1,
		c1 = 2,
		D1 = 3,
		d1 = 4,
		E1 = 5,
		F1 = 6,
		f1 = 7,
		G1 = 8,
		g1 = 9,
		A2 = 10,
		a2 = 11,
		B2 = 12,
		C2 = 13,
		c2 = 14,
		D2 = 15,
		d2 = 16,
		E2 = 17,
		F2 = 18,
		f2 = 19,
		G2 = 20,
		g2 = 21,
		A3 = 22,
		a3 = 23,
		B3 = 24,
		C3 = 25,
		c3 = 26,
		D3 = 27,
		d3 = 28,
		E3 = 29,
		F3 = 30,
		f3 = 31,
		G3 = 32,
		g3 = 33,
		A4 = 34,
		a4 = 35,
		B4 = 36,
		C4 = 37,
		c4 = 38,
		D4 = 39,
		d4 = 40,
		E4 = 41,
		F4 = 42,
		f4 = 43,
		G4 = 44,
		g4 = 45,
		A5 = 46,
		a5 = 47,
		B5 = 48,
		C5 = 49,
		c5 = 50,
		D5 = 51,
		d5 = 52,
		E5 = 53,
		F5 = 54,
		f5 = 55,
		G5 = 56,
		g5 = 57,
		A6 = 58,
		a6 = 59,
		B6 = 60
	}

	/// <summary>
	/// Pitch classes that isScaleNote accepts, indexed by (int)scale, so the row order must match
	/// the Scale enum. The empty ChordOnly row makes isScaleNote false for every note, which leaves
	/// only chord tones for the melody.
	/// </summary>
	private Note[][] scaleNote = new Note[][] {
		new Note[]{  //Major
			Note.C1,Note.D1,Note.E1,Note.F1,Note.G1,Note.A2,Note.B2
		},
		new Note[]{  //Japanese
			Note.C1,Note.D1,Note.E1,Note.G1,Note.A2
		},
		new Note[]{  //ChordOnly
		}
	};

	/// <summary>
	/// Four tones of each chord type built on C1. Awake shifts each row up 0 to 11 semitones to
	/// fill chordNote, so the row order must match the 12-member blocks of the Chord enum.
	/// </summary>
	private Note[][] chordNoteC = new Note[][] {
		new Note[]{  //C
			Note.C1,Note.E1,Note.G1,Note.C2
		},
		new Note[]{  //Cm
			Note.C1,Note.d1,Note.G1,Note.C2
		},
		new Note[]{  //C7
			Note.C1,Note.E1,Note.G1,Note.a2
		},
		new Note[]{  //CM7
			Note.C1,Note.E1,Note.G1,Note.B2
		},
		new Note[]{  //Cm7
			Note.C1,Note.d1,Note.G1,Note.a2
		},
		new Note[]{  //Csus4
			Note.C1,Note.F1,Note.G1,Note.C2
		},
		new Note[]{  //Cdim
			Note.C1,Note.d1,Note.f1,Note.C2
		},
	};
	
	/// <summary>
	/// 84 four-note chords (7 types × 12 roots), filled in Awake and indexed directly by
	/// (int)Chord. Example: Am is 12+9=21, which is the Cm row {1,4,8,13} shifted by 9 to
	/// {10,13,17,22}, i.e. A2, C2, E2, A3.
	/// </summary>
	private Note[][] chordNote = new Note[][] {
		new Note[4],  //C
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],  //Cm
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],  //C7
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],  //CM7
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],  //Cm7
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],  //Csus4
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],  //Cdim
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4],
		new Note[4]
	};

	/// <summary>
	/// Laid out as seven blocks of twelve roots in semitone order, so a chord's value is type*12 +
	/// root and matches its row in chordNote; reordering members breaks that lookup.
	/// </summary>
	private enum Chord
	{
		C,
		c,
		D,
		d,
		E,
		F,
		f,
		G,
		g,
		A,
		a,
		B,

		Cm,
		cm,
		Dm,
		dm,
		Em,
		Fm,
		fm,
		Gm,
		gm,
		Am,
		am,
		Bm,

		C7,
		c7,
		D7,
		d7,
		E7,
		F7,
		f7,
		G7,
		g7,
		A7,
		a7,
		B7,

		CM7,
		cM7,
		DM7,
		dM7,
		EM7,
		FM7,
		fM7,
		GM7,
		gM7,
		AM7,
		aM7,
		BM7,

		Cm7,
		cm7,
		Dm7,
		dm7,
		Em7,
		Fm7,
		fm7,
		Gm7,
		gm7,
		Am7,
		am7,
		Bm7,

		Csus4,
		csus4,
		Dsus4,
		dsus4,
		Esus4,
		Fsus4,
		fsus4,
		Gsus4,
		gsus4,
		Asus4,
		asus4,
		Bsus4,

		Cdim,
		cdim,
		Ddim,
		ddim,
		Edim,
		Fdim,
		fdim,
		Gdim,
		gdim,
		Adim,
		adim,
		Bdim
	}

	/// <summary>
	/// Seventeen progressions of eight chords each. GenerateMeasure gives each chord eight of the
	/// measure's 64 steps, so step i uses chord i/8.
	/// </summary>
	private Chord[][] chordPat = new Chord[][] {
		new Chord[]{  //F, C, G, Am
			Chord.F,Chord.C,Chord.G,Chord.Am,
			Chord.F,Chord.C,Chord.G,Chord.Am
		},
		new Chord[]{  //Am, F, G, C
			Chord.Am,Chord.F,Chord.G,Chord.C,
			Chord.Am,Chord.F,Chord.G,Chord.C
		},
		new Chord[]{  //Am, F, G, C, E7
			Chord.Am,Chord.F,Chord.G,Chord.C,
			Chord.Am,Chord.F,Chord.G,Chord.E7
		},
		new Chord[]{  //Am, F, G7, C, Dm7, Em7
			Chord.Am,Chord.F,Chord.G7,Chord.C,
			Chord.Am,Chord.F,Chord.Dm7,Chord.Em7
		},
		new Chord[]{  //Am, F, G, Em
			Chord.Am,Chord.F,Chord.G,Chord.Em,
			Chord.Am,Chord.F,Chord.G,Chord.Em
		},
		new Chord[]{  //FM7, G, Am
			Chord.FM7,Chord.FM7,Chord.G,Chord.G,
			Chord.Am,Chord.Am,Chord.Am,Chord.Am
		},
		new Chord[]{  //FM7, G, Am, G
			Chord.FM7,Chord.FM7,Chord.G,Chord.G,
			Chord.Am,Chord.Am,Chord.G,Chord.G
		},
		new Chord[]{  //FM7, G, C
			Chord.FM7,Chord.FM7,Chord.G,Chord.G,
			Chord.C,Chord.C,Chord.C,Chord.C
		},
		new Chord[]{  //FM7, G, Em, Am
			Chord.FM7,Chord.FM7,Chord.G,Chord.G,
			Chord.Em,Chord.Em,Chord.Am,Chord.Am
		},
		new Chord[]{  //Am, Em, F, C
			Chord.Am,Chord.Em,Chord.F,Chord.C,
			Chord.Dm,Chord.Am,Chord.B7,Chord.E7
		},
		new Chord[]{  //Am, Em, F, C2
			Chord.Am,Chord.Em,Chord.F,Chord.C,
			Chord.Dm,Chord.Am,Chord.E7,Chord.Am
		},
		new Chord[]{  //Am, G, F, Em
			Chord.Am,Chord.G,Chord.F,Chord.Em,
			Chord.Dm7,Chord.C,Chord.B7,Chord.E7
		},
		new Chord[]{  //Am, G, F, Em2
			Chord.Am,Chord.G,Chord.F,Chord.Em,
			Chord.Dm7,Chord.C,Chord.E7,Chord.Am
		},
		new Chord[]{  //FM7, G, Asus4, Am
			Chord.FM7,Chord.G,Chord.Asus4,Chord.Am,
			Chord.Dm,Chord.Em,Chord.Asus4,Chord.Am
		},
		new Chord[]{  //FM7, G, Asus4, Am
			Chord.FM7,Chord.G,Chord.Asus4,Chord.Am,
			Chord.FM7,Chord.G,Chord.Asus4,Chord.Am
		},
		new Chord[]{  //FM7, G, Em7, Am7
			Chord.FM7,Chord.G,Chord.Em7,Chord.Am7,
			Chord.FM7,Chord.G,Chord.C,Chord.C7
		},
		new Chord[]{  //FM7, G, Em7, Am7
			Chord.FM7,Chord.G,Chord.Em7,Chord.Am7,
			Chord.FM7,Chord.G,Chord.Asus4,Chord.Am
		}
	};
	
	/// <summary>
	/// Bass octave shift per progression, one entry per chord of the matching chordPat row (12
	/// raises that chord's bass an octave). It needs the same row count as chordPat, since both are
	/// indexed by chordPatNum.
	/// </summary>
	private int[][] baseOctave = new int[][]{
		new int[8],
		new int[]{0, 0, 0, 12, 0, 0, 0, 12},
		new int[]{0, 0, 0, 12, 0, 0, 0, 0},
		new int[]{0, 0, 0, 12, 0, 0, 0, 0},
		new int[8],
		new int[8],
		new int[8],
		new int[]{0, 0, 0, 0, 12, 12, 12, 12},
		new int[8],
		new int[8],
		new int[8],
		new int[8],
		new int[8],
		new int[8],
		new int[8],
		new int[]{0, 0, 0, 0, 0, 0, 12, 12},
		new int[8]
	};

	/// <summary>
	/// Onset weights for each of 64 steps, one row per rhythmPatNum. GenerateMeasure multiplies
	/// them by noteProb, so they are relative: with noteProb 8, 1f becomes 8 (a certain onset) and
	/// 0.01f becomes 0.08.
	/// </summary>
	private float[][] rhythmPat = new float[][]{
		new float[]{
			1f, 0f, 0.2f, 1f, 0f, 0.2f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f,
			1f, 0f, 0.2f, 1f, 0f, 0.2f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f,
			1f, 0f, 0.2f, 1f, 0f, 0.2f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f,
			1f, 0f, 0.2f, 1f, 0f, 0.2f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f
		},
		new float[]{
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f
		},
		new float[]{
			1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f,
			1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f,
			1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f,
			1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f
		},
		new float[]{
			0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f,
			0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f,
			0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f,
			0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f, 0.01f, 0.01f, 1f, 0.01f, 1f, 0.01f, 0.02f, 0f
		},
		new float[]{
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f,
			1f, 0.01f, 0.02f, 0.01f, 0.08f, 0.01f, 0.02f, 0.01f
		}
	};

	/// <summary>
	/// GenerateMeasure overwrites these settings, along with lowLimit, highLimit, key and scale, at
	/// the start of every call, so inspector values only matter before the first measure is
	/// generated.
	/// </summary>
	public int chordPatNum = 7;
	public int baseRhythmPatNum = 1;
	public int rhythmPatNum = 1;
	/// <summary>
	/// Multiplier on rhythmPat values; any product of 1 or more makes an onset certain.
	/// </summary>
	public int noteProb = 1;
	/// <summary>
	/// Exponent on the closeness weight in melody choice; higher values favour small intervals more
	/// strongly.
	/// </summary>
	public int stability = 3;
	public int minNoteLength = 1;
	public int maxNoteLength = 2;
	/// <summary>
	/// Inclusive melody pitch range. lowLimit is also prevNote's starting value in Awake.
	/// </summary>
	Note lowLimit = Note.C3;
	Note highLimit = Note.G4;
	public bool wahwah = false;

	/// <summary>
	/// Note indices per track (row 0 bass, row 1 melody) over two 64-step halves; GenerateMeasure
	/// writes one half per call. Initially the bass plays A2 on every fourth step and the melody is
	/// all rests, since Re is 0.
	/// </summary>
	private Note[,] score = CreateInitialScore ();
	[NonSerialized]
	public double[,] freqScore = new double[2,128];
	[NonSerialized]
	public int measureNum = 0;
	/// <summary>
	/// Last measureNum seen by Update, used to detect a change.
	/// </summary>
	private int measureNumBuffer = 0;
	/// <summary>
	/// Frequency for each Note index 0 to 60, filled in Awake.
	/// </summary>
	private double[] noteFreq = new double[61];
	/// <summary>
	/// Last non-rest melody note. It steers the closeness weights, the Cont hold and the
	/// passing-tone rule, and it persists between measures.
	/// </summary>
	private Note prevNote;
	/// <summary>
	/// Overwritten every frame in Update from GM.playerFloor.
	/// </summary>
	public int tempo = 240;
	/// <summary>
	/// Semitone shift, 0 to 11, that setFreqScore adds to every non-rest note.
	/// </summary>
	public Key key;
	public enum Key
	{
		C,
		c, 
		D,
		d,
		E,
		F,
		f,
		G,
		g,
		A,
		a,
		B
	}
	[NonSerialized]
	public float pitchBend = 1f;
	public Scale scale;
	/// <summary>
	/// Melody state per step: Note starts a new pitch, Cont holds the previous pitch, Rest is
	/// silent.
	/// </summary>
	private enum Rhythm
	{
		Note,
		Cont,
		Rest
	}
	public enum Scale
	{
		Major,
		Japanese,
		ChordOnly
	}

	public float[] pl;

	/// <summary>
	/// Builds the score used before the first GenerateMeasure; it is static because it runs from a
	/// field initializer, which cannot call instance methods.
	/// </summary>
	private static Note[,] CreateInitialScore ()
	{
		Note[,] initialScore = new Note[2,128];
		for (int i = 0; i < 128; i += 4) {
			initialScore[0,i] = Note.A2;
		}
		return initialScore;
	}

	void Awake ()
	{
		// Equal temperament: each semitone is a factor of 2^(1/12), about 1.0595, computed in
		// float precision.
		double mul = Mathf.Pow(2f, 1f / 12f);
		// Index 34 is anchored at 440; the first loop fills 35 to 60 upward and the second fills
		// 33 down to 0.
		noteFreq[0+34] = 440.0;
		for (int i = 35; i < 35+26; i++) {
			noteFreq[i] = noteFreq[i-1] * mul;
		}
		for (int i = 33; i >= 0; i--) {
			noteFreq[i] = noteFreq[i+1] / mul;
		}
		// Index 0 is a rest, so it gets frequency 0 instead of the value the downward loop left
		// there.
		noteFreq[0] = 0.0;

		// Copies each C-rooted chord type into twelve transpositions: type i with root shift j
		// goes to row i*12+j. This must run before GenerateMeasure, isHarmonic or isNextToChord
		// read chordNote.
		for (int i = 0; i < chordNoteC.Length; i++) {
			for (int j = 0; j < 12; j++) {
				for (int k = 0; k < 4; k++) {
					chordNote[i*12+j][k] = (Note)((int)chordNoteC[i][k]+j);
				}
			}
		}

		// Converts the initial score so freqScore is valid before any measure is generated.
		setFreqScore ();
		prevNote = lowLimit;
	}

	private float timer;

	void Update ()
	{
		// Running time that drives the vibrato phase.
		timer += Time.deltaTime;
		tempo = 360 + GM.playerFloor;

		if (GM.teslaAttacking) {
			wahwah = true;
		} else {
			wahwah = false;
		}
		// Generation runs only on the frame measureNum changes, and the buffer is updated
		// afterwards, so each change triggers exactly one measure.
		if (measureNum != measureNumBuffer) {	// if changed
			GenerateMeasure ();
		}
		measureNumBuffer = measureNum;

		if (wahwah) {
			// Vibrato of ±2% at 30 radians per second of timer, about one cycle every 0.21 s.
			pitchBend = 1f + Mathf.Sin (timer * 30f) * 0.02f;
		} else {
			pitchBend = 1f;
		}
	}

	/// <summary>
	/// Regenerates one 64-step measure for both tracks. It chooses settings from game state, builds
	/// the bass (paceScore) from the chord progression, rolls a rhythm and picks melody pitches,
	/// then stores both into the half of score selected by measureNum and refreshes freqScore.
	/// </summary>
	public void GenerateMeasure ()
	{
		if (GM.tutorialMode) {
			chordPatNum = 0;
			rhythmPatNum = 0;
			baseRhythmPatNum = 0;

			noteProb = 1;
			scale = MusicGenerator.Scale.ChordOnly;
			minNoteLength = 1;
			maxNoteLength = 1;
			lowLimit = MusicGenerator.Note.E3;
			highLimit = MusicGenerator.Note.C5;
			key = MusicGenerator.Key.C;
			stability = 3;
		} else if (GM.playerFloor <= 63) {
			// Random.Range with ints excludes the upper bound, so this picks progression 1 to 4;
			// the other floor bands use 5–8, 9–12 and 13–16.
			chordPatNum = UnityEngine.Random.Range (1, 5);
			rhythmPatNum = 1;
			baseRhythmPatNum = 1;
			// Rhythm density rises as fuel drops: fuel 64 or more gives 8, fuel 40 gives 12+8 =
			// 20, and fuel 0 gives 32+8 = 40.
			noteProb = Mathf.Max(Mathf.RoundToInt((64f - GM.fuel) / 2f), 0) + 8;
			scale = MusicGenerator.Scale.Major;
			minNoteLength = 1;
			maxNoteLength = 2;
			lowLimit = MusicGenerator.Note.E3;
			highLimit = MusicGenerator.Note.C5;
			key = MusicGenerator.Key.C;
			stability = 3;
		} else if (GM.playerFloor <= 127) {
			chordPatNum = UnityEngine.Random.Range (5, 9);
			rhythmPatNum = 2;
			baseRhythmPatNum = 2;
			noteProb = Mathf.Max(Mathf.RoundToInt((64f - GM.fuel) / 2f), 0) + 8;
			scale = MusicGenerator.Scale.Japanese;
			minNoteLength = 1;
			maxNoteLength = 1;
			lowLimit = MusicGenerator.Note.E3;
			highLimit = MusicGenerator.Note.C5;
			key = MusicGenerator.Key.c;
			stability = 3;
		} else if (GM.playerFloor <= 191) {
			chordPatNum = UnityEngine.Random.Range (9, 13);
			rhythmPatNum = 3;
			baseRhythmPatNum = 3;
			noteProb = Mathf.Max(Mathf.RoundToInt((64f - GM.fuel) / 2f), 0) + 8;
			scale = MusicGenerator.Scale.Major;
			minNoteLength = 1;
			maxNoteLength = 2;
			lowLimit = MusicGenerator.Note.D3;
			highLimit = MusicGenerator.Note.B5;
			key = MusicGenerator.Key.D;
			stability = 4;
		} else {
			chordPatNum = UnityEngine.Random.Range (13, 17);
			rhythmPatNum = 4;
			baseRhythmPatNum = 4;
			noteProb = Mathf.Max(Mathf.RoundToInt((64f - GM.fuel) / 2f), 0) + 8;
			scale = MusicGenerator.Scale.ChordOnly;
			minNoteLength = 2;
			maxNoteLength = 2;
			lowLimit = MusicGenerator.Note.D3;
			highLimit = MusicGenerator.Note.B5;
			key = MusicGenerator.Key.d;
			stability = 3;
		}

		// paceScore is replaced by one of the literal arrays below when baseRhythmPatNum is 0 to
		// 4; otherwise it stays all rests.
		Note[] paceScore = new Note[64];
		Note[] scoreRaw = new Note[64];
		Note[][] baseChord = new Note[][] {
			new Note[4],
			new Note[4],
			new Note[4],
			new Note[4],
			new Note[4],
			new Note[4],
			new Note[4],
			new Note[4]
		};

		//baseChordRaw ---------//
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 4; j++) {
				// Bass tones for each of the eight chords: chord tones plus this progression's
				// octave shift. Example: in progression 7, chord 4 is C (1,5,8,13), shifted by 12
				// to (13,17,20,25).
				baseChord[i][j] = (Note)((int)chordNote[(int)chordPat[chordPatNum][i]][j] + baseOctave[chordPatNum][i]);
			}
		}
		//---------//

		//baseChord --------//
		if (baseRhythmPatNum == 0) {
			// Each pattern gives eight steps per chord. Entries [0] to [3] are the chord's tones
			// in chordNoteC order, and Re leaves a step silent; this pattern holds the lowest tone
			// for four steps, then rests four.
			paceScore = new Note[]{
				baseChord[0][0],baseChord[0][0],baseChord[0][0],baseChord[0][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[1][0],baseChord[1][0],baseChord[1][0],baseChord[1][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[2][0],baseChord[2][0],baseChord[2][0],baseChord[2][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[3][0],baseChord[3][0],baseChord[3][0],baseChord[3][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[4][0],baseChord[4][0],baseChord[4][0],baseChord[4][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[5][0],baseChord[5][0],baseChord[5][0],baseChord[5][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[6][0],baseChord[6][0],baseChord[6][0],baseChord[6][0],Note.Re,Note.Re,Note.Re,Note.Re,
				baseChord[7][0],baseChord[7][0],baseChord[7][0],baseChord[7][0],Note.Re,Note.Re,Note.Re,Note.Re
			};
		} else if (baseRhythmPatNum == 1) {
			// Lowest tone and third tone [2] alternate on even steps.
			paceScore = new Note[]{
				baseChord[0][0],Note.Re,baseChord[0][2],Note.Re,baseChord[0][0],Note.Re,baseChord[0][2],Note.Re,
				baseChord[1][0],Note.Re,baseChord[1][2],Note.Re,baseChord[1][0],Note.Re,baseChord[1][2],Note.Re,
				baseChord[2][0],Note.Re,baseChord[2][2],Note.Re,baseChord[2][0],Note.Re,baseChord[2][2],Note.Re,
				baseChord[3][0],Note.Re,baseChord[3][2],Note.Re,baseChord[3][0],Note.Re,baseChord[3][2],Note.Re,
				baseChord[4][0],Note.Re,baseChord[4][2],Note.Re,baseChord[4][0],Note.Re,baseChord[4][2],Note.Re,
				baseChord[5][0],Note.Re,baseChord[5][2],Note.Re,baseChord[5][0],Note.Re,baseChord[5][2],Note.Re,
				baseChord[6][0],Note.Re,baseChord[6][2],Note.Re,baseChord[6][0],Note.Re,baseChord[6][2],Note.Re,
				baseChord[7][0],Note.Re,baseChord[7][2],Note.Re,baseChord[7][0],Note.Re,baseChord[7][2],Note.Re
			};
		} else if (baseRhythmPatNum == 2) {
			paceScore = new Note[]{
				baseChord[0][0],Note.Re,baseChord[0][2],baseChord[0][0],Note.Re,baseChord[0][0],baseChord[0][2],Note.Re,
				baseChord[1][0],Note.Re,baseChord[1][2],baseChord[1][0],Note.Re,baseChord[1][0],baseChord[1][2],Note.Re,
				baseChord[2][0],Note.Re,baseChord[2][2],baseChord[2][0],Note.Re,baseChord[2][0],baseChord[2][2],Note.Re,
				baseChord[3][0],Note.Re,baseChord[3][2],baseChord[3][0],Note.Re,baseChord[3][0],baseChord[3][2],Note.Re,
				baseChord[4][0],Note.Re,baseChord[4][2],baseChord[4][0],Note.Re,baseChord[4][0],baseChord[4][2],Note.Re,
				baseChord[5][0],Note.Re,baseChord[5][2],baseChord[5][0],Note.Re,baseChord[5][0],baseChord[5][2],Note.Re,
				baseChord[6][0],Note.Re,baseChord[6][2],baseChord[6][0],Note.Re,baseChord[6][0],baseChord[6][2],Note.Re,
				baseChord[7][0],Note.Re,baseChord[7][2],baseChord[7][0],Note.Re,baseChord[7][0],baseChord[7][2],Note.Re
			};
		} else if (baseRhythmPatNum == 3) {
			// Even steps cycle tones [0], [2], [1], [2] of the chord.
			paceScore = new Note[]{
				baseChord[0][0],Note.Re,baseChord[0][2],Note.Re,baseChord[0][1],Note.Re,baseChord[0][2],Note.Re,
				baseChord[1][0],Note.Re,baseChord[1][2],Note.Re,baseChord[1][1],Note.Re,baseChord[1][2],Note.Re,
				baseChord[2][0],Note.Re,baseChord[2][2],Note.Re,baseChord[2][1],Note.Re,baseChord[2][2],Note.Re,
				baseChord[3][0],Note.Re,baseChord[3][2],Note.Re,baseChord[3][1],Note.Re,baseChord[3][2],Note.Re,
				baseChord[4][0],Note.Re,baseChord[4][2],Note.Re,baseChord[4][1],Note.Re,baseChord[4][2],Note.Re,
				baseChord[5][0],Note.Re,baseChord[5][2],Note.Re,baseChord[5][1],Note.Re,baseChord[5][2],Note.Re,
				baseChord[6][0],Note.Re,baseChord[6][2],Note.Re,baseChord[6][1],Note.Re,baseChord[6][2],Note.Re,
				baseChord[7][0],Note.Re,baseChord[7][2],Note.Re,baseChord[7][1],Note.Re,baseChord[7][2],Note.Re
			};
		} else if (baseRhythmPatNum == 4) {
			// Arpeggio of all four chord tones on even steps.
			paceScore = new Note[]{
				baseChord[0][0],Note.Re,baseChord[0][1],Note.Re,baseChord[0][2],Note.Re,baseChord[0][3],Note.Re,
				baseChord[1][0],Note.Re,baseChord[1][1],Note.Re,baseChord[1][2],Note.Re,baseChord[1][3],Note.Re,
				baseChord[2][0],Note.Re,baseChord[2][1],Note.Re,baseChord[2][2],Note.Re,baseChord[2][3],Note.Re,
				baseChord[3][0],Note.Re,baseChord[3][1],Note.Re,baseChord[3][2],Note.Re,baseChord[3][3],Note.Re,
				baseChord[4][0],Note.Re,baseChord[4][1],Note.Re,baseChord[4][2],Note.Re,baseChord[4][3],Note.Re,
				baseChord[5][0],Note.Re,baseChord[5][1],Note.Re,baseChord[5][2],Note.Re,baseChord[5][3],Note.Re,
				baseChord[6][0],Note.Re,baseChord[6][1],Note.Re,baseChord[6][2],Note.Re,baseChord[6][3],Note.Re,
				baseChord[7][0],Note.Re,baseChord[7][1],Note.Re,baseChord[7][2],Note.Re,baseChord[7][3],Note.Re
			};
		}

		//---------//
		Rhythm[] rhythm = new Rhythm[64];
		float[] rhythmProb = new float[64];
		for (int i = 0; i < 64; i++) {
			rhythm[i] = Rhythm.Rest;
			// Onset chance per step is the rhythm pattern value times the int field noteProb.
			rhythmProb[i] = rhythmPat[rhythmPatNum][i] * noteProb;
		}

		//guitar rhythm
		for (int i = 0; i < 64; i++) {
			// Random.value can reach 1, so steps whose chance is 1 or more always get an onset.
			if (UnityEngine.Random.value <= rhythmProb[i]) {
				rhythm[i] = Rhythm.Note;
				// Length is drawn from minNoteLength to maxNoteLength inclusive. The following
				// steps become Cont, clipped at step 63, and a later successful roll can turn one
				// of them back into Note.
				int noteLength = UnityEngine.Random.Range(minNoteLength,maxNoteLength+1);
				if (noteLength > 1) {
					for (int j = 1; j < noteLength; j++) {
						if (i + j < 64) {
							rhythm[i+j] = Rhythm.Cont;
						}
					}
				}
			}
		}
		if (rhythm[0] == Rhythm.Cont) {
			rhythm[0] = Rhythm.Rest;
		}

		// Outside the tutorial, the first 16 steps of rhythm are copied into steps 16–31 and
		// 32–47, so only the last 16 steps keep their own rolls.
		if (!GM.tutorialMode) {
			for (int i = 0; i < 16; i++) {
				rhythm[i+16] = rhythm[i];
				rhythm[i+32] = rhythm[i];
			}
		}

		for (int i = 0; i < 64; i++) {
			int avoidChordNum;
			// Step i falls under chord i/8 of the progression; for example, step 37 uses chord 4.
			if (i < 8) {
				avoidChordNum = 0;
			} else if (i < 16) {
				avoidChordNum = 1;
			} else if (i < 24) {
				avoidChordNum = 2;
			} else if (i < 32) {
				avoidChordNum = 3;
			} else if (i < 40) {
				avoidChordNum = 4;
			} else if (i < 48) {
				avoidChordNum = 5;
			} else if (i < 56) {
				avoidChordNum = 6;
			} else {
				avoidChordNum = 7;
			}
			Chord avoidChord = chordPat[chordPatNum][avoidChordNum];
			// Weight per pitch for this step, indexed by Note value; this local hides the int
			// field noteProb inside the loop.
			float[] noteProb = new float[61];

			// For an onset, once the weights are built, the rest slot and the previous pitch are
			// zeroed so the melody moves. If no pitch keeps any weight, Choose returns 0 and the
			// step becomes a rest.
			if (rhythm[i] == Rhythm.Note) {
				for (int j = 0; j < noteProb.Length; j++) {
					noteProb[j] = 0f;
					// Chord tones get weight 1, except under Japanese, where they must also be in
					// the scale.
					if (isHarmonic((Note)j, avoidChord)) {
						if (scale == MusicGenerator.Scale.Major || scale == MusicGenerator.Scale.ChordOnly) {
							noteProb[j] = 1f;
						} else if (isScaleNote((Note)j)) {
							noteProb[j] = 1f;
						}
					} else if (isScaleNote((Note)j)) {
						// Non-chord scale tones act as passing notes. They are allowed only off
						// the beat (i not a multiple of 4), only right after a chord tone, and
						// never a semitone from a chord tone.
						if (i % 4 == 0 || !isHarmonic(prevNote, avoidChord)) {
							noteProb[j] = 0f;
						} else {
							noteProb[j] = 1f;
							if (isNextToChord((Note)j, avoidChord)) {
								noteProb[j] = 0f;
							}
						}
					}
					// Range limits apply after the harmony rules, so pitches outside
					// lowLimit..highLimit always end at 0.
					if (j < (int)lowLimit || (int)highLimit < j) {
						noteProb[j] = 0f;
					}

					// Favours small leaps: with stability 3, a move of 2 semitones weighs 10^3 =
					// 1000, a move of 7 weighs 5^3 = 125, and a move of 12 or more weighs 1.
					int closeness = 12 - Mathf.Abs(j - (int)prevNote);
					if (closeness <= 0) {
						closeness = 1;
					}
					noteProb[j] *= Mathf.Pow(closeness, stability);
				}
				//Rest
				noteProb[0] = 0f;

				//turn note
				noteProb[(int)prevNote] = 0f;

			} else {
				for (int j = 0; j < noteProb.Length; j++) {
					noteProb[j] = 0f;
				}
				// Rest forces index 0 and Cont forces the previous pitch, so a held note appears
				// as the same pitch in consecutive steps.
				if (rhythm[i] == Rhythm.Rest) {
					noteProb[0] = 1f;
				} else {
					noteProb[(int)prevNote] = 1f;
				}
			}
			// pl refers to this step's weight array; after the loop it holds the last step's
			// weights.
			pl = noteProb;
			scoreRaw[i] = (Note)Choose (noteProb);
			// Rests leave prevNote as it was, so the next choice is measured from the last sounded
			// pitch.
			if ((int)scoreRaw[i] != 0) {
				prevNote = scoreRaw[i];
			}
		}

		// Even measures fill steps 0–63 and odd measures fill 64–127, so the other half keeps the
		// previous measure.
		if (measureNum % 2 == 0) {
			for (int i = 0; i < 64; i++) {
				score[0,i] = paceScore[i];
				score[1,i] = scoreRaw[i];
			}
		} else {
			for (int i = 0; i < 64; i++) {
				score[0,i+64] = paceScore[i];
				score[1,i+64] = scoreRaw[i];
			}
		}

		// All 128 steps are converted with the current key, including the half written by the
		// previous call.
		setFreqScore ();
	}

	/// <summary>
	/// Looks up the frequency for every score step, adding key only to non-rest notes so rests stay
	/// at index 0 (frequency 0). Note plus key must stay within 0–60, the bounds of noteFreq; for
	/// example, melody B5 (48) in key d (3) reads index 51.
	/// </summary>
	private void setFreqScore ()
	{
		for (int i = 0; i < 128; i++) {
			if ((int)score[0,i] != 0) {
				freqScore[0,i] = noteFreq[(int)score[0,i] + (int)key];
			} else {
				freqScore[0,i] = noteFreq[(int)score[0,i]];
			}
			if ((int)score[1,i] != 0) {
				freqScore[1,i] = noteFreq[(int)score[1,i] + (int)key];
			} else {
				freqScore[1,i] = noteFreq[(int)score[1,i]];
			}
		}
	}

	/// <summary>
	/// Weighted random pick: scales a uniform value by the total weight, then walks the array
	/// subtracting weights until the value falls inside one. Example: weights {0, 2, 6} total 8; a
	/// roll of 0.5 gives rd 4, which passes index 1 (4-2=2) and lands on index 2 because 2 &lt; 6.
	/// </summary>
	private int Choose (float[] p)
	{
		float total = 0;
		foreach (float i in p) {
			total += i;
		}
		float rd = UnityEngine.Random.value * total;

		for (int i = 0; i < p.Length; i++) {
			if (rd < p [i]) {
				return i;
			} else {
				rd -= p [i];
			}
		}
		// Reached when all weights are zero (rd 0 never satisfies rd < 0) or when rounding leaves
		// rd at or past the last weight; either way the result is index 0, a rest.
		return 0;
	}


	
	/// <summary>
	/// True when the note shares a pitch class with any of the chord's four tones, in any octave; a
	/// negative remainder is still 0 when the difference is a multiple of 12.
	/// </summary>
	bool isHarmonic (Note note, Chord chord)
	{
		for (int i = 0; i < chordNote [(int)chord].Length; i++) {
			if (((int)note - (int)chordNote [(int)chord] [i]) % 12 == 0) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same pitch-class test against the current scale's row in scaleNote; always false for
	/// ChordOnly.
	/// </summary>
	bool isScaleNote (Note note)
	{
		for (int i = 0; i < scaleNote [(int)scale].Length; i++) {
			if (((int)note - (int)scaleNote [(int)scale] [i]) % 12 == 0) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when the note is one semitone above or below a chord tone's pitch class; the added 12
	/// keeps the remainder non-negative for notes no more than 12 below the tone.
	/// </summary>
	bool isNextToChord (Note note, Chord chord)
	{
		for (int i = 0; i < chordNote [(int)chord].Length; i++) {
			int distance = (12 + (int)note - (int)chordNote [(int)chord] [i]) % 12;
			if (distance == 1 || distance == 11) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Semitone interval from the chord's first tone up to the note's pitch class. Example: E1 (5)
	/// against Am, whose first tone is A2 (10), gives (12+5-10)%12 = 7.
	/// </summary>
	int keyDistance (Note note, Chord chord)
	{
		return (12 + (int)note - (int)chordNote [(int)chord] [0]) % 12;
	}
}
