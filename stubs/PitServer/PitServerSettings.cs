// Stand-in for the game server's configuration (stubs/PitServer): the port, the staff account,
// the accounts that exist at start and the private key that the login blobs are encrypted to,
// read from PitServer.settings ("Key = Value" a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace ThePit.Stubs.Server
{
    public class PitServerSettings
    {
        public const int DEFAULT_PORT = 22665;

        public int Port = DEFAULT_PORT;
        public string StaffAccount = string.Empty;
        public ECDiffieHellman PrivateKey;
        public readonly List<string[]> Accounts = new List<string[]>();

        public static PitServerSettings Load(string path)
        {
            var settings = new PitServerSettings();
            if (!File.Exists(path))
            {
                return settings;
            }

            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (line.StartsWith("#") || split < 0)
                {
                    continue;
                }
                string key = line.Substring(0, split).Trim();
                string value = line.Substring(split + 1).Trim();

                switch (key)
                {
                    case "Port":
                        settings.Port = int.Parse(value);
                        break;
                    case "StaffAccount":
                        settings.StaffAccount = value;
                        break;
                    case "PrivateKey":
                        settings.PrivateKey = ECDiffieHellman.Create();
                        settings.PrivateKey.ImportPkcs8PrivateKey(Convert.FromBase64String(value), out _);
                        break;
                    case "Account":
                        settings.Accounts.Add(Array.ConvertAll(value.Split(','), o => o.Trim()));
                        break;
                }
            }
            return settings;
        }
    }
}
