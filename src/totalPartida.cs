/*
 * Pairs a game number with its score and orders instances by score alone, lowest first, so sorting
 * ranks games by puntuacio; a null argument counts as lower.
 */
using System;

namespace PractiseMusicAnd
{
    public class totalPartida : IComparable
    {
        public totalPartida(int partida, int puntuacio)
        {
            this.partida = partida;
            this.puntuacio = puntuacio;
        }
        public int partida { get; set; }
        public int puntuacio { get; set; }

        public int CompareTo(object m)
        {
            if (m == null) return 1;

            totalPartida altra = m as totalPartida;


            return puntuacio.CompareTo(altra.puntuacio);


        }

    }
}
