/*
 * Shows the stored volume and steps it by one per call; SetVolume rejects values outside 0 to 10,
 * so at 10 UpVolume leaves 10 and only redraws it.
 */
using TMPro;
using UnityEngine;

public class VolumeSetter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI volumeText;

    private void OnEnable()
    {
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        float volume = DataManager.Instance.PlayerOptions.volume;
        // Zero decimals, so a volume of 5 reads "Volume: 5".
        volumeText.text = "Volume: " + Utils.Str(volume);
    }

    public void UpVolume()
    {
        DataManager.SetVolume(DataManager.Instance.PlayerOptions.volume + 1);
        UpdateVisuals();
    }

    public void DownVolume()
    {
        DataManager.SetVolume(DataManager.Instance.PlayerOptions.volume - 1);
        UpdateVisuals();
    }
}
