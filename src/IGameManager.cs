/// <summary>
/// The game controller keeps these on a stack; only the top one has control.
/// </summary>
public interface IGameManager
{
    void TakeOverControl(GameController gameController);

    void ReleaseControl();
}
