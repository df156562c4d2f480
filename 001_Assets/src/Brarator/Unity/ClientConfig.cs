/*
 * Root of the client settings. The constructor fills the login, quality and sound sections with
 * their defaults and sets FontScale to 1, so a fresh instance is complete.
 */
namespace Brarator.Unity
{
    public class ClientConfig
    {
        public ClientConfig()
        {
            Login = new LoginConfig();
            Quality = new QualityConfig();
            Sound = new SoundConfig();
            FontScale = 1.0f;
        }

        public LoginConfig Login { get; set; }

        public QualityConfig Quality { get; set; }

        public SoundConfig Sound { get; set; }

        public bool ShowDebugInfo { get; set; }

        public int LastEulaVersion { get; set; }

        public float FontScale { get; set; }
    }
}
