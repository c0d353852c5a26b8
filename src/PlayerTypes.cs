/// <summary>
/// Four player slots; the values 0–3 form the P0–P3 input and label prefixes.
/// </summary>
public enum PlayerTypes
{
    Player1 = 0,
    Player2,
    Player3,
    Player4
}
