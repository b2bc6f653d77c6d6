/// <summary>
/// What the control panel offers: Idle every button but stop, Spin none, AutoSpin only stop.
/// </summary>
public enum GameState
{
    Idle, Spin, AutoSpin
}
