/*
 * Holds two shared compile-time integer constants, each set to three.
 */
using UnityEngine;

namespace LanviVia
{

		
    public class Const
    {
        public const int eMAX_ICONS = 3;

        public const int eNUM_PROFILES = 3;
    }
}
