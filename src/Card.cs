/// <summary>
/// Holds one card as a suit index 0–3 and a face index, plus a board slot that stays at -1 until a
/// CardObject assigns it. The string methods defer to the Extensions lookups.
/// </summary>
public class Card
{
    public Card(int suit, int number)
    {
        Suit = suit;
        Number = number;
        BoardPosition = -1;
    }

    public int BoardPosition { get; set; }

    public int Suit { get; private set; }

    public int Number { get; private set; }

    public string SuitString()
    {
        return Suit.SuitToUnicode();
    }

    public string FaceString(bool full = false)
    {
        return Number.FaceToString(full);
    }

    public override string ToString()
    {
        return Extensions.ConcatStrings("{0}{1}", Number.FaceToString(), Suit.SuitToUnicode());
    }
}
