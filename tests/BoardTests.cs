/*
 * Checks for both deck sizes, 36 and 52 cards, that a Board deals every card exactly once, and
 * that setting UnityEngine.Random.seed to the same value before two deals gives the same order.
 */
using System.Linq;
using Xunit;

public class BoardTests
{
    [Fact]
    public void DealHoldsEachCardOnceAndRepeatsForASeed()
    {
        foreach (var shortDeck in new[] { true, false })
        {
            UnityEngine.Random.seed = 2069;
            var cards = new Board(shortDeck).Cards.Select(c => c.ToString()).ToList();
            UnityEngine.Random.seed = 2069;
            var again = new Board(shortDeck).Cards.Select(c => c.ToString()).ToList();

            Assert.Equal(shortDeck ? 36 : 52, cards.Distinct().Count());
            Assert.Equal(cards.Count, cards.Distinct().Count());
            Assert.Equal(cards, again);
        }
    }
}
