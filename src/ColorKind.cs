/*
 * Candy colours numbered 1 to 6 plus Special 10; Default and None alias Random 0.
 */
using System;

public enum ColorKind {
	Random = 0,
	Green0 = 1,
	Red1 = 2,
	Yellow2 = 3,
	Violet3 = 4,
	Orange4 = 5,
	Blue5 = 6,
	Special = 10,
	Default = Random,
	None = Random
}
