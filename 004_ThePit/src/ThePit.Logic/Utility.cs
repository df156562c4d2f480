using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using NUtility.Shared;

namespace ThePit.Logic
{
    //...PitUtility class
    public static class PitUtility
    {
        //--- VALIDATION

        //--- Squads
        public static bool ValidateSquad(int minSquadSize, int maxSquadSize, bool testFighterStatus, PitPlayer leader, IEnumerable<PitFighter> fighters, out string errorMsg)
        {
            if (leader == null)
            {
                errorMsg = "Player leader is null!";
                return false;
            }

            int memberCount = 0;
            foreach (PitFighter fighter in fighters)
            {
                //--- Skip empty slots
                if (fighter == null)
                    continue;

                //--- Count the fighter
                memberCount++;

                //--- This function compares the fighter with the leader and writes the error if it fails
                if (!ValidateFighterForSquad(leader, fighter, testFighterStatus, out errorMsg))
                    return false;
            }

            //--- First we make sure at least one fighter is selected
            if (memberCount == 0)
            {
                errorMsg = "You must select a fighter!";
                return false;
            }

            //--- Then we make sure there are at least the minimum number of fighters
            if (memberCount < minSquadSize)
            {
                errorMsg = "You must select at least " + minSquadSize + " fighters!";
                return false;
            }

            //--- Then we make sure there are not more fighters than the maximum number
            if (memberCount > maxSquadSize)
            {
                errorMsg = "You may only select " + maxSquadSize + " fighters!";
                return false;
            }

            //--- Return true
            errorMsg = null;
            return true;
        }
        public static bool ValidateFighterForSquad(PitPlayer leader, PitFighter fighter, bool testStatus, out string errorMsg)
        {
            //--- Test to see if the fighter is available for battle
            if (testStatus && fighter.Status != FighterStatusType.NULL)
            {
                errorMsg = fighter.Name + " is busy! (" + fighter.Status.GetName() + ")";
                return false;
            }

            //--- Check to make sure all fighters belong to the player who is the squad leader
            if (fighter.Player != leader)
            {
                errorMsg = leader.Name+" does not control "+fighter.Name+"!";
                return false;
            }

            //--- Check if the fighter is set to sell with a ticket
            if (fighter.SalePrice > 0)
            {
                errorMsg = fighter.Name + " is marked for hire!\nCancel the fighter's sale first!";
                return false;
            }

            //--- Return true
            errorMsg = null;
            return true;
        }

        //--- Guild Message
        public static string PrepareGuildMotd(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            text = RegexHelper.StripDoubleSpaces(text);
            text = RegexHelper.StripToAlphaNumericSpecial(text, true, false);
            text = RegexHelper.StripMarkup(text).Trim();
            text = ProfanityFilter.Clean(text);

            if (text.Length > PitConstants.GUILD_MOTD_MAX_LENGTH)
                return text.Substring(0, PitConstants.GUILD_MOTD_MAX_LENGTH);

            return text;
        }

