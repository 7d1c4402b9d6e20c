/// <summary>
/// Called with the text of a game server reply.
/// </summary>
public delegate void KonbiniRes(string res);
