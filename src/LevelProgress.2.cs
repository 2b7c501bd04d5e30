using System;

internal delegate int LevelProgressChar( Level lvl );

/// <summary>
/// Each member is one bit, so 5 means InventoryPassed and TutorialCompleted together.
/// </summary>
[Flags]
public enum LevelProgressFlags {
    InventoryPassed = 1 << 0,
    Bought = 1 << 1,
    TutorialCompleted = 1 << 2,

    ScoreChanged = 1 << 3
}
