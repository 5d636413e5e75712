/// <summary>
/// Serializable option sets, each a short list of named choices numbered from zero with no explicit
/// values.
/// </summary>
[System.Serializable]
public enum TweakMode34 {
    Basic,
    Complex,
}

[System.Serializable]
public enum HDRBloomMode {
    Auto,
    On,
    Off,
}

[System.Serializable]
public enum BloomScreenBlendMode {
    Screen,
    Add,
}

[System.Serializable]
public enum LensflareStyle34 {
    Ghosting,
    Anamorphic,
    Combined,
}
