/*
 * Swaps the visible panel from this one back to the main menu.
 */
using UnityEngine;

public class BindMenu : MonoBehaviour
{
    [SerializeField] private GameObject mainMenu;

    public void GoMenu()
    {
        mainMenu.SetActive(true);
        gameObject.SetActive(false);
    }
}
