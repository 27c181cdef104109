/// <summary>
/// Per-frame game-2 input contract: initialize with GameBase, scale and read power, check end.
/// </summary>
public interface IGame2Input
{
    void Update();
    void Initialize(GameBase _gameBase);
    void SetPowerFactor(float _factor);
    float GetPowerLevel();

    bool IsInputEnd();
}
