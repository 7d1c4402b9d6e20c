// Stands in for Mathos.Parser: the code only imports the namespace.
namespace Mathos.Parser
{
	internal static class MathosParserNamespace { }
}
