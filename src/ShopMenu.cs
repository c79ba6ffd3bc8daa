/*
 * Shows the upgradable stats, their current prices and buy buttons, and turns button calls into
 * purchases. While enabled it listens to DataManager.OnDataChanged, so each successful purchase or
 * point gain redraws values and prices from the shared PlayerData. A price is the stat's base
 * price times the player's price multiplier, truncated to an integer, computed the same way for
 * display and for charging. Rows whose stat reached its maximum have their price and button
 * hidden.
 */
using System;
using TMPro;
using UnityEngine;

public class ShopMenu : MonoBehaviour
{
    /// <summary>
    /// Each group below has one field per stat in the same order, damage, attack, movement, jump,
    /// levitation, health, mana, which BuyStat numbers 0 to 6.
    /// </summary>
    [Header("Value texts")]
    [SerializeField] private TextMeshProUGUI damageText;
    [SerializeField] private TextMeshProUGUI attackText;
    [SerializeField] private TextMeshProUGUI movementText;
    [SerializeField] private TextMeshProUGUI jumpText;
    [SerializeField] private TextMeshProUGUI levitationText;
    [SerializeField] private TextMeshProUGUI healthText;
    [SerializeField] private TextMeshProUGUI manaText;

    [Header("Price texts")]
    [SerializeField] private TextMeshProUGUI damagePriceText;
    [SerializeField] private TextMeshProUGUI attackPriceText;
    [SerializeField] private TextMeshProUGUI movementPriceText;
    [SerializeField] private TextMeshProUGUI jumpPriceText;
    [SerializeField] private TextMeshProUGUI levitationPriceText;
    [SerializeField] private TextMeshProUGUI healthPriceText;
    [SerializeField] private TextMeshProUGUI manaPriceText;

    /// <summary>
    /// Prices before the multiplier; serialized, so scene values can replace the defaults of 10.
    /// </summary>
    [Header("Base Prices")]
    [SerializeField] private int damagePrice = 10;
    [SerializeField] private int attackPrice = 10;
    [SerializeField] private int movementPrice = 10;
    [SerializeField] private int jumpPrice = 10;
    [SerializeField] private int levitationPrice = 10;
    [SerializeField] private int healthPrice = 10;
    [SerializeField] private int manaPrice = 10;

    [Header("Buy buttons")]
    [SerializeField] private GameObject damageButton;
    [SerializeField] private GameObject attackButton;
    [SerializeField] private GameObject movementButton;
    [SerializeField] private GameObject jumpButton;
    [SerializeField] private GameObject levitationButton;
    [SerializeField] private GameObject healthButton;
    [SerializeField] private GameObject manaButton;

    /// <summary>
    /// Compared against the raw stat value: movement starting at 100 and rising 10 per purchase
    /// reaches 200 after ten purchases.
    /// </summary>
    [Header("Max Values")]
    [SerializeField] private int maxDamage = 200;
    [SerializeField] private int maxAttack = 200;
    [SerializeField] private int maxMovement = 200;
    [SerializeField] private int maxJump = 200;
    [SerializeField] private int maxLevitation = 200;
    [SerializeField] private int maxHealth = 200;
    [SerializeField] private int maxMana = 200;

    private void OnEnable()
    {
        // Paired with the removal in OnDisable because the static event would otherwise keep
        // calling into a disabled or destroyed menu.
        DataManager.OnDataChanged += UpdateVisuals;
        // Draws once now, since OnDataChanged only fires on later changes. Data not loaded yet is
        // drawn by the load's own OnDataChanged.
        if (DataManager.Instance.PlayerData != null)
            UpdateVisuals(DataManager.Instance.PlayerData);
    }

    private void OnDisable()
    {
        DataManager.OnDataChanged -= UpdateVisuals;
    }

