/*
 * Shows the player's points in a text label. The label is filled once at start, after waiting for
 * player data to exist, and again on every DataManager data-change event.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class CoinCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI counterText;
    private void OnEnable()
    {
        DataManager.OnDataChanged += UpdateCounter;
    }

    private void OnDisable()
    {
        DataManager.OnDataChanged -= UpdateCounter;
    }

    void Start()
    {
        StartCoroutine(Init());
    }

    /// <summary>
    /// Yields one frame at a time until PlayerData is loaded, so the label is filled even if no
    /// change event arrives.
    /// </summary>
    private IEnumerator Init()
    {
        while (DataManager.Instance.PlayerData == null) yield return null;
        UpdateCounter(DataManager.Instance.PlayerData);
    }

    private void UpdateCounter(PlayerData data)
    {
        counterText.text = Utils.Str(data.points, 0);
    }
}
