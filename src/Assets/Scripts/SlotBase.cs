public class SlotBase
{
    // キャラクター種別（SaveData.SelectCharacterIndexの値）
    public enum CharaType
    {
        YACHIYO = 1,
        SAKURA  = 5,
        MOMONO  = 7,
        KOYOMI  = 8,
        NICO    = 9,
        MADOKA  = 10,
    }
}
