/// <summary>
/// Serializable two-value mode, Simple or Advanced, usable in inspector fields.
/// </summary>
[System.Serializable]
public enum ColorCorrectionMode {
    Simple,
    Advanced,
}
