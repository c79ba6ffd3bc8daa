using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Adds functionality to flip perspective when inout key is pressed. Should be added to the singleton object
/// </summary>
public class FlipManager : MonoBehaviour
{
    private PlayerInput playerInput;
    
    private InputAction perspectiveAction;

    private Action<InputAction.CallbackContext> onPerspective;
    
    /// <summary>
    /// Invoked when the perspective has been changed
    /// </summary>
    public static Action OnPerspectiveChanged;
    
    /// <summary>
    /// Whether the perspective has been flipped
    /// </summary>
    public static bool flipped;
    
    
    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        // The input asset must contain an action named "Perspective", or this lookup fails in
        // Awake.
        perspectiveAction = playerInput.actions["Perspective"];
    }

    private void OnEnable()
    {
        perspectiveAction.Enable();
    }

    private void OnDisable()
    {
        perspectiveAction.Disable();
    }

    private void Start()
    {
        // The handler is added in Start and removed in OnDestroy, since the actions asset outlives
        // this object.
        perspectiveAction.performed += onPerspective = _ =>
        {
            // Boss levels and the lobby are checked before mana, so a blocked flip never spends
            // anything.
            if (LevelManager.IsBossLevel)
            {
                Debug.Log("Cannot flip perspective during boss fight.");
                return;
            }

            if (SceneManager.GetActiveScene().name == "Lobby")
            {
                Debug.Log("Cannot flip perspective in lobby.");
                return;
            }
            
            PlayerController player = FindAnyObjectByType<PlayerController>();

            // The cost is half the mana value stored in PlayerData, so a stored 100 makes each
            // flip cost 50.
            float manaCost = DataManager.Instance.PlayerData.mana / 2f; //half of max mana

            // The flip is refused unless the player has at least the full cost; there is never a
            // partial payment.
            if (player.mana < manaCost)
            {
                Debug.Log("Not enough mana to flip perspective");
                return;
            }

            // Mana is taken before Flip, and OnPerspectiveChanged listeners run afterwards.
            player.mana -= manaCost;

            Flip();
        };
    }

    private void OnDestroy()
    {
        perspectiveAction.performed -= onPerspective;
    }

    /// <summary>
    /// Flips the perspective if called
    /// </summary>
    public static void Flip(Perspective perspective = Perspective.Toggle)
    {
        switch (perspective)
        {
            case Perspective.Toggle:
                flipped = !flipped;
                break;
            case Perspective.Normal:
                flipped = false;
                break;
            case Perspective.Flipped:
                flipped = true;
                break;
        }
        
        // The event fires even when Normal or Flipped leaves flipped unchanged.
        OnPerspectiveChanged?.Invoke();
    }
}
