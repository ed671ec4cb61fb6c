/*
 * Tile placement enums: a placement-function selector, plus bit-flag sets for border sides, street
 * ends and flip or rotation, whose combined members are unions of the single bits.
 */
using UnityEngine;

public enum tk2dTileInfoPlaceFunc : int
{
	PLACEFUNC_NONE,
	PLACEFUNC_RANDOM,
	PLACEFUNC_STREET,
	PLACEFUNC_BORDER,
	/// <summary>
	/// PLACEFUNC_COUNT equals 4, the number of members above it; PLACEFUNC_ERROR follows with 5.
	/// </summary>
	PLACEFUNC_COUNT,
	PLACEFUNC_ERROR
};

public enum tk2dTileInfoTypeBorder : int
{
	BORDER_NONE = 0 << 0,

	/// <summary>
	/// Each side takes one bit (L 1, R 2, U 4, D 8), so BORDER_UR is 4|2 = 6 and BORDER_DURL is 15.
	/// </summary>
	BORDER_L = 1 << 0,
	BORDER_R = 1 << 1,
	BORDER_LR = BORDER_L | BORDER_R,

	BORDER_U = 1 << 2,
	BORDER_UL = BORDER_U | BORDER_L,
	BORDER_UR = BORDER_U | BORDER_R,
	BORDER_URL = BORDER_U | BORDER_R | BORDER_L,

	BORDER_D = 1 << 3,
	BORDER_DL = BORDER_D | BORDER_L,
	BORDER_DR = BORDER_D | BORDER_R,
	BORDER_DRL = BORDER_D | BORDER_R | BORDER_L,
	BORDER_DU = BORDER_D | BORDER_U,
	BORDER_DUL = BORDER_D | BORDER_U | BORDER_L,
	BORDER_DUR = BORDER_D | BORDER_U | BORDER_R,
	BORDER_DURL = BORDER_D | BORDER_U | BORDER_R | BORDER_L
};

public enum tk2dTileInfoTypeStreet : int
{
	STREET_NONE = 0 << 0,

	/// <summary>
	/// The end bits are R 1, L 2, D 4 and U 8, so every combination falls between 0 and 15.
	/// </summary>
	STREET_END_L = 1 << 1,
	STREET_END_R = 1 << 0,
	STREET_LR = 3,

	STREET_END_U = 1 << 3,
	STREET_UL = 5,
	STREET_UR = 6,
	STREET_URL = 7,

	STREET_END_D = 1 << 2,
	STREET_DL = 9,
	STREET_DR = 10,
	STREET_DRL = 11,
	STREET_DU = 12,
	STREET_DUL = 13,
	STREET_DUR = 14,
	STREET_DURL = 15
};

public enum tk2dTileOrientation : int
{
	NONE = 0,

	/// <summary>
	/// Flips use bits 0 and 1 and rotations use bits 2 and 3; ROT00 is 0, so ROT00H equals FLIPH
	/// (1) and ROT90HV is 1|2|4 = 7.
	/// </summary>
	FLIPH = 1 << 0,
	FLIPV = 1 << 1,
	FLIPVH = FLIPV | FLIPH,
	FLIPHV = FLIPH | FLIPV,

	ROT00 = 0,
	ROT90 = 1 << 2,
	ROT180 = 1 << 3,
	ROT270 = ROT90 | ROT180,

	ROT00H = FLIPH | ROT00,
	ROT90H = ROT90 | FLIPH,
	ROT180H = FLIPH | ROT180,
	ROT270H = ROT270 | FLIPH,

	ROT00V = FLIPV | ROT00,
	ROT90V = ROT90 | FLIPV,
	ROT180V = FLIPH,
	ROT270V = ROT270 | FLIPV,

	ROT00HV = FLIPH | FLIPV | ROT00,
	ROT90HV = FLIPH | FLIPV | ROT90,
	ROT180HV = FLIPH | FLIPV | ROT180,
	ROT270HV = FLIPH | FLIPV | ROT270,

	ROT00VH = FLIPV | FLIPH | ROT00,
	ROT90VH = FLIPV | FLIPH | ROT90,
	ROT180VH = FLIPV | FLIPH | ROT180,
	ROT270VH = FLIPV | FLIPH | ROT270
};
