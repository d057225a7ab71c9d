/// <summary>
/// An event carrying a coin amount; GetData returns this same instance as its payload.
/// </summary>
public class CoinAddEvent : IGameWorldEvent<CoinAddEvent>
{
    private int amount_;

    public CoinAddEvent(int amount)
    {
        this.amount_ = amount;
    }

    public int Amount => amount_;

    CoinAddEvent IGameWorldEvent<CoinAddEvent>.GetData()
    {
        return this;
    }
}
