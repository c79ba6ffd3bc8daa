/*
 * Sets a slider to the player's current health over the maximum health each time PlayerHit
 * broadcasts a hit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HPFill : MonoBehaviour
{
    [SerializeField] private Slider slider;

    private void OnEnable()
    {
        PlayerHit.OnPlayerHit += UpdateHealth;
    }

    private void OnDisable()
    {
        PlayerHit.OnPlayerHit -= UpdateHealth;
    }

    private void UpdateHealth(float health)
    {
        // Example: 30 health left of a 100 maximum gives 0.3.
        slider.value = health / DataManager.Instance.PlayerData.health;
    }
}
