/*
 * Shows the current difficulty and steps it up or down by one through DataManager. The label is
 * redrawn on enable and after each step.
 */
using TMPro;
using UnityEngine;

public class DifficultySetter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI difficultyText;

    private void OnEnable()
    {
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        var diff = DataManager.Instance.PlayerOptions.difficulty;
        difficultyText.text = diff.ToString();
    }

    public void UpDiff()
    {
        // The label rereads the stored value afterwards, so it shows whatever SetDifficulty kept.
        DataManager.SetDifficulty(DataManager.Instance.PlayerOptions.difficulty + 1);
        UpdateVisuals();
    }

    public void DownDiff()
    {
        DataManager.SetDifficulty(DataManager.Instance.PlayerOptions.difficulty - 1);
        UpdateVisuals();
    }
}
