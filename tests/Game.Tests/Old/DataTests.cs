using System.Collections.Generic;
using System.Linq;
using RalbeVex.Private;
using RalbeVex.Public;
using Xunit;

[Collection("Game")]
public class DataTests
{
    readonly GameFixture game;

    public DataTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void SavedValueLaysOverTheResourceCategoryAndSurvivesARestart()
    {
        AY_Data.DeleteKey("gameparams", "show_master_level");
        Assert.Equal(40, AY_Data.GetInt("gameparams", "show_master_level", 0));
        AY_Data.SetInt("gameparams", "show_master_level", 7, true);

        Dictionary<string, DataClass> cache = GameFixture.GetField<Dictionary<string, DataClass>>(typeof(AY_Data), "categories");
        Dictionary<string, DataClass> running = new Dictionary<string, DataClass>(cache);
        cache.Clear();
        try
        {
            AY_Data.AddResourceCategory("gameparams", "Data/gameparams");
            Assert.Equal(7, AY_Data.GetInt("gameparams", "show_master_level", 0));
            Assert.Equal(21, AY_Data.GetInt("gameparams", "crossy_tutorial_level", 0));
        }
        finally
        {
            cache.Clear();
            foreach (KeyValuePair<string, DataClass> pair in running)
            {
                cache[pair.Key] = pair.Value;
            }
            AY_Data.DeleteKey("gameparams", "show_master_level");
            AY_Data.Save("gameparams");
        }
        Assert.Equal(40, AY_Data.GetInt("gameparams", "show_master_level", 0));
    }

    [Fact]
    public void MissingResourceFileLeavesTheCategoryEmptyAndReadsFallBack()
    {
        int logged = game.Log.Count;
        AY_Data.AddResourceCategory("tests_missing", "Data/no_such_file");

        Assert.Contains("Warning: AY_Data: no resource at Data/no_such_file", game.Log.Skip(logged));
        Assert.Equal(0, AY_Data.GetJsonNode("tests_missing").Count);
        Assert.Equal(5, AY_Data.GetInt("tests_missing", "any", 5));
        Assert.Null(AY_Data.GetString("tests_missing", "any"));
    }

    [Fact]
    public void LocalizationGivesTheGameAndSdkTextsOfTheLanguage()
    {
        Assert.Equal("en", AY_Localization.Language);
        Assert.Equal("{0}x{1}, {2} levels", AY_Localization.GetViewText("MainLevelScreen", "MainLevelItemDesc"));
        Assert.Equal("Score: ", AY_Localization.GetText("WinSubLevel4"));
        Assert.Equal("NoSuchText", AY_Localization.GetViewText("MainLevelScreen", "NoSuchText"));
        Assert.Equal("OK", AY_LocalizationForAY.localizationInfo.BtnOK);
    }
}
