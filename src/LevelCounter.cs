/*
 * Writes the current level number into a label whenever LevelManager raises its level-change
 * event; until then the label keeps its initial text.
 */
using TMPro;
using UnityEngine;

public class LevelCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;
    private void OnEnable()
    {
        LevelManager.OnLevelChange += UpdateLevel;
    }

    private void OnDisable()
    {
        LevelManager.OnLevelChange -= UpdateLevel;
    }

    private void UpdateLevel()
    {
        levelText.text = LevelManager.CurrentLevel.ToString();
    }
}
