/// <summary>
/// Serializable set of five edge-detect modes with explicit values zero to four.
/// </summary>
[System.Serializable]
public enum EdgeDetectMode {
    TriangleDepthNormals = 0,
    RobertsCrossDepthNormals = 1,
    SobelDepth = 2,
    SobelDepthThin = 3,
    TriangleLuminance = 4,
}
