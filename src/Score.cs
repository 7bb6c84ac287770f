/*
 * Shows the current score and a high score. The high score is loaded from and saved to PlayerPrefs
 * under a key chosen by the stored CurrentGame value (1, 2 or 3). Points arrive through AddPoint,
 * and the high score follows the score as soon as the score passes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {

    public Text ScoreText;
    public Text HiScoreText;

    private int score;

    private int hiScore;
	
	void Start () {
        
        if (PlayerPrefs.HasKey("HiScore1")&&PlayerPrefs.GetInt("CurrentGame")==1)
        {
            hiScore = PlayerPrefs.GetInt("HiScore1");
        }
        else if (PlayerPrefs.HasKey("HiScore2") && PlayerPrefs.GetInt("CurrentGame") == 2)
        {
            hiScore = PlayerPrefs.GetInt("HiScore2");
        }
        else if (PlayerPrefs.HasKey("HiScore3") && PlayerPrefs.GetInt("CurrentGame") == 3)
        {
            hiScore = PlayerPrefs.GetInt("HiScore3");
        }
        else
        {
            // For any other CurrentGame value, or when no key is saved, the high score starts at
            // the current score.
            hiScore = score;
        }

        ScoreText.text = score.ToString();
        HiScoreText.text = hiScore.ToString();
    }
	
	public int GetScore()
    {
        return score;
    }

    public void AddPoint()
    {
        score += 1;
        ScoreText.text = score.ToString();
        if (score>hiScore)
        {
            newHiScoreUpdate();
        }
    }

    public void AddPoint(int points)
    {
        score += points;
        ScoreText.text = score.ToString();
        if (score > hiScore)
        {
            newHiScoreUpdate();
        }
    }

    private void newHiScoreUpdate()
    {
        //new score
        hiScore = score;
        HiScoreText.text = hiScore.ToString();
    }

    public void SaveScore()
    {
        // score equals hiScore only when this game reached or tied the best. For example, a loaded
        // 50 and a final score of 40 leave the stored 50 untouched.
        if (score == hiScore && PlayerPrefs.GetInt("CurrentGame") == 1)
        {            
            PlayerPrefs.SetInt("HiScore1", score);
        }
        if (score == hiScore && PlayerPrefs.GetInt("CurrentGame") == 2)
        {
            PlayerPrefs.SetInt("HiScore2", score);
        }
        if (score == hiScore && PlayerPrefs.GetInt("CurrentGame") == 3)
        {
            PlayerPrefs.SetInt("HiScore3", score);
        }
    }
}
