/*
 * Delegate type named RefreshGrade, with no parameters and no return value.
 */
namespace SharedStructure.Delegates
{
    public delegate void RefreshGrade();
}
