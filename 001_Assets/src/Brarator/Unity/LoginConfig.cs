/*
 * Login section of the client settings. Default, run from the constructor, sets an empty LastName
 * and turns RememberPassword on; counters and flags start at zero or false.
 */
namespace Brarator.Unity
{
    public class LoginConfig
    {
        public LoginConfig()
        {
            Default();
        }

        public string LastName { get; set; }

        public bool RememberPassword { get; set; }

        public int TotalLogins { get; set; }

        public bool ClosedCreateAccountPrompt
        {
            get;
            set;
        }

        public bool ViewedNewPlayerGuide
        {
            get;
            set;
        }

        public void Default()
        {
            LastName = string.Empty;
            RememberPassword = true;
        }
    }
}
