using UnityEngine;

public class BonusBox : MonoBehaviour
{
	public Card card;
	public int Index;

	// the box's button: the player takes this card, which leaves its deck
	public void Choose()
	{
		PlayerManager.Instance.GiveBonus(card.MainBonus);
		PlayerManager.Instance.GiveBonus(card.OptionalBonus1);
		PlayerManager.Instance.GiveBonus(card.OptionalBonus2);
		PlayerManager.Instance.GiveBonus(card.OptionalBonus3);
		Deck deck = card.IsSuper ? PlayerManager.Instance.SuperMasterDeck : PlayerManager.Instance.MasterDeck;
		deck.Cards.Remove(card);
		PlayerManager.Instance.grabbedPowerup = true;   // the hub then builds its pad used up (CreateMap0)
	}
}
