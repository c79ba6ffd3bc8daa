/*
 * Toggles a weapon stat panel with the Stats input action and fills it with the primary weapon's
 * stats whenever PlayerAttack reports a change. Visibility is decided only in UpdateVisuals: the
 * panel shows while the toggle is on and the found PlayerAttack has a primary. Leaving through an
 * exit portal turns the toggle off, and a toggle left on shows the panel again once a primary is
 * reported.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class WeaponStats : MonoBehaviour
{
    [SerializeField] private GameObject weaponStatPanel;

    private PlayerInput playerInput;
    private InputAction stats;

    [SerializeField] private TextMeshProUGUI itemName;
    [SerializeField] private TextMeshProUGUI damage;
    [SerializeField] private TextMeshProUGUI fireRate;
    [SerializeField] private TextMeshProUGUI projectileSpeed;

    private bool toggleOn = false;


    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        // Requires a PlayerInput on this object whose actions include one named Stats.
        stats = playerInput.actions["Stats"];
    }

    private void OnEnable()
    {
        stats.Enable();
        stats.performed += ToggleStats;
        ExitPortal.OnExit += DisableStats;
        PlayerAttack.OnPrimaryChanged += UpdateStats;
    }

    private void OnDisable()
    {
        stats.Disable();
        stats.performed -= ToggleStats;
        ExitPortal.OnExit -= DisableStats;
        PlayerAttack.OnPrimaryChanged -= UpdateStats;
    }

    private void ToggleStats(InputAction.CallbackContext context)
    {
        toggleOn = !toggleOn;
        UpdateVisuals();
    }

    private void DisableStats()
    {
        toggleOn = false;
        UpdateVisuals();
    }

    /// <summary>
    /// The parameter stats hides the InputAction field of the same name inside this method.
    /// </summary>
    private void UpdateStats(PrimaryStats stats)
    {
        UpdateVisuals();
        // A null update still refreshes visibility; the texts then keep their previous values.
        if (stats == null) {  return; }

        itemName.text = stats.itemName;
        damage.text = Utils.Str(stats.damage, 1);
        fireRate.text = Utils.Str(stats.fireRate, 1);
        projectileSpeed.text = Utils.Str(stats.projectileSpeed, 1);
    }

    private void UpdateVisuals()
    {
        // Looks PlayerAttack up on every call, so one must exist in the scene whenever this runs.
        if (!FindAnyObjectByType<PlayerAttack>().hasPrimary)
        {
            weaponStatPanel.SetActive(false);
            return;
        }
        weaponStatPanel.SetActive(toggleOn);
    }
}
