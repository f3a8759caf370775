/// <summary>
/// Enumerates cast origins: the centre of the camera or the mouse.
/// </summary>
public enum CastType { CenterOfCamera, Mouse}
