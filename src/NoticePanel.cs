/*
 * Shows or hides the notice panel once at start, following DataManager's ShowNotice flag.
 */
using UnityEngine;

public class NoticePanel : MonoBehaviour
{
    [SerializeField] private GameObject noticePanel;

    void Start()
    {
        noticePanel.SetActive(DataManager.Instance.ShowNotice);
    }
}
