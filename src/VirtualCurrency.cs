/// <summary>
/// Holds the name, description and item id of one virtual currency; all three remain writable after
/// construction.
/// </summary>
public class VirtualCurrency
{
    public VirtualCurrency(string name, string description, string itemId)
    {
        Name = name;
        Description = description;
        ItemId = itemId;
    }

    public string Name { get; set; }
    public string Description { get; set; }
    public string ItemId { get; set; }
}
