/// <summary>
/// An event carrying a diamond amount fixed at construction; GetData returns the instance itself.
/// </summary>
public class DiamondAddEvent : IGameWorldEvent<DiamondAddEvent>
{
    private int amount_;

    public DiamondAddEvent(int amount)
    {
        this.amount_ = amount;
    }

    public int Amount => amount_;

    DiamondAddEvent IGameWorldEvent<DiamondAddEvent>.GetData()
    {
        return this;
    }
}
