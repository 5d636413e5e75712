/// <summary>
/// Serializable option sets for a blend mode and a three-step resolution.
/// </summary>
[System.Serializable]
public enum ShaftsScreenBlendMode {
    Screen = 0x0,
    Add = 0x1,
}

[System.Serializable]
public enum SunShaftsResolution {
    Low,
    Normal,
    High,
}
