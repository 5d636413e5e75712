/// <summary>
/// Serializable option sets for depth-of-field settings; BackgroundAndForeground is 0x3, the
/// bitwise union of Background and Foreground.
/// </summary>
[System.Serializable]
public enum BokehDestination {
    Background = 0x1,
    Foreground = 0x2,
    BackgroundAndForeground = 0x3,
}

[System.Serializable]
public enum DofResolution {
    High = 2,
    Medium = 3,
    Low = 4,
}

[System.Serializable]
public enum DofBlurriness {
    Low = 1,
    High = 2,
    VeryHigh = 4,
}

[System.Serializable]
public enum Dof34QualitySetting {
    OnlyBackground = 1,
    BackgroundAndForeground,
}
