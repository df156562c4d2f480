using System;
using System.IO;
using System.Linq;
using NUtility.Shared;
using Xunit;

namespace ThePit.Tests.NUtility
{
    public class UtilityJobTests
    {
        [Theory]
        [InlineData("  GM ", false)]
        [InlineData("xadmin", true)]
        public void AccountNameBlacklist_RejectsReservedNamesExactly(string name, bool allowed)
        {
            Assert.Equal(allowed, AccountNameBlacklist.IsNameAllowed(name));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(867999, 29)]
        [InlineData(2000000, 30)]
        public void LevelHelper_LevelFromXp(int xp, int level)
        {
            Assert.Equal(level, LevelHelper.GetLevelAsInt(xp));
        }

        [Fact]
        public void LevelHelper_FractionalLevelAndXpRange()
        {
            Assert.Equal(2.5, LevelHelper.GetLevelAsDouble(1500), 6);
            Assert.Equal(868000, LevelHelper.GetXp(30));
            Assert.Throws<NotSupportedException>(() => LevelHelper.GetXp(0));
            Assert.Throws<NotSupportedException>(() => LevelHelper.GetXp(31));
        }

        [Fact]
        public void NFileHelper_SavesReadsAndDeletes()
        {
            var path = Path.Combine(Path.GetTempPath(), "nfile_" + Guid.NewGuid().ToString("N"));
            Assert.Null(NFileHelper.TryReadAllBytes(null, path));

            NFileHelper.TrySaveFile(null, path, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, NFileHelper.TryReadAllBytes(null, path));

            NFileHelper.TrySaveFile(null, path, new[] { "a", "b" }, false);
            Assert.Equal(new[] { "a", "b" }, NFileHelper.TryReadAllLines(null, path));

            NFileHelper.TryDeleteFile(null, path);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void NKeyGenerator_UsesOnlyUnambiguousCapitals()
        {
            var key = NKeyGenerator.GenerateAlpha(200);
            Assert.Equal(200, key.Length);
            Assert.All(key, c => Assert.Contains(c, "ABCDEFGHJKPQRSTXYZ"));
            Assert.Throws<Exception>(() => NKeyGenerator.GenerateAlpha(0));
        }

        [Fact]
        public void Arrays_MergeSkipsNullsAndHashIsOrderSensitive()
        {
            Assert.Equal(new[] { 1, 2, 3 }, Arrays.Merge(new[] { 1 }, null, new[] { 2, 3 }).ToArray());
            Assert.Equal(Arrays.ComputeHash(1, 2, 3), Arrays.ComputeHash(1, 2, 3));
            Assert.NotEqual(Arrays.ComputeHash(1, 2, 3), Arrays.ComputeHash(3, 2, 1));
        }
    }
}
