using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The contract negotiation: a memory game of card pairs. Turning up every pair before the
/// misses run out wins a better offer (negotiationSuccessful), running out loses it
/// (negotiationFailed); either way the game goes back to the offers.
/// Cards are the scene objects Card0..Card(2*PAIRS-1), each with a Text.
/// </summary>
public class MemoryGame : MonoBehaviour {

	public const int PAIRS = 4;
	public const int MAX_MISSES = 4;
	public const string HIDDEN_CARD = "?";

	public List<int> cards = new List<int>();
	private List<bool> matched = new List<bool>();
	private int openCard = -1;
	private int[] missedPair = null;
	private int misses = 0;
	private bool isOver = false;

	void Start () {
		for (int i = 0; i < PAIRS * 2; i++) {
			cards.Add(i / 2 + 1);
			matched.Add(false);
		}
		// Shuffle the pairs.
		for (int i = cards.Count - 1; i > 0; i--) {
			int j = CommonUtils.getNextRandomInt(i + 1);
			int card = cards[i];
			cards[i] = cards[j];
			cards[j] = card;
		}
		for (int i = 0; i < cards.Count; i++) {
			showCard(i, false);
		}
	}

	private void showCard(int card, bool faceUp) {
		GameObject.Find("Card" + card).GetComponent<Text>().text = faceUp ? cards[card].ToString() : HIDDEN_CARD;
	}

	/// <summary>
	/// A tap on a card: the first of two is turned up; the second either keeps the pair up or
	/// counts a miss, and a missed pair is turned down again at the next tap.
	/// </summary>
	public void onCardClick(int card) {
		if (isOver || matched[card] || card == openCard) {
			return;
		}
		if (missedPair != null) {
			showCard(missedPair[0], false);
			showCard(missedPair[1], false);
			missedPair = null;
		}
		showCard(card, true);
		if (openCard == -1) {
			openCard = card;
			return;
		}
		if (cards[card] == cards[openCard]) {
			matched[card] = matched[openCard] = true;
		} else {
			misses++;
			missedPair = new int[] { card, openCard };
		}
		openCard = -1;

		if (!matched.Contains(false)) {
			endNegotiation(true);
		} else if (misses > MAX_MISSES) {
			endNegotiation(false);
		}
	}

	private void endNegotiation(bool won) {
		isOver = true;
		if (won) {
			GameStateManager.instance.getGameData().negotiatedContract.negotiationSuccessful();
		} else {
			GameStateManager.instance.getGameData().negotiatedContract.negotiationFailed();
		}
		GCSceneManager.switchSceneStatic(GameStateManager.instance.getLastLoadedLevel());
	}
}
