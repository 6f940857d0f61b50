namespace SolviTro.Environment
{
    /// <summary>
    /// Passenger and bus stop colours. The colours are numbered 1 to 4, as the prefab names
    /// (Passenger1, BusStop1), the tags ("Passenger 1") and the HUD slots count them.
    /// </summary>
    public enum PassengerType
    {
        NONE = 0,
        Purple = 1,
        Yellow = 2,
        Green = 3,
        Orange = 4
    }
}
