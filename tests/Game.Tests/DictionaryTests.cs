/*
 * Plays level 11 and swipes LOW as an answer and OWL as a bonus word. It checks that the
 * dictionary lists each in its own grid, and that a tapped word shows its definition with no
 * internet error.
 */
using System;
using SYVORIX;
using Xunit;

/// <summary>
/// The words found in a level, answers and bonus words, looked up in the dictionary from
/// the play screen.
/// </summary>
[Collection("Game")]
public class DictionaryTests
{
    readonly GameFixture game;

    public DictionaryTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void FoundWordsAreListedAndATappedWordShowsItsDefinition()
    {
        game.Play(11);
        game.Do("swipe LOW", "swipe OWL", "tap btn_Dic");
        DicDialog dictionary = game.View<DicDialog>();
        // Joins the captions of a grid's items with spaces, in child order; a grid with one word
        // gives just that word.
        Func<AY_GridView, string> words = grid => string.Join(" ", Array.ConvertAll(grid.GetComponentsInChildren<AY_GridView.AY_GridItemViewBase>(), item => item.data.caption));
        Assert.Equal("LOW", words(dictionary.m_AnswerGridView));
        Assert.Equal("OWL", words(dictionary.m_ExtraGridView));

        game.Do("tap OWL");
        Assert.True(dictionary.m_DefinitionView.activeSelf);
        Assert.False(dictionary.m_InternetError.activeSelf);
        // The part of speech, a newline, the definition, then two newlines.
        Assert.Equal("noun\nnocturnal bird of prey with hawk-like beak and claws and large head with front-facing eyes\n\n", dictionary.m_ExplainText.text);
    }
}
