using UnityEngine;
using TMPro;

/// <summary>
/// Shows the saved best score; registers itself in Globals.bestScScr and reads the score again
/// each time it is shown.
/// </summary>
public class BestScore : MonoBehaviour
{
    [HideInInspector]
    public int intBestScore;

    private TextMeshProUGUI bestText;

    private void Awake()
    {
        Globals.bestScScr = this;
        bestText = GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
        UpdateScore();
    }

    public void UpdateScore()
    {
        intBestScore = PlayerPrefs.GetInt("bestScore", 0);
        bestText.text = intBestScore.ToString();
    }
}
