/*
 * Shows score goals from a fixed list and remembers claimed goals in PlayerPrefs. UpdateNextGoal
 * shows the next target, and UpdateClaim picks the goal that a claim tap marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalGroupManager : MonoBehaviour {

    public Text goalText;
    public Text nextGoalText;
    int[] goals = new int[] { 50, 70, 100, 150, 200, 10000 };
    private int claimID = -1;

    // Use this for initialization
    void Start () {
        UpdateNextGoal();
        UpdateClaim();
    }

    public void UpdateNextGoal() {
        for (int i = 0; i < goals.Length; i++) {
            // This is the first unclaimed goal above the score. With a score of 120 and nothing
            // claimed, it shows 150.
            if(goals[i] > EndlessManager.instance.score && !isClaimed(i)) {
                nextGoalText.text = goals[i].ToString();
                break;
            }
        }
    }

    public void UpdateClaim() {
        for (int i = 0; i < goals.Length; i++) {
            // This is the first unclaimed goal below the score, such as 50 for a score of 120. If
            // no goal qualifies, claimID stays at -1.
            if (goals[i] < EndlessManager.instance.score && !isClaimed(i)) {
                claimID = i;
                goalText.text = goals[i].ToString();
                break;
            }
        }
    }

    public void claimClicked() {
        if (claimID >= 0) {
            ClaimGoal(claimID);
        }
    }

    public void ClaimGoal(int i) {
        PlayerPrefs.SetInt("goal_claimed_" + i, 1);
    }

    public bool isClaimed(int i) {
        return PlayerPrefs.HasKey("goal_claimed_" + i);
    }

}
