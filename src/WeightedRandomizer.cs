using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a block type by weight from a table of type (1, 2, ...) to weight.
/// weightCalculation reads the Percentage settings of Endless, Classic and the levels: every type
/// starts from an equal share of 100, the value moves it by that many percent (0 keeps the equal
/// share, 50 makes it one and a half times as likely) and -100 switches the type off.
/// weightCalculationMore takes the values of the Fifteen modes as the weights themselves (2048,
/// 1024, ...), where 0 means the type doesn't come yet.
/// </summary>
public class WeightedRandomizer {

	private readonly Dictionary<int, int> weights;
	private readonly int total;

	private WeightedRandomizer(Dictionary<int, int> weights) {
		this.weights = weights;
		foreach (int weight in weights.Values) {
			total += weight;
		}
	}

	public static Dictionary<int, int> weightCalculation(int type1, int type2, int type3, int type4, int type5) {
		var table = new Dictionary<int, int>();
		int[] percentages = { type1, type2, type3, type4, type5 };
		for (int i = 0; i < percentages.Length; i++) {
			if (100 + percentages[i] > 0) {
				table[i + 1] = 100 + percentages[i];
			}
		}
		return table;
	}

	public static Dictionary<int, int> weightCalculationMore(params int[] weights) {
		var table = new Dictionary<int, int>();
		for (int i = 0; i < weights.Length; i++) {
			if (weights[i] > 0) {
				table[i + 1] = weights[i];
			}
		}
		return table;
	}

	public static WeightedRandomizer From(Dictionary<int, int> weights) {
		return new WeightedRandomizer(weights);
	}

	/// <summary>
	/// Each type comes with the chance of its weight in the table's total.
	/// </summary>
	public int TakeOne() {
		int roll = Random.Range(0, total);
		foreach (KeyValuePair<int, int> pair in weights) {
			if (roll < pair.Value) {
				return pair.Key;
			}
			roll -= pair.Value;
		}
		throw new System.InvalidOperationException("No block type has a weight.");
	}
}
