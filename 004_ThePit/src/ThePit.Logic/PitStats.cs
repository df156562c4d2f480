/*
 * Shared base for stat blocks that hold eight float stats and can be sent over the network. Each
 * setter skips values that NFloat.NearEquals judges equal to the current one and otherwise calls
 * OnChanged.
 */
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic
{
    public abstract class PitStats : SbNetSendable, IPitStats
    {
        #region Private Fields

        private float _maxHealth;
        private float _defense;
        private float _magic;
        private float _luck;
        private float _attack;
        private float _aim;
        private float _deflect;
        private float _evasion;

        #endregion

        #region Public Properties

        /// <summary>
        /// Comparing with NearEquals rather than == keeps float rounding noise from raising a
        /// change.
        /// </summary>
        public float MaxHealth { get { return _maxHealth; } set { if (NFloat.NearEquals(_maxHealth, value)) return; _maxHealth = value; OnChanged(); } }

        public float Defense { get { return _defense; } set { if (NFloat.NearEquals(_defense, value)) return; _defense = value; OnChanged(); } }

        public float Magic { get { return _magic; } set { if (NFloat.NearEquals(_magic, value)) return; _magic = value; OnChanged(); } }

        public float Luck { get { return _luck; } set { if (NFloat.NearEquals(_luck, value)) return; _luck = value; OnChanged(); } }

        public float Attack { get { return _attack; } set { if (NFloat.NearEquals(_attack, value)) return; _attack = value; OnChanged(); } }

        public float Aim { get { return _aim; } set { if (NFloat.NearEquals(_aim, value)) return; _aim = value; OnChanged(); } }

        public float Deflect { get { return _deflect; } set { if (NFloat.NearEquals(_deflect, value)) return; _deflect = value; OnChanged(); } }

        public float Evasion { get { return _evasion; } set { if (NFloat.NearEquals(_evasion, value)) return; _evasion = value; OnChanged(); } }

        #endregion
    }
}
