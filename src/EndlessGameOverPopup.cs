/*
 * Rebuilds the finished endless board on the game-over popup from a saved PlayerPrefs string, and
 * also handles retry, back navigation, rewarded-gold and share actions. Start hooks the back
 * button and launches createBoardImage. That coroutine fills the 9x9 boardMatrix and animates each
 * named block object. makeConnection reads that same matrix, so it depends on createBoardImage
 * having run. It uses getConnectionMatrix and the recursive checkNeighbour flood fill to decide
 * which blocks show joined arms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessGameOverPopup : MonoBehaviour {
	private int[,] boardMatrix;
	private static OnBackButton backButtonCallback;
	/// <summary>
	/// Name of the image under Application.persistentDataPath that shareAfter hands to the native
	/// share sheet.
	/// </summary>
	private string fileName = "screenshot.png";
  public void retryGame () {
    EndlessManager.instance.InitGame();
		Settings.instance.sendAnalyticsEvent("Classic", "Restart", "score", EndlessManager.instance.score);
  }

	public void Start () {
		Popup pop = GetComponent<Popup> ();
		// Backing out of this popup leaves the game and loads the Home scene with a one-second
		// transition tinted by the active theme.
		pop.onBackButtonCallback += delegate {
			Transition.LoadLevel("Home", 1.0f, ThemeManager.theme.A1);                     
		};

		StartCoroutine (createBoardImage ());
	}

	public void clicked2x() {
		// Hides the 2x star marker so the doubled-reward offer is not shown again on this popup.
		gameObject.transform.Find ("2xStar").gameObject.SetActive (false);                
		Settings.instance.sendAnalyticsEvent("Classic", "GameOverRewarded", "clicked", 0);                
	}

  public void rewardedDisplayed() {
	 // Adds 15 gold, refreshes the total, and adds 15 to the earned figure parsed back from its
	 // own label, e.g. a label of "12" becomes "27". The label must hold a plain integer or
	 // int.Parse throws.
	 int goldToAdd = 15;
	 GoldManager.increment(goldToAdd);                
	 gameObject.transform.Find ("goldGroup/gold").GetComponent<Text>().text=GoldManager.count().ToString();
	 gameObject.transform.Find ("BoardGroup/earned/gold").GetComponent<Text>().text=(int.Parse(gameObject.transform.Find ("BoardGroup/earned/gold").GetComponent<Text>().text) + goldToAdd).ToString();
  }

	public void rewardedClosed() {
	}                
	                
	public void shareImage() {
    string boardText = PlayerPrefs.GetString("Game.boardTextForEndless");
	}

	public IEnumerator shareAfter(float second) {
		yield return new WaitForSeconds (second);
		// Shares the image saved at persistentDataPath/screenshot.png after the given delay.
		NativeShare.Share("#lologame", Application.persistentDataPath + "/" + fileName, string.Empty, string.Empty); 		
	}
	
	public void openInAppPopup() {
		Settings.instance.showInAppPopup();
	}	                
	                
	public IEnumerator createBoardImage() {
		boardMatrix = new int[9,9];
		// The half-second wait lets the popup appear before the blocks start animating.
		yield return new WaitForSeconds (0.5f);				
		string boardString = PlayerPrefs.GetString("Game.boardTextForEndless");
		// Each entry is "x;y;connectionCount;colorId" and entries are joined by '|'; an empty or
		// malformed saved string makes int.Parse throw and ends the coroutine.
		string[] boardArray = boardString.Split("|"[0]);
		foreach (string bl in boardArray) {
			string[] valueArray = bl.Split(";"[0]);
			int x = int.Parse(valueArray[0]);
			int y = int.Parse(valueArray[1]);
			int connectionCount = int.Parse(valueArray[2]);
			int colorId = int.Parse(valueArray[3]);
      // x and y index a 9x9 array, so saved coordinates must lie in 0..8.
      boardMatrix[x,y] = colorId;
			Color32 c = ThemeManager.GetThemeColor ("B", colorId);
			// The object name joins the two coordinates as digits, e.g. x=2,y=5 gives "block_25",
			// which stays unambiguous only while both are single digits.
			GameObject block = gameObject.transform.Find ("BoardGroup/BoardImage/block_" + x.ToString () + y.ToString ()).gameObject;
			block.GetComponent<BlockManager> ().setNumber (connectionCount);                        
			block.transform.Find("upBlock").GetComponent<Image>().DOColor(c, 0.3f);
			block.transform.Find("downBlock").GetComponent<Image>().DOColor(c, 0.3f);
			block.transform.Find("leftBlock").GetComponent<Image>().DOColor(c, 0.3f);
			block.transform.Find("rightBlock").GetComponent<Image>().DOColor(c, 0.3f);
			// Each block's four arms fade to the colour over 0.3 s while it spins a full turn over
			// 0.6 s. The 5 ms yield below starts the blocks one after another.
			block.transform.DORotate(new Vector3(0f, 0f, 360), 0.6f, RotateMode.FastBeyond360);
			
			yield return new WaitForSeconds (0.005f);
		}
	}
	/// <summary>
	/// Returns the other cells of the same-colour group containing (x,y). The fill can walk back
	/// and add the start cell, so it is removed. Example: three in a row starting from the left end
	/// gives two entries.
	/// </summary>
	private List<Vector2> getConnectionMatrix(int x, int y) {
	    List<Vector2> matrix = new List<Vector2> ();        
	    checkNeighbour (ref matrix, x, y);
	    matrix.Remove (new Vector2 (x, y));
      return matrix;
	}
  
	public void makeConnection() {                
    // Walks the 1-based grid up to Settings.columns by Settings.rows. EndlessManager sets these to
    // 6x6.
    for (int i = 1; i < Settings.columns + 1; i++) {
	      for (int j = 1; j < Settings.rows + 1; j++) {
		      List<Vector2> matrix = getConnectionMatrix (i, j);
		      // The group list excludes the cell itself, so with a minimum of 3 a cell needs at
		      // least 2 matching partners.
		      if (matrix.Count >= Settings.minimumConnectionCount - 1) {
			      bool upConnection = false;
			      bool downConnection = false;
			      bool rightConnection = false;
			      bool leftConnection = false;
			      // Each arm is lit only when the adjacent cell has the same colour id. The bounds
			      // tests keep lookups inside 1..rows and 1..columns.
			      if (j < Settings.rows && boardMatrix [i, j + 1] == boardMatrix [i, j]) {
				      upConnection = true;
			      }

			      if (i < Settings.columns && boardMatrix [i + 1, j] == boardMatrix [i, j]) {
				      rightConnection = true;
			      }

			      if (j > 1 && boardMatrix [i, j - 1] == boardMatrix [i, j]) {
				      downConnection = true;
			      }

			      if (i > 1 && boardMatrix [i - 1, j] == boardMatrix [i, j]) {
				      leftConnection = true;
			      }			                
			      GameObject block = gameObject.transform.Find ("BoardGroup/BoardImage/block_" + i.ToString () + j.ToString ()).gameObject;
			      block.GetComponent<BlockManager> ().makeConnection (upConnection, rightConnection, downConnection, leftConnection);
		      } else {
			      GameObject block = gameObject.transform.Find ("BoardGroup/BoardImage/block_" + i.ToString () + j.ToString ()).gameObject;
			      block.GetComponent<BlockManager> ().removeConnection ();
		      }
	      }
	    }
	}
	
	/// <summary>
	/// Depth-first flood fill over same-colour orthogonal neighbours, trying up, down, left and
	/// right in that order. checkExist stops revisits, so each cell is added at most once and the
	/// recursion ends.
	/// </summary>
	void checkNeighbour (ref List<Vector2> allCoordinats, int x, int y, int[,] matrix = null) {
	    int colorId = boardMatrix [x, y];
	    if (y < Settings.rows && boardMatrix [x, y + 1] == colorId && !checkExist(allCoordinats, x, y + 1)) {
		    allCoordinats.Add (new Vector2 (x, y + 1));
		    checkNeighbour (ref allCoordinats, x, y + 1);
	    }
	    if (y > 1 && boardMatrix [x, y - 1] == colorId && !checkExist(allCoordinats, x, y - 1)) {
		    allCoordinats.Add (new Vector2 (x, y - 1));
		    checkNeighbour (ref allCoordinats, x, y - 1);
		  }
	    if (x > 1 && boardMatrix [x - 1, y] == colorId && !checkExist(allCoordinats, x - 1, y)) {
		    allCoordinats.Add (new Vector2 (x - 1, y));
		    checkNeighbour (ref allCoordinats, x - 1, y);		              
	    }
	    if (x < Settings.columns && boardMatrix [x + 1, y] == colorId && !checkExist(allCoordinats, x + 1, y)) {
		    allCoordinats.Add (new Vector2 (x + 1, y));
		    checkNeighbour (ref allCoordinats, x + 1, y);		                
	    }                
	}
	
	/// <summary>
	/// Linear scan of the visited list, so one fill costs roughly the square of the group size,
	/// which is small on a 6x6 grid.
	/// </summary>
	bool checkExist(List<Vector2> coordinats, int x, int y) {
	    foreach(Vector2 coordinat in coordinats) {
		    if (coordinat.x == x && coordinat.y == y) {
		      return true;
	      }
	    }
	    return false;
	}                
}
