/*
 * Languages with fixed integer codes, from Eng (0) to Spa (4).
 */
using UnityEngine;

public enum Language
{
	Eng = 0,
	Fre = 1,
	Ger = 2,
	Ita = 3,
	Spa = 4
}
