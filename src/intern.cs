/*
 * Declares the app's shared enums, such as the Fase values, practice types, note names, scale
 * types and edition, plus the ClauTo struct and integer note constants.
 */
using Microsoft.Xna.Framework.Input;

namespace PractiseMusicAnd
{
    public enum Fase
    {
        inici,
        triaNivell,
        joc,
        guanya,
        perd,
        credits,
        freeplay,
        stadistiques,
        stadis2,
        play,
        song,
        song2,
        song3,
        practicarsong,
        info,
        selectTone,
        selectSongPack,
        selectCleff,
        escales,
        guanyaEscales,
        perdEscales,
        dictat,
        selectEscales,
        messageBox,
        ajudaNotes,
        ajudaEscale
    }
    public enum TipusDePractica
    {
        reading,
        song, 
        dictation,
        scales
    }
    /// <summary>
    /// NotaAnglesa and NotaLlatina list the same seven notes in the same order, so one maps to the
    /// other by ordinal: C and Do are both 0.
    /// </summary>
    public enum NotaAnglesa { C, D, E, F, G, A, B};
    public enum NotaLlatina { Do, Re, Mi, Fa, Sol, La, Si };
    public enum Status { ok, ko, none };
    public enum TipusEscala { Major,
        Minor,
        PentatonicaMajor,
        PentatonicaMenor,
        Blues};
    public enum Edition { Full, Free };
    struct ClauTo { public bool Claudesol; public Tone To; };
    /// <summary>
    /// The seven note names as Nota.valor holds them, from do (C) = 1 to si (B) = 7.
    /// </summary>
    public static class notaruixa
    {
        /// <summary>
        /// These values sit one above the NotaAnglesa ordinals: C is 0 there, while do_i is 1 here.
        /// </summary>
        public const int do_i = 1, re = 2, mi = 3, fa = 4, sol = 5, la = 6, si = 7;
    }
}
