using UnityEngine;

namespace LanviVia {
//------------------------------------------------
// Line Handler use to handle column lines element
// (the vertical walls; the setup is described in CGuiRowLineHandlder.cs)

[AddComponentMenu("Minigames/SplitObjects/ColLineHandler")]
public class CGuiColLineHandlder : CGuiWallLineHandlder {
}
}
