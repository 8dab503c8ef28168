/*
 * Holds two app-wide constants: the int 19 named LEVELSONGS and the string fullversion.
 */
using System;

namespace PractiseMusicAnd
{
    public static class constants
    {
        public const int LEVELSONGS = 19;
        public const String fullversion = "fullversion";
    }
}
