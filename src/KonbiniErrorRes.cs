/// <summary>
/// Called when a game server request fails.
/// </summary>
public delegate void KonbiniErrorRes();
