/// <summary>
/// Modes sent to the audio manager; in FreeGame the spin music is skipped.
/// </summary>
public enum GameMode
{
    Normal, Autoplay, FreeGame
}
