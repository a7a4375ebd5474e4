/*
 * Delegate type taking no arguments and returning nothing.
 */
namespace SharedStructure.Delegates
{
    public delegate void ClearPlayListEvent();
}
