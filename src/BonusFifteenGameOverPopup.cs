/*
 * Shows the end of a bonus-fifteen game. On Start it sends the back button to the Home scene and
 * runs createBoardImage, which rebuilds the final board from a saved PlayerPrefs string. That
 * coroutine sets each block's number, tints and spins it, and records each cell's theme color
 * index in boardMatrix. makeConnection reads boardMatrix, flood-fills from every cell through
 * checkNeighbour to find same-colored groups, and tells each block to draw or clear its connection
 * edges. For that reason it must run only after createBoardImage has filled the matrix. The other
 * methods handle retry, rewarded gold, sharing a saved screenshot and opening the in-app popup.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusFifteenGameOverPopup : MonoBehaviour
{
	/// <summary>
	/// Uses 1-based indices, so index 0 in each dimension is never filled. Each cell holds a theme
	/// color index.
	/// </summary>
	int[,] boardMatrix;
	private string fileName = "screenshot.png";

	public void retryGame()
	{
		BonusFifteenManager.instance.InitGame();

		// The score is read after InitGame has run.
		Settings.instance.sendAnalyticsEvent("BonusFifteen", "Restart", "score", BonusFifteenManager.instance.score);
	}

	public void Start()
	{
		Popup popupComponent = GetComponent<Popup>();
		popupComponent.onBackButtonCallback += delegate()
		{
			Transition.LoadLevel("Home", 1f, ThemeManager.theme.A1);
		};
		StartCoroutine(createBoardImage());
	}

	public void clicked2x()
	{
		gameObject.transform.Find("2xStar").gameObject.SetActive(false);

		Settings.instance.sendAnalyticsEvent("BonusFifteen", "GameOverRewarded", "clicked", 0);
	}

	public void rewardedDisplayed()
	{
		int rewardedGold = 15;

		GoldManager.increment(rewardedGold);
		gameObject.transform.Find("goldGroup/gold").GetComponent<Text>().text = GoldManager.count().ToString();
		// Parses the earned label's current text and adds the reward, so "30" becomes "45".
		// int.Parse throws if the label does not hold an integer.
		gameObject.transform.Find("BoardGroup/earned/gold").GetComponent<Text>().text = (int.Parse(gameObject.transform.Find("BoardGroup/earned/gold").GetComponent<Text>().text) + rewardedGold).ToString();
	}

	public void rewardedClosed()
	{
	}

	public void shareImage()
	{
		string tempShareString = PlayerPrefs.GetString("Game.boardTextForEndless");
	}

	/// <summary>
	/// Shares screenshot.png from persistentDataPath after the delay, so the file must already
	/// exist there.
	/// </summary>
	public IEnumerator shareAfter(float second)
	{
		yield return new WaitForSeconds(second);

		NativeShare.Share("#galdador", Application.persistentDataPath + "/" + fileName, string.Empty, string.Empty);
	}

	public void openInAppPopup()
	{
		Settings.instance.showInAppPopup(string.Empty);
	}

	public IEnumerator createBoardImage()
	{
		boardMatrix = new int[Settings.columns + 1, Settings.rows + 1];

		// Waits half a second before the saved board is read and the blocks are animated.
		yield return new WaitForSeconds(0.5f);
		string tempPlayerPrefsString = PlayerPrefs.GetString("Game.boardTextForBonusFifteen");

		// Entries are separated by "|" and each one is "x;y;number;colorIndex", so "2;3;8;1" puts
		// number 8 with color index 1 at column 2, row 3. An empty string yields one empty entry,
		// and int.Parse then throws.
		string[] firstPrefsSplit = tempPlayerPrefsString.Split(new string[1] { "|" }, System.StringSplitOptions.None);

		foreach (string blockEntry in firstPrefsSplit)
		{
			string[] secondPrefsSplit = blockEntry.Split(new string[1] { ";" }, System.StringSplitOptions.None);

			int x = int.Parse(secondPrefsSplit[0]);
			int y = int.Parse(secondPrefsSplit[1]);
			int number = int.Parse(secondPrefsSplit[2]);
			int themeColorInt = int.Parse(secondPrefsSplit[3]);

			boardMatrix[x, y] = themeColorInt;

			Color32 themeColor1 = ThemeManager.GetThemeColor("M", themeColorInt);

			// The coordinates are joined with no separator, so x=3, y=4 finds "block_34".
			GameObject block = gameObject.transform.Find("BoardGroup/BoardImage/block_" + x.ToString() + y.ToString()).gameObject;

			block.GetComponent<BlockManager>().setNumber(number, true);
			block.transform.Find("upBlock").GetComponent<Image>().DOColor(themeColor1, 0.3f);
			block.transform.Find("downBlock").GetComponent<Image>().DOColor(themeColor1, 0.3f);
			block.transform.Find("leftBlock").GetComponent<Image>().DOColor(themeColor1, 0.3f);
			block.transform.Find("rightBlock").GetComponent<Image>().DOColor(themeColor1, 0.3f);
			block.transform.DORotate(new Vector3(0f, 0f, 360f), 0.6f, RotateMode.FastBeyond360);
			// This short pause staggers the blocks so they animate one after another.
			yield return new WaitForSeconds(0.005f);
		}
	}

	/// <summary>
	/// Returns the other cells in the same-color group as (x, y). The flood fill re-adds the start
	/// cell when a neighbour links back to it, so Remove takes it out again. An isolated cell gives
	/// an empty list.
	/// </summary>
	private List<Vector2> getConnectionMatrix(int x, int y)
	{
		List<Vector2> tempConnectionBlocks = new List<Vector2>();

		checkNeighbour(ref tempConnectionBlocks, x, y);

		tempConnectionBlocks.Remove(new Vector2(x, y));

		return tempConnectionBlocks;
	}

	public void makeConnection()
	{
		for (int col = 1; col < Settings.columns + 1; col++)
		{
			for (int row = 1; row < Settings.rows + 1; row++)
			{
				List<Vector2> connection = getConnectionMatrix(col, row);

				// The count excludes the start cell, hence the minus one. With a minimum of 3, two
				// other matching cells are needed.
				if (connection.Count >= Settings.minimumConnectionCount - 1)
				{
					bool upConnected = false;
					bool rightConnected = false;
					bool downConnected = false;
					bool leftConnected = false;

					if (row < Settings.rows && boardMatrix[col, row + 1] == boardMatrix[col, row])
					{
						upConnected = true;
					}

					if (col < Settings.columns && boardMatrix[col + 1, row] == boardMatrix[col, row])
					{
						rightConnected = true;
					}
					if (row > 1 && boardMatrix[col, row - 1] == boardMatrix[col, row])
					{
						downConnected = true;
					}
					if (col > 1 && boardMatrix[col - 1, row] == boardMatrix[col, row])
					{
						leftConnected = true;
					}

					gameObject.transform.Find("BoardGroup/BoardImage/block_" + col.ToString() + row.ToString()).GetComponent<BlockManager>().makeConnection(upConnected, rightConnected, downConnected, leftConnected);
				}
				else
				{
					gameObject.transform.Find("BoardGroup/BoardImage/block_" + col.ToString() + row.ToString()).GetComponent<BlockManager>().removeConnection();
				}
			}
		}
	}

	/// <summary>
	/// Recursive depth-first flood fill. It appends each unvisited up, down, left or right
	/// neighbour holding the same value, then recurses from it. The recursion depth can reach the
	/// group size, and checkExist's linear scan makes the fill quadratic in that size.
	/// </summary>
	private void checkNeighbour(ref List<Vector2> allCoordinats, int x, int y, int[,] matrix = null)
	{
		int tempNumber = boardMatrix[x, y];

		if (y < Settings.rows && boardMatrix[x, y + 1] == tempNumber && !checkExist(allCoordinats, x, y + 1))
		{
			allCoordinats.Add(new Vector2(x, y + 1));
			checkNeighbour(ref allCoordinats, x, y + 1);
		}
		if (y > 1 && boardMatrix[x, y - 1] == tempNumber && !checkExist(allCoordinats, x, y - 1))
		{
			allCoordinats.Add(new Vector2(x, y - 1));
			checkNeighbour(ref allCoordinats, x, y - 1);
		}

		if (x > 1 && boardMatrix[x - 1, y] == tempNumber && !checkExist(allCoordinats, x - 1, y))
		{
			allCoordinats.Add(new Vector2(x - 1, y));
			checkNeighbour(ref allCoordinats, x - 1, y);
		}
		if (x < Settings.columns && boardMatrix[x + 1, y] == tempNumber && !checkExist(allCoordinats, x + 1, y))
		{
			allCoordinats.Add(new Vector2(x + 1, y));
			checkNeighbour(ref allCoordinats, x + 1, y);
		}
	}

	private bool checkExist(List<Vector2> coordinats, int x, int y)
	{
		foreach (Vector2 coordinat in coordinats)
		{
			// Compares the float coordinates with the int arguments by exact equality.
			if (coordinat.x == x && coordinat.y == y)
			{
				return true;
			}
		}

		return false;
	}
}
