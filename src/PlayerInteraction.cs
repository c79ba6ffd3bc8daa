/*
 * Lets the player use a barrel they stand beside, pick up primary weapon items on contact, and
 * drop the current weapon. Trigger enter and exit track the last barrel entered in activeObject,
 * which the Interact action uses. Touching a PrimaryItem hands its stats to PlayerAttack, destroys
 * the pickup and shows the matching held model from itemDisplays. Drop clears PlayerAttack's
 * primary and hides every display. Handlers are added in Start and removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInteraction : MonoBehaviour
{
    /// <summary>
    /// Leaving any barrel clears this, so with overlapping barrels, exiting one clears it while
    /// still inside another.
    /// </summary>
    private GameObject activeObject;
    private PlayerInput playerInput;
    private InputAction interaction;
    private InputAction drop;
    private Action<InputAction.CallbackContext> onInteract;
    private Action<InputAction.CallbackContext> onDrop;

    /// <summary>
    /// Index order must match PickUpPrimary: Water Staff 0, Fire Staff 1, Arcane Staff 2.
    /// </summary>
    [SerializeField] private GameObject[] itemDisplays;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        interaction = playerInput.actions["Interact"];
        drop = playerInput.actions["Drop"];
    }

    private void OnEnable()
    {
        interaction.Enable();
        drop.Enable();
    }

    private void OnDisable()
    {
        interaction.Disable();
        drop.Disable();
    }

    void Start()
    {
        interaction.performed += onInteract = _ =>
        {
            if (activeObject != null && activeObject.CompareTag("Barrel"))
            {
                activeObject.GetComponent<Barrel>().Interact();
            }
        };
        drop.performed += onDrop = _ => DropPrimary();
    }

    /// <summary>
    /// The actions asset outlives the scene, so the handlers go with this object.
    /// </summary>
    private void OnDestroy()
    {
        interaction.performed -= onInteract;
        drop.performed -= onDrop;
    }

    private void PickUpPrimary(GameObject primaryObject)
    {
        var playerAttack = GetComponent<PlayerAttack>();
        // While a primary is held, the item is left where it is.
        if (playerAttack.hasPrimary) return;
        // Hides every display before the matching one is switched on.
        DropPrimary();
        PrimaryStats pStats = primaryObject.GetComponent<PrimaryItem>().stats;
        playerAttack.GetPrimary(pStats);
        Destroy(primaryObject);

        switch (pStats.itemName)
        {
            case "Water Staff": itemDisplays[0].SetActive(true); break;
            case "Fire Staff": itemDisplays[1].SetActive(true); break;
            case "Arcane Staff": itemDisplays[2].SetActive(true); break;
            // A new staff needs a case here and a display slot; any other name throws after the
            // stats were already handed over and the pickup destroyed.
            default: throw new Exception("Invalid item name.");
        }
    }

    private void DropPrimary()
    {
        GetComponent<PlayerAttack>().DropPrimary();
        foreach (GameObject item in itemDisplays)
        {
            item.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Barrel"))
        {
            activeObject = other.gameObject;
        }
        else if (other.CompareTag("PrimaryItem"))
        {
            PickUpPrimary(other.gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PrimaryItem"))
        {
            // Retrying while overlapping means an item the player stands on is taken on the first
            // step after dropping the current one.
            PickUpPrimary(other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Barrel"))
        {
            activeObject = null;
        }
    }
}
