/// <summary>
/// Slots of tapCounterList; LEFT and RIGHT are 0 and 1, the two sides sideTap reads.
/// </summary>
public enum Inputs
{
    LEFT = 0,
    RIGHT = 1,
    UP = 2,
    DOWN = 3
}
