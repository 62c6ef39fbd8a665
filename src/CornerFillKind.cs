/*
 * Corner fill choices: default, random or alternating, with fixed codes 0 to 2.
 */
using System;

public enum CornerFillKind {
	Default = 0,
	Random = 1,
	Anternation = 2
}
