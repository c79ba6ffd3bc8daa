/*
 * Toggles pause when the Pause input action fires, flipping timeScale and the pause menu's
 * visibility together. A static active flag, set true on Start, lets other code block pausing.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PauseManager : MonoBehaviour
{
    [SerializeField] private GameObject pauseMenu;
    private PlayerInput playerInput;
    private InputAction pause;
    /// <summary>
    /// Static, so PlayerHit.GameOver can switch it off; the static value persists across scene
    /// loads, which is why Start sets it back to true.
    /// </summary>
    public static bool active = true;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        pause = playerInput.actions["Pause"];
    }

    private void OnEnable()
    {
        pause.Enable();
        pause.performed += Pause;
    }

    private void OnDisable()
    {
        pause.Disable();
        pause.performed -= Pause;
    }

    private void Start()
    {
        active = true;
    }

    private void Pause(InputAction.CallbackContext _)
    {
        if (!active) return;
        // Any nonzero timeScale becomes 0; only exactly 0 goes back to 1.
        Time.timeScale = Time.timeScale == 0 ? 1 : 0;
        pauseMenu.SetActive(!pauseMenu.activeSelf);
    }
}
