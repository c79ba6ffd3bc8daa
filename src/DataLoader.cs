/*
 * On Awake, reads DataManager.Instance, which finds or creates the persistent data manager whose
 * Awake loads the saved files.
 */
using UnityEngine;

public class DataLoader : MonoBehaviour
{
    private void Awake()
    {
        DataManager.Instance.Load();
    }
}
