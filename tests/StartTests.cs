/*
 * Starts the game with no save and checks character creation opens.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerGoesFromSplashToCharacterCreation()
	{
		// A new save folder makes this a first-time player.
		Play.Fresh();
		Assert.True(GameState.Instance.creationScene.gameObject.activeSelf);
		Assert.Contains("Create your character", Play.Do("show CreationScene"));
	}
}
