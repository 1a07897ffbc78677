using UnityEngine;

public class CoinManager : MonoBehaviour
{
	public static CoinManager Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The coin balance, kept in PlayerPrefs.
	/// </summary>
	public int CoinAmount
	{
		get
		{
			return PlayerPrefs.GetInt("coins");
		}
	}

	/// <summary>
	/// Adds amount to the balance (a negative one spends) and saves it.
	/// </summary>
	public void CoinTransaction(int amount)
	{
		PlayerPrefs.SetInt("coins", CoinAmount + amount);
		PlayerPrefs.Save();
	}
}
