/*
 * Counts levels in a static counter that this object resets to 1 on Start and advances on each
 * ExitPortal exit, raising OnLevelChange every time.
 */
using System;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static int CurrentLevel { get; private set; }
    /// <summary>
    /// Level 1 gives 1.0 and each level adds 0.1, so level 6 gives 1.5.
    /// </summary>
    public static float Multiplier { get { return 1 + 0.1f * (CurrentLevel - 1); } }
    /// <summary>
    /// Every fifth level counts as a boss level; level 0 is excluded.
    /// </summary>
    public static bool IsBossLevel { get { return (CurrentLevel % 5 == 0) && CurrentLevel != 0; } }
    public static Action OnLevelChange;

    private void Start()
    {
        CurrentLevel = 0;
        NextLevel();
    }

    private void OnEnable()
    {
        ExitPortal.OnExit += NextLevel;
    }

    private void OnDisable()
    {
        ExitPortal.OnExit -= NextLevel;
    }

    private void NextLevel()
    {
        CurrentLevel += 1;
        OnLevelChange?.Invoke();
    }
}
