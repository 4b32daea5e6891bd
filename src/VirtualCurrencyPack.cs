/// <summary>
/// Describes a purchasable currency pack by name, description and item id, plus the amount it
/// grants of the currency named by CurrencyId. All properties remain writable after construction.
/// </summary>
public class VirtualCurrencyPack
{
    public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyId)
    {
        Name = name;
        Description = description;
        ItemId = itemId;
        CurrencyAmount = currencyAmount;
        CurrencyId = currencyId;
    }

    public string Name { get; set; }
    public string Description { get; set; }
    public string ItemId { get; set; }
    public int CurrencyAmount { get; set; }
    public string CurrencyId { get; set; }
}
