using System.IO;
using Sylania;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SettingsSavedToDiskAreReadBackByTheNextRun()
        {
            var dataPath = TestWorld.Begin();
            var settings = UserSettings.Instance;
            settings.MarkLevelPassed("level3");
            settings.SetPlayerRuneBonus(Runes.RuneType.Armor, 2.5f);
            settings.SaveInventoryRune(Runes.RuneType.Armor, 2, 0);
            settings.Difficulty = DifficultyLevel.Hard;
            settings.Save();
            Assert.DoesNotContain("level3", File.ReadAllText(Path.Combine(dataPath, "..", "data.sav")));

            TestWorld.Begin(dataPath);
            var loaded = UserSettings.Instance;
            Assert.NotSame(settings, loaded);
            Assert.True(loaded.IsLevelPassed("level3"));
            Assert.Equal(2.5f, loaded.GetPlayerRuneBonus(Runes.RuneType.Armor));
            Assert.Equal(Runes.RuneType.Armor, loaded.GetInventoryRune(0).Key);
            Assert.Equal(DifficultyLevel.Hard, loaded.Difficulty);
        }

        [Fact]
        public void ResetRemovesTheSaveFile()
        {
            var dataPath = TestWorld.Begin();
            UserSettings.Instance.Save();
            Assert.True(File.Exists(Path.Combine(dataPath, "..", "data.sav")));
            UserSettings.RemoveSaveFile();
            Assert.False(File.Exists(Path.Combine(dataPath, "..", "data.sav")));
        }
    }
}
