using UnityEngine;

public enum GoldPack {
	//Равны по количеству золота в пачке.
	Pack25 = 0,
	Pack50 = 1,
	Pack100,
	Pack200,
	Pack500,
	Pack1000,
}
