/// <summary>
/// Pairs a price with a ruby amount; GetValue adds base and bonus rubies, so 100 base with 20 bonus
/// gives 120.
/// </summary>
public class ItemPrice
{
	public float price;
	public int baseRubies;
	public int bonusRubies;
	public int discount;
	public bool hidden;
	public bool givesNoAds;

	public ItemPrice(float price, int baseRubies)
	{
		this.price = price;
		this.baseRubies = baseRubies;
	}

	public int GetValue()
	{
		return baseRubies + bonusRubies;
	}
}
