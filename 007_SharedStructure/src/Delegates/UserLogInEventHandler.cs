/*
 * Parameterless delegate type with no return value, named for user log-in.
 */
namespace SharedStructure.Delegates
{
    public delegate void UserLogInEventHandler();
}
