/*
 * Every frame, sets a slider to the player's current mana over the maximum mana in player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaFill : MonoBehaviour
{
    [SerializeField] private Slider slider;

    private void Update()
    {
        float mana = FindAnyObjectByType<PlayerController>().mana;
        slider.value = mana / DataManager.Instance.PlayerData.mana;
    }
}
