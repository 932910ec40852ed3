/*
 * A bare list of cards; BonusBox removes the chosen card from its deck.
 */
using System.Collections.Generic;

public class Deck
{
    public List<Card> Cards;
}
