public class PartnerSetup
{
	public PartnerKind partner = PartnerKind.PlaystoreAndroid;
	private PartnerConfig config;
	private PartnerKind configPartner;

	// The config of the partner set, made when first read after the partner changes. A partner with no payments and no backend
	// of its own (Nopay) has real-money purchases disabled and keeps its wealth on the device.
	public PartnerConfig currentPartnerConfig
	{
		get
		{
			if (config == null || configPartner != partner)
			{
				configPartner = partner;
				config = new PartnerConfig();
				config.realMoneyPurchaseDisabled = config.localWealth = partner == PartnerKind.Nopay;
			}
			return config;
		}
	}
}
