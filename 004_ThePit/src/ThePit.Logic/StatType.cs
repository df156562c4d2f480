/*
 * After NULL, the first eight stats match IPitStats in order, followed by six resists.
 */
namespace ThePit.Logic
{
    public enum StatType
    {
        NULL,

        MaxHealth,
        Defense,
        Magic,
        Luck,

        Attack,
        Aim,
        Deflect,
        Evasion,

        LightningResist,
        FireResist,
        FrostResist,
        PoisonResist,
        DiseaseResist,
        HolyResist
    }
}
