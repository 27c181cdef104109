/// <summary>
/// フェーズ取得APIの応答
/// </summary>
public class GetPhase
{
    [System.Serializable]
    public class PhaseData
    {
        public int phase;
    }
}
