using UnityEngine;

/// <summary>
/// The Coin prefab's pickup; the player takes coinValue coins when it touches one.
/// </summary>
public class CoinPickup : MonoBehaviour
{
	public static int coinValue = 10; // what one coin is worth
}
