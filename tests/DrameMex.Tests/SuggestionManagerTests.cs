/*
 * Checks that Select ranks name matches before path matches and then description matches, and cuts
 * the list at MaxSuggestions.
 */
using Xunit;

namespace DrameMex.Tests {
	public class SuggestionManagerTests {
		[Fact]
		public void SelectRanksNameThenPathThenDescriptionAndCuts() {
			SuggestionManager.MaxSuggestions = 4;
			SuggestionManager.AddSystem("Zeta", "ID_ZETA", "Opens the note pad");
			SuggestionManager.AddSystem("Omega", "ID_OMEGA", "A notepad of its own");
			SuggestionManager.AddSystem("Alpha", "TOOLS_!NOTEPAD", "Edits text");
			SuggestionManager.AddSystem("MyNotes", "ID_MYNOTES", "Keeps notes");
			SuggestionManager.AddSystem("Notepad", "ID_NOTEPAD", "Edits text");
			SuggestionManager.AddSystem("Calculator", "ID_CALC", "Adds numbers");

			// Calculator holds no NOTE. Of the two entries matched only by description, Omega
			// falls past the limit of four.
			var names = System.Array.ConvertAll(SuggestionManager.Select("NOTE"), x => x.DisplayName);
			Assert.Equal(new[] { "Notepad", "MyNotes", "Alpha", "Zeta" }, names);
		}
	}
}
