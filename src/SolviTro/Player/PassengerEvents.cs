namespace SolviTro.Player
{
    /// <summary>
    /// Outcome of pressing a drop-off button.
    /// </summary>
    public enum ActionType
    {
        NoPassengers,
        WrongType,
        DropOff
    }

    /// <summary>
    /// Handler of the bus's passenger drop-off event.
    /// </summary>
    public delegate void PassengerEvent(PassengerActionArgs args);

    /// <summary>
    /// Marks a builder of T.
    /// </summary>
    public interface IBuilder<T>
    {
    }
}
