// Stand-in for Yarn.ReturningFunction of Yarn Spinner 1.x (the library is not available here).
namespace Yarn
{
    /// <summary>
    /// A function the script can call in an expression, e.g. visited("Node"); the result becomes a
    /// Yarn.Value.
    /// </summary>
    public delegate object ReturningFunction(Value[] parameters);
}
