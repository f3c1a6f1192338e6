// Stand-in for the C1.Win.C1Input library. The program only imports the namespace and uses none of its
// types; a namespace reaches another assembly only through a type, hence the empty one below.
namespace C1.Win.C1Input
{
    internal static class NamespaceHolder
    {
    }
}
