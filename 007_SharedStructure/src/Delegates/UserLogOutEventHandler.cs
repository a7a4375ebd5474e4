/*
 * Parameterless delegate type with no return value, named for user log-out.
 */
namespace SharedStructure.Delegates
{
    public delegate void UserLogOutEventHandler();
}
