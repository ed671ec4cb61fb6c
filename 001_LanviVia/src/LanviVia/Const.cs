using UnityEngine;

namespace LanviVia
{
    public enum EMenu
    {
        /// <summary>
        /// UNDEFINED is explicitly -1 so it stays outside the 0-based menu range.
        /// </summary>
        UNDEFINED=-1,
        LOADING = 0,
        CHILD,
        MAIN,
    }

		
    public class Const
    {
        public const int eMAX_ICONS = 3;

        public const int eNUM_PROFILES = 3;
    }
}
