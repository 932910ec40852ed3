/*
 * Shows the bonus picker, with up to three cards from shuffled decks placed one per box, and
 * closes it on MenuBack. Cards are drawn on Start, and again on enable when PlayerManager asks for
 * a reshuffle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UpgradeUI : MonoBehaviour 
{
	public GameObject BonusBox1;
	public GameObject BonusBox2;
	public GameObject BonusBox3;
	public GameObject firstSelectedObject;

	Card bonus1;
	Card bonus2;
	Card bonus3;

	// Use this for initialization
	public void Start () 
	{
		SelectBonus ();
	}

	public void OnEnable()
	{
		// Redraws only when the reshuffle flag is set, then clears it so reopening keeps the same
		// cards.
		if (PlayerManager.Instance.ReshufflePowerups == true)
		{
			SelectBonus ();
			PlayerManager.Instance.ReshufflePowerups = false;
		}
	}

	void SelectBonus()
	{
		PlayerManager.Instance.MasterDeck.Cards.Shuffle();
		PlayerManager.Instance.SuperMasterDeck.Cards.Shuffle();

		// On level 0 with more than 10 attempts, the HUD card joins the top two master cards. With
		// 10 or fewer attempts, only HUD is offered, in the middle box. Other levels use the top
		// three cards of the super deck or the master deck.
		if (PlayerManager.Instance.CurrentLevel == 0) {
			if (PlayerManager.Instance.persistent.Attempts > 10) {
				bonus1 = new Card () { MainBonus=LevelBonus.HUD };
				bonus2 = PlayerManager.Instance.MasterDeck.Cards [0];
				bonus3 = PlayerManager.Instance.MasterDeck.Cards [1];
			} else {
				Card hudCard = new Card () { MainBonus = LevelBonus.HUD };
				Card emptyCard = new Card () { IsEmpty = true };
				bonus1 = emptyCard;
				bonus2 = hudCard;
				bonus3 = emptyCard;
			}
		}
		else if (PlayerManager.Instance.ShipChangerIsSuper)
		{
			bonus1 = PlayerManager.Instance.SuperMasterDeck.Cards[0];
			bonus2 = PlayerManager.Instance.SuperMasterDeck.Cards[1];
			bonus3 = PlayerManager.Instance.SuperMasterDeck.Cards[2];
		}
		else 
		{
			bonus1 = PlayerManager.Instance.MasterDeck.Cards[0];
			bonus2 = PlayerManager.Instance.MasterDeck.Cards[1];
			bonus3 = PlayerManager.Instance.MasterDeck.Cards[2];
		}

		// Empty cards hide boxes 1 and 3, while box 2 is always filled.
		if (bonus1.IsEmpty)
		{
			BonusBox1.SetActive (false);
		} 
		else
		{
			BonusBox1.SetActive (true);
			BonusBox1.GetComponent<BonusBox>().card = bonus1;
			BonusBox1.GetComponent<BonusBox>().Index = 1;
			BonusBox1.GetComponent<Image>().sprite = GetSprite(bonus1.MainBonus);
		}

		BonusBox2.GetComponent<BonusBox>().card = bonus2;
		BonusBox2.GetComponent<BonusBox>().Index = 2;
		BonusBox2.GetComponent<Image>().sprite = GetSprite(bonus2.MainBonus);

		// Focus goes to box 1 unless it is hidden. OnSelect is called directly so the highlight
		// shows at once.
		if (bonus1.IsEmpty)
		{
			EventSystem.current.SetSelectedGameObject(BonusBox2);
			BonusBox2.GetComponent<ButtonInteractionScript>().OnSelect(null);
		}
		else
		{
			EventSystem.current.SetSelectedGameObject(BonusBox1);
			BonusBox1.GetComponent<ButtonInteractionScript>().OnSelect(null);
		}

		if (bonus3.IsEmpty)
		{
			BonusBox3.SetActive (false);
		} 
		else
		{
			BonusBox3.SetActive (true);
			BonusBox3.GetComponent<BonusBox>().card = bonus3;
			BonusBox3.GetComponent<BonusBox>().Index = 3;
			BonusBox3.GetComponent<Image>().sprite = GetSprite(bonus3.MainBonus);
		}
	}

	Sprite GetSprite(LevelBonus lb)
	{
		// Sprites load from Resources/Pickups by enum name, falling back to Missing.
		string path = "Pickups/" + lb.ToString();
		Sprite s = Resources.Load<Sprite>(path);
		if (s == null)
		{
			s = Resources.Load<Sprite>("Pickups/Missing");
		}
		return s;
	}

	// Update is called once per frame
	public void Update () 
	{
		// MenuBack is ignored while the camera is not in its Normal state.
		if (LevelManager.Instance.FadeBehavior.State () == CameraState.Normal) {
			if (InputManager.Current.IsButtonDown (InputManager.ButtonType.MenuBack)) {
				Resume ();
			}
		}
	}

	/// <summary>
	/// Clears the ship changer flag and hides this panel.
	/// </summary>
	public void Resume()
	{
		PlayerManager.Instance.ShowShipChanger = false;
		gameObject.SetActive (false);
	}
}