    private void UpdateVisuals(PlayerData data)
    {
        // Damage and attack show one decimal to match their 0.1 steps; the other stats show whole
        // numbers.
        damageText.text = Utils.Str(data.damage, 1);
        attackText.text = Utils.Str(data.attack, 1);
        movementText.text = Utils.Str(data.movement);
        jumpText.text = Utils.Str(data.jump);
        levitationText.text = Utils.Str(data.levitation);
        healthText.text = Utils.Str(data.health);
        manaText.text = Utils.Str(data.mana);

        float multi = data.priceMultiplier;

        // The cast truncates: a base of 15 at multiplier 1.1 shows 16, and BuyStat charges the
        // same truncated amount.
        damagePriceText.text = Utils.Str((int)(damagePrice * multi));
        attackPriceText.text = Utils.Str((int)(attackPrice * multi));
        movementPriceText.text = Utils.Str((int)(movementPrice * multi));
        jumpPriceText.text = Utils.Str((int)(jumpPrice * multi));
        levitationPriceText.text = Utils.Str((int)(levitationPrice * multi));
        healthPriceText.text = Utils.Str((int)(healthPrice * multi));
        manaPriceText.text = Utils.Str((int)(manaPrice * multi));

        UpdateMax(data);
    }

    /// <summary>
    /// Recomputes the price from current data rather than reading the text; DataManager.AddStat
    /// decides whether enough points exist and triggers the redraw.
    /// </summary>
    public void BuyStat(int index)
    {
        PlayerData data = DataManager.Instance.PlayerData;
        // Skips the purchase when no PlayerData is set.
        if (data == null) { return; };
        float multi = data.priceMultiplier;
        int price;

        switch (index)
        {
            case 0:
                // Damage and attack rise by 0.1 per purchase, the other stats by 10.
                price = (int)(damagePrice * multi);
                DataManager.AddStat(PlayerStat.damage, 0.1f, price);
                break;
            case 1:
                price = (int)(attackPrice * multi);
                DataManager.AddStat(PlayerStat.attackSpeed, 0.1f, price);
                break;
            case 2:
                price = (int)(movementPrice * multi);
                DataManager.AddStat(PlayerStat.movement, 10f, price);
                break;
            case 3:
                price = (int)(jumpPrice * multi);
                DataManager.AddStat(PlayerStat.jump, 10f, price);
                break;
            case 4:
                price = (int)(levitationPrice * multi);
                DataManager.AddStat(PlayerStat.levitation, 10f, price);
                break;
            case 5:
                price = (int)(healthPrice * multi);
                DataManager.AddStat(PlayerStat.health, 10f, price);
                break;
            case 6:
                price = (int)(manaPrice * multi);
                DataManager.AddStat(PlayerStat.mana, 10f, price);
                break;
            default:
                // An index outside 0 to 6 throws rather than buying nothing, so a bad index is not
                // silently ignored.
                throw new Exception("Invalid stat index: " + index);
        }
    }

    /// <summary>
    /// Only deactivates; nothing in this class re-activates a hidden row.
    /// </summary>
    private void UpdateMax(PlayerData data)
    {
        // Sets details inactive when on max value

        if (data.damage >= maxDamage)
        {
            // Hides the price text's parent, so that parent should be the container holding the
            // row's price details.
            damagePriceText.transform.parent.gameObject.SetActive(false);
            damageButton.SetActive(false);
        }
        if (data.attack >= maxAttack)
        {
            attackPriceText.transform.parent.gameObject.SetActive(false);
            attackButton.SetActive(false);
        }
        if (data.movement >= maxMovement)
        {
            movementPriceText.transform.parent.gameObject.SetActive(false);
            movementButton.SetActive(false);
        }
        if (data.jump >= maxJump)
        {
            jumpPriceText.transform.parent.gameObject.SetActive(false);
            jumpButton.SetActive(false);
        }
        if (data.levitation >= maxLevitation)
        {
            levitationPriceText.transform.parent.gameObject.SetActive(false);
            levitationButton.SetActive(false);
        }
        if (data.health >= maxHealth)
        {
            healthPriceText.transform.parent.gameObject.SetActive(false);
            healthButton.SetActive(false);
        }
        if (data.mana >= maxMana)
        {
            manaPriceText.transform.parent.gameObject.SetActive(false);
            manaButton.SetActive(false);
        }
    }
}
