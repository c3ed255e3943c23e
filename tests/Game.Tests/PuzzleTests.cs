/*
 * Drives the game with GameFixture's scripted taps, swipes and typed text. One test makes a puzzle
 * from words, reads the code CreatePuzzleScreen shows, fetches the puzzle back by that code and
 * plays it. The other two check that too-short words and an unknown code are refused.
 */
using System.Linq;
using Xunit;

/// <summary>
/// A player's puzzle made on CreatePuzzleScreen, kept by the share server, fetched by its
/// code in FetchPuzzleDialog and played.
/// </summary>
[Collection("Game")]
public class PuzzleTests
{
    readonly GameFixture game;

    public PuzzleTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void CreatedPuzzleIsFetchedByItsCodeAndPlayedWithoutMovingTheLevel()
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel3");

        game.Do("tap btn_CreatePuzzle", "type WordsInputField cat tea", "tap btn_Create");
        string shown = game.View<CreatePuzzleScreen>().CodeText.text;
        Assert.StartsWith("Puzzle code: ", shown);
        // The code is whatever follows the fixed prefix, so the prefix check just above must hold
        // for this cut to be right.
        string code = shown.Substring("Puzzle code: ".Length);

        game.Do("tap btn_Back", "tap btn_FetchPuzzle", "type CodeInputField " + code, "tap btn_Fetch");
        PlayScreen play = game.View<PlayScreen>();
        // Sorting the letter buttons makes the check independent of wheel order: CAT and TEA
        // together give A A C E T T.
        Assert.Equal("AACETT", string.Concat(play.GetComponentsInChildren<CharButton>().Select(b => b.CharacterText).OrderBy(c => c)));

        game.Do("swipe CAT", "swipe TEA");
        Assert.IsType<HomeScreen>(game.Views.GetCurrScreen());
        // TopLevel is still the 3 set by gotolevel3, so winning a fetched puzzle does not advance
        // the player's own progress.
        Assert.Equal(3, GameApp.player.TopLevel);
        game.Home();
    }

    [Fact]
    public void WordsOutsideThreeToSevenLettersMakeNoPuzzle()
    {
        game.Home();
        game.Do("tap btn_CreatePuzzle", "type WordsInputField at", "tap btn_Create");
        Assert.Equal("Words of A to Z, 3 to 7 letters in all.", game.View<CreatePuzzleScreen>().CodeText.text);
    }

    [Fact]
    public void UnknownPuzzleCodeIsRefusedAndTheDialogStays()
    {
        game.Home();
        game.Do("tap btn_FetchPuzzle", "type CodeInputField 999", "tap btn_Fetch");
        Assert.Equal("No puzzle has this code.", game.View<FetchPuzzleDialog>().MessageText.text);
        Assert.IsType<HomeScreen>(game.Views.GetCurrScreen());
    }
}
