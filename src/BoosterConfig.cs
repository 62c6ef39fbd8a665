/// <summary>
/// Plain public pair of a price and a count, set by the constructor.
/// </summary>
public class BoosterConfig
{
	public int price;
	public int count;

	public BoosterConfig(int price, int count)
	{
		this.price = price;
		this.count = count;
	}
}
