using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Logic
{
    public class PitUtilityTests
    {
        [Theory]
        [InlineData("  bob  the   brave ", true, "Bob the brave")]
        [InlineData("<b>sam</b>", true, "Sam")]
        [InlineData("x", true, "X")]
        [InlineData("\u00e9lan", false, "lan")]
        [InlineData("<i></i>", true, "")]
        [InlineData(null, true, "")]
        public void PrepareNameStripsMarkupAndOddCharacters(string name, bool upperFirst, string expected)
        {
            Assert.Equal(expected, PitUtility.PrepareName(name, upperFirst));
        }

        [Fact]
        public void PrepareTextsCutAndFilterAsEachFieldAllows()
        {
            string longText = string.Concat(Enumerable.Repeat("abcdefghij", 60));
            Assert.Equal(200, PitUtility.PrepareChatInput(longText).Length);
            Assert.Equal(26, PitUtility.PrepareMailSubject(longText).Length);
            Assert.Equal(500, PitUtility.PrepareMailBody(longText).Length);
            Assert.Equal(220, PitUtility.PrepareGuildMotd(longText).Length);
            Assert.Equal("**** happens", PitUtility.PrepareMailSubject("shit  happens"));
            Assert.Equal("what a shit day", PitUtility.PrepareChatInput("what a  shit day"));
            Assert.Equal("BobSmith", PitUtility.PreparePlayerNameSearch("Bob Smith!"));
            Assert.Equal(16, PitUtility.PreparePlayerNameSearch(longText).Length);
        }

        [Theory]
        [InlineData("guild", "ab", "Name is too short! Use at least 3 letters and/or spaces!")]
        [InlineData("guild", "Seventeen Letters", "Name is too long! Maximum of 16 letters and/or spaces!")]
        [InlineData("guild", "The  Band", "Name contains double spaces!")]
        [InlineData("guild", "Bitch Please", "Name contains a word that is not allowed!")]
        [InlineData("guild", "Band 2", "Name may only contain letters and/or spaces!")]
        [InlineData("guild", "The Band", null)]
        [InlineData("fighter", "Bob \u00e9", "Name contains invalid characters!")]
        [InlineData("fighter", "Bob ", "Name cannot end with a space!")]
        [InlineData("fighter", " Bob", "Name cannot start with a space!")]
        [InlineData("fighter", "Bob-O'Neil 3rd", null)]
        [InlineData("item", "Twenty One Characters", "Name is too long! Maximum of 20 letters and/or spaces!")]
        [InlineData("title", "The Twenty-Two Letters", null)]
        public void NameValidatorsGiveTheFirstBrokenRule(string kind, string name, string expected)
        {
            string error;
            bool valid = kind switch
            {
                "guild" => PitUtility.IsGuildNameValid(name, out error),
                "fighter" => PitUtility.IsFighterNameValid(name, out error),
                "item" => PitUtility.IsItemNameValid(name, out error),
                _ => PitUtility.IsPlayerTitleValid(name, out error),
            };
            Assert.Equal(expected, error);
            Assert.Equal(expected == null, valid);
        }

        [Theory]
        [InlineData(0, false, false, 1, 3, "You must select a fighter!")]
        [InlineData(2, false, false, 3, 5, "You must select at least 3 fighters!")]
        [InlineData(4, false, false, 1, 3, "You may only select 3 fighters!")]
        [InlineData(2, true, false, 1, 3, "Me does not control Stray!")]
        [InlineData(2, false, true, 1, 3, "Fighter 2 is marked for hire!\nCancel the fighter's sale first!")]
        [InlineData(3, false, false, 1, 3, null)]
        public void ValidateSquadChecksCountsOwnersAndSales(int count, bool foreign, bool forSale, int min, int max, string expected)
        {
            var me = new PitPlayer(false) { Name = "Me" };
            var fighters = Enumerable.Range(1, count).Select(i => new PitFighter(false) { Name = "Fighter " + i, Player = me }).ToList();
            if (foreign)
                fighters.Insert(0, new PitFighter(false) { Name = "Stray", Player = new PitPlayer(false) });
            if (forSale)
                fighters[1].SalePrice = 500;
            fighters.Add(null);

            Assert.Equal(expected == null, PitUtility.ValidateSquad(min, max, true, me, fighters, out string error));
            Assert.Equal(expected, error);
        }
    }
}