        //--- Guild Hall
        public static bool CanDeployGuildHall(PitDungeon guildDungeon, DungeonNode publicEntrancePortalNode, out DungeonNode entrancePortalDestinationNode, out DungeonNode guildExitPortalNode, out DungeonNode guildExitDestinationNode, out string errorMsg)
        {
            //--- We must not be null
            if (guildDungeon == null)
            {
                entrancePortalDestinationNode = null;
                guildExitPortalNode = null;
                guildExitDestinationNode = null;
                errorMsg = "Guild dungeon is null!";
                return false;
            }
            if (publicEntrancePortalNode == null)
            {
                entrancePortalDestinationNode = null;
                guildExitPortalNode = null;
                guildExitDestinationNode = null;
                errorMsg = "Entrance node is null!";
                return false;
            }

            //--- Dungeon settings must agree
            PitDungeon publicDungeon = publicEntrancePortalNode.Dungeon;
            if (!publicDungeon.IsPvPAllowed)
            {
                entrancePortalDestinationNode = null;
                guildExitPortalNode = null;
                guildExitDestinationNode = null;
                errorMsg = PitConstants.NoPvPMsg;
                return false;
            }
            if (publicDungeon.BlockGuildHalls)
            {
                entrancePortalDestinationNode = null;
                guildExitPortalNode = null;
                guildExitDestinationNode = null;
                errorMsg = "Guild Halls cannot be placed in this dungeon!";
                return false;
            }

            //--- Entrance node must be at the center of the guild dungeon
            entrancePortalDestinationNode = guildDungeon.GetCenterNode().N;

            //--- Entrance node must be able to be a portal to it
            if (!publicEntrancePortalNode.GetCanBePortalTo(entrancePortalDestinationNode, false, true, false, true, out errorMsg))
            {
                guildExitPortalNode = null;
                guildExitDestinationNode = null;
                return false;
            }

            //--- Exit node must be part of the guild dungeon
            guildExitPortalNode = entrancePortalDestinationNode.N;

            //--- Exit destination node must be a neighbor of the entrance node
            guildExitDestinationNode = publicEntrancePortalNode.Neighbors.FirstOrDefault();

            //--- Exit node must be able to be a portal to it
            return guildExitPortalNode.GetCanBePortalTo(guildExitDestinationNode, true, false, false, false, out errorMsg);
        }

        //--- Assert
        public static void AssertHardcoreFighterName(PitFighter fighter)
        {
            //--- Make sure the hardcore marker is appended if needed
            if (fighter.IsHardcore)
            {
                if (!fighter.Name.EndsWith("*"))
                    fighter.Name += "*";
                return;
            }

            //--- Also remove the hardcore marker if is not needed
            if (fighter.Name.Contains("*"))
                fighter.Name = fighter.Name.Replace("*", "");
        }

        //--- Sanitization

        //--- Chat
        public static string PrepareChatInput(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            //--- Strip double spaces
            text = RegexHelper.StripDoubleSpaces(text);

            //--- Replace all user typed markup slashes with a special character
            text = RegexHelper.StripToAlphaNumericSpecial(text, true, false);

            //--- Replace our markup with nothing
            text = RegexHelper.StripMarkup(text).Trim();

            if (text.Length > PitConstants.CHAT_LINE_MAX_LENGTH)
                return text.Substring(0, PitConstants.CHAT_LINE_MAX_LENGTH);

            return text;
        }

        //--- Mail
        public static string PrepareMailSubject(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            //--- Strip double spaces
            text = RegexHelper.StripDoubleSpaces(text);

            //--- Replace all user typed markup slashes with a special character
            text = RegexHelper.StripToAlphaNumericSpecial(text, true, false);

            //--- Replace our markup with nothing
            text = RegexHelper.StripMarkup(text).Trim();

            //--- Filter profanity
            text = ProfanityFilter.Clean(text);

            if (text.Length > PitConstants.MAIL_MAX_SUBJECT_LENGTH)
                return text.Substring(0, PitConstants.MAIL_MAX_SUBJECT_LENGTH);

            return text;
        }
        public static string PrepareMailBody(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            //--- Strip double spaces
            text = RegexHelper.StripDoubleSpaces(text);

            //--- Replace all user typed markup slashes with a special character
            text = RegexHelper.StripToAlphaNumericSpecial(text, true, false);

            //--- Replace our markup with nothing
            text = RegexHelper.StripMarkup(text).Trim();

            //--- Filter profanity
            text = ProfanityFilter.Clean(text);

            if (text.Length > PitConstants.MAIL_MAX_BODY_LENGTH)
                return text.Substring(0, PitConstants.MAIL_MAX_BODY_LENGTH);

            return text;
        }

        //--- Search
        public static string PreparePlayerNameSearch(string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return string.Empty;

            //--- Only allow alpha numeric characters
            filter = RegexHelper.StripToAlphaNumeric(filter, false, false);

            if (filter.Length > 16)
                return filter.Substring(0, 16);

            return filter;
        }

        //--- Names
        public static string PrepareName(string name, bool upperCaseFirstLetter = true)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            
            //--- Strip double spaces
            name = RegexHelper.StripDoubleSpaces(name);

            //--- Replace all user typed markup slashes with a special character
            name = RegexHelper.StripToAlphaNumericSpecial(name, true, false);

