// Stands in for PlayMaker (HutongGames.PlayMaker): the code only imports the namespace.
namespace HutongGames.PlayMaker
{
	internal static class PlayMakerNamespace { }
}
