/// <summary>
/// Payment systems selectable for purchases: Paypal or Xsolla, in declaration order.
/// </summary>
public enum DaldeRioPaymentSystem {
	Paypal,
	Xsolla,
}
