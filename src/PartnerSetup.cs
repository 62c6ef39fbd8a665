public class PartnerSetup
{
	public PartnerKind partner = PartnerKind.PlaystoreAndroid;
	public PartnerConfig currentPartnerConfig = new PartnerConfig();
}
