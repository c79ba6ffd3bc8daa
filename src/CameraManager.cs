/*
 * Shows camera1 in the normal perspective and camera2 in the flipped one, switching on each
 * perspective change. Start always begins on camera1.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [SerializeField]
    private GameObject camera1, camera2;

    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += ChangePerspective;
    }
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= ChangePerspective;
    }

    void Start()
    {
        camera1.SetActive(true);
        camera2.SetActive(false);
    }

    public void ChangePerspective()
    {
        camera1.SetActive(!FlipManager.flipped);
        camera2.SetActive(FlipManager.flipped);
    }
}
