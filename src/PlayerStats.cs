/*
 * Shows a panel of the player's stats, toggled by the Stats input action and forced closed when
 * ExitPortal raises OnExit. The values are filled on enable and again whenever DataManager reports
 * changed data. Each subscription in OnEnable is undone in OnDisable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerStats : MonoBehaviour
{
    [SerializeField] private GameObject playerStatsPanel;
    private PlayerInput playerInput;
    private InputAction stats;

    [SerializeField] private TextMeshProUGUI damageText;
    [SerializeField] private TextMeshProUGUI attackText;
    [SerializeField] private TextMeshProUGUI movementText;
    [SerializeField] private TextMeshProUGUI jumpText;
    [SerializeField] private TextMeshProUGUI levitationText;
    [SerializeField] private TextMeshProUGUI healthText;
    [SerializeField] private TextMeshProUGUI manaText;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        stats = playerInput.actions["Stats"];
    }

    private void OnEnable()
    {
        stats.Enable();
        stats.performed += ToggleStats;
        ExitPortal.OnExit += DisableStats;
        DataManager.OnDataChanged += UpdateStats;

        // Fills the panel at once instead of waiting for the first change event; the data may
        // still be null here.
        UpdateStats(DataManager.Instance.PlayerData);
    }

    private void OnDisable()
    {
        stats.Disable();
        stats.performed -= ToggleStats;
        ExitPortal.OnExit -= DisableStats;
        DataManager.OnDataChanged -= UpdateStats;
    }

    private void UpdateStats(PlayerData data)
    {
        // Null data leaves every label as it was.
        if (data == null) return;
        damageText.text = Utils.Str(data.damage, 1);
        attackText.text = Utils.Str(data.attack, 1);
        movementText.text = Utils.Str(data.movement, 0);
        jumpText.text = Utils.Str(data.jump, 0);
        levitationText.text = Utils.Str(data.levitation, 0);
        healthText.text = Utils.Str(data.health, 0);
        manaText.text = Utils.Str(data.mana, 0);
    }

    private void ToggleStats(InputAction.CallbackContext _)
    {
        playerStatsPanel.SetActive(!playerStatsPanel.activeSelf);
    }

    private void DisableStats()
    {
        playerStatsPanel.SetActive(false);
    }
}
