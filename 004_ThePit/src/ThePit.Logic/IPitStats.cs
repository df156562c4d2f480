/*
 * Eight read-write float stats shared by stat-bearing objects. StatType lists the same eight in
 * the same order, after NULL, so a value-based mapping lines up.
 */
namespace ThePit.Logic
{
    /// <summary>
    /// Things which can have stats!
    /// </summary>
    public interface IPitStats
    {
        float MaxHealth { get; set; }

        float Defense { get; set; }

        float Magic { get; set; }

        float Luck { get; set; }

        float Attack { get; set; }

        float Aim { get; set; }

        float Deflect { get; set; }

        float Evasion { get; set; }
    }
}