            //--- Replace our markup with nothing
            name = RegexHelper.StripMarkup(name).Trim();

            if (string.IsNullOrEmpty(name))
                return string.Empty;

            //--- The first letter is always capital?
            if (upperCaseFirstLetter == false)
                return name;
            if (name.Length <= 1)
                return name.ToUpper();

            return char.ToUpper(name[0]) + name.Substring(1);
        }

        //--- Validators
        public static bool IsGuildNameValid(string name, out string errorMsg)
        {
            return IsNameValid(name, PitConstants.GUILD_NAME_MAX_LENGTH, true, false, false, out errorMsg);
        }
        public static bool IsPlayerTitleValid(string title, out string errorMsg)
        {
            return IsNameValid(title, PitConstants.PLAYER_TITLE_MAX_LENGTH, true, true, true, out errorMsg);
        }
        public static bool IsFighterNameValid(string name, out string errorMsg)
        {
            return IsNameValid(name, PitConstants.FIGHTER_NAME_MAX_LENGTH, true, true, true, out errorMsg);
        }
        public static bool IsItemNameValid(string name, out string errorMsg)
        {
            return IsNameValid(name, PitConstants.ITEM_NAME_MAX_LENGTH, true, true, true, out errorMsg);
        }
        private static bool IsNameValid(string name, int maxLength, bool spacesAllowed, bool numbersAllowed, bool specialCharactersAllowed, out string errorMsg)
        {
            //--- Check to see if the name is too short, or too long
            if (name.Length <= 2)
            {
                errorMsg = spacesAllowed ? "Name is too short! Use at least 3 letters and/or spaces!" : "Name is too short! Use at least 3 letters!";
                return false;
            }
            if (name.Length > maxLength)
            {
                errorMsg = spacesAllowed ? "Name is too long! Maximum of " + maxLength + " letters and/or spaces!" : "Name is too long! Maximum of " + maxLength + " letters!";
                return false;
            }

            //--- Check for double spaces
            if (name.Contains("  "))
            {
                errorMsg = "Name contains double spaces!";
                return false;
            }

            //--- Check for profanity
            if (ProfanityFilter.Contains(name))
            {
                errorMsg = "Name contains a word that is not allowed!";
                return false;
            }

            //--- Do a standard check for invalid chracters
            if (!specialCharactersAllowed)
            {
                if (!numbersAllowed)
                {
                    //--- No numbers or special characters allowed
                    if (RegexHelper.ContainsNonAlpha(name, spacesAllowed))
                    {
                        errorMsg = spacesAllowed ? "Name may only contain letters and/or spaces!" : "Name may only contain letters!";
                        return false;
                    }
                }
                else
                {
                    //--- Numbers are allowed, but not special characters
                    if (RegexHelper.ContainsNonAlphaNumeric(name, spacesAllowed))
                    {
                        errorMsg = spacesAllowed ? "Name contains invalid characters!" : "Name contains invalid characters or spaces!";
                        return false;
                    }
                }
            }
            else
            {
                if (!numbersAllowed)
                {
                    //--- Numbers are not allowed, but special characters are
                    if (RegexHelper.ContainsNonAlphaNonSpecial(name, spacesAllowed))
                    {
                        errorMsg = spacesAllowed ? "Name contains numbers or invalid characters!" : "Name contains numbers, invalid characters, or spaces!";
                        return false;
                    }
                }
                else
                {
                    //--- Numbers and special characters are allowed
                    if (RegexHelper.ContainsNonAlphaNumericNonSpecial(name, spacesAllowed))
                    {
                        errorMsg = spacesAllowed ? "Name contains invalid characters!" : "Name contains invalid characters or spaces!";
                        return false;
                    }
                }
            }

            //--- Check for trailing space
            if (name.EndsWith(" "))
            {
                errorMsg = "Name cannot end with a space!";
                return false;
            }

            //--- Check for leading space
            if (name.StartsWith(" "))
            {
                errorMsg = "Name cannot start with a space!";
                return false;
            }

            //--- Return true
            errorMsg = null;
            return true;
        }
    }
}
