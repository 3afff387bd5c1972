/*
 * Holds a single static gold balance, loaded from secure prefs in Awake and saved on every change.
 */
using UnityEngine;

public class GoldManager : MonoBehaviour
{
	static int gold;

	private void Awake() {
        gold = SecurePlayerPrefs.GetInt("Gold.count");
	}

	public static void setGold(int gold) {
		GoldManager.gold = gold;
        SecurePlayerPrefs.SetInt("Gold.count", GoldManager.gold);
	}
	public static void increment(int gold) {
		GoldManager.gold+=gold;
		setGold(GoldManager.gold);
	}
	public static void spend(int gold) {
		GoldManager.gold-=gold;
		// Overspending clamps to zero: 30 minus 50 stores 0.
		if(GoldManager.gold<0) {
			GoldManager.gold = 0;
		}
		setGold(GoldManager.gold);
	}
	public static int count() {
		return gold;
	}
}
