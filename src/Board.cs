/*
 * Deals a solitaire layout. A shuffled deck of 36 or 52 cards is laid into Cards one matching card
 * at a time, and each removal keeps the earlier layout so Undo can restore it. Generation starts
 * over whenever it stalls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Board
{
    /// <summary>
    /// Snapshots of Cards taken before each removal, oldest first, capped at three.
    /// </summary>
    private readonly List<List<Card>> _undo;

    private List<Card> _cardsDeck;

    /// <summary>
    /// Suit of the last card dealt; the next dealt card must differ from it.
    /// </summary>
    private int _lastSuit;

    public Board(bool shortDeck)
    {
        // Nine faces give 36 cards; thirteen give 52.
        TotalCardFaces = shortDeck ? 9 : 13;
        TotalCardsInDeck = TotalCardFaces * 4;

        _undo = new List<List<Card>>();

        Cards = new List<Card>();
        Generate();
    }

    public bool HasUndo => _undo.Count > 0;

    public int TotalCardFaces { get; private set; }

    public int TotalCardsInDeck { get; private set; }

    public List<Card> Cards { get; private set; }

    private Card GetCard(int index)
    {
        var card = _cardsDeck[index];

        _cardsDeck.RemoveAt(index);

        return card;
    }

    private Card GetPairForCard(Card card)
    {
        for (var index = 0; index != _cardsDeck.Count; index++)
        {
            var deckCard = _cardsDeck[index];

            // Takes the first deck card sharing number or suit with card, skipping any of the last
            // dealt suit; returns null when none qualifies.
            if (deckCard.Number == card.Number || deckCard.Suit == card.Suit)
            {
                if (deckCard.Suit == _lastSuit)
                {
                    continue;
                }

                _lastSuit = deckCard.Suit;

                return GetCard(index);
            }
        }

        return null;
    }

    public bool Undo()
    {
        if (HasUndo)
        {
            var last = _undo.Last();

            _undo.Remove(last);

            Cards = new List<Card>(last);

            return true;
        }

        return false;
    }

    public void RemoveCard(int index)
    {
        _undo.Add(new List<Card>(Cards));

        // A fourth snapshot pushes out the oldest, so at most three undos are possible in a row.
        if (_undo.Count > 3)
        {
            _undo.RemoveAt(0);
        }

        Cards.RemoveAt(index);
    }

    private void Generate()
    {
        _cardsDeck = new List<Card>();
        Cards.Clear();

        for (var s = 0; s != 4; s++)
        {
            for (var n = 0; n != TotalCardFaces; n++)
            {
                // The max is exclusive, so the slot runs from 0 to Count; inserting at a random
                // slot shuffles the deck as it is built.
                var i = Random.Range(0, _cardsDeck.Count + 1);

                _cardsDeck.Insert(i, new Card(s, n));
            }
        }

        var index = Random.Range(0, _cardsDeck.Count);

        var initialCard = GetCard(index);

        var pairCardIndex = Random.Range(0, _cardsDeck.Count);

        var pairCard = _cardsDeck[pairCardIndex];

        _lastSuit = initialCard.Suit;

        // Redraws until the second card shares neither suit nor number with the first.
        while (initialCard.Suit == pairCard.Suit || initialCard.Number == pairCard.Number)
        {
            pairCardIndex = Random.Range(0, _cardsDeck.Count);

            pairCard = _cardsDeck[pairCardIndex];
        }

        pairCard = GetCard(pairCardIndex);

        Cards.Add(initialCard);
        Cards.Add(pairCard);

        var tries = 0;

        var doNotBreak = true;

        while (_cardsDeck.Count > 0)
        {
            tries++;

            if (tries > 1000)
            {
                doNotBreak = false;

                break;
            }

            // The max is exclusive, so the last card is never picked: i runs from 0 to Count - 2.
            var i = Random.Range(0, Cards.Count - 1);

            var card = Cards[i];

            var matchingCard = GetPairForCard(card);

            if (matchingCard == null)
            {
                continue;
            }

            // Either way the new card ends two slots from the card it matches. From [A, B] with i
            // = 0 it goes to index 2, giving [A, B, M]; at i - 1, the matched card shifts to i +
            // 1. Values 51 to 99 pass the test.
            if (i > 1)
            {
                var result = Random.Range(0, 100) > 50;

                if (result)
                {
                    Cards.Insert(i - 1, matchingCard);
                }
                else
                {
                    Cards.Insert(i + 2, matchingCard);
                }
            }
            else
            {
                Cards.Insert(i + 2, matchingCard);
            }
        }

        // After 1000 tries without emptying the deck, the whole layout is rebuilt by a recursive
        // call.
        if (!doNotBreak)
        {
            Generate();
        }
        else
        {
            Debug.Log("DONE: " + Cards.Count + " LEFT IN DECK: " + _cardsDeck.Count + " TRYES: " + tries);
        }
    }
}
