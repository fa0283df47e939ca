/*
 * Shows the player's coin count, formatted with digit grouping, and only rewrites the label text
 * when the count changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
using Stores;

public class PanelCoins : MonoBehaviour
{
	public Text labelCoins;
	public GameObject buttonMore;
	public AnimatedButton buttonCoin;

	/// <summary>
	/// Starts at -1 so the first call formats the label.
	/// </summary>
	int lastCoins = -1;

	void Start()
	{
		UpdateCoins();
	}

	void Update()
	{
		UpdateCoins();
	}

	void UpdateCoins()
	{
		var coins = GameManager.gameData.coins;
		if (lastCoins == coins) return;
		
		labelCoins.text = string.Format("{0:n0}", coins);
		
		lastCoins = coins;
	}
}
