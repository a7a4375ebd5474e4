/*
 * Delegate type for begin-drag handlers, taking the sender and BeginDragEventArgs.
 */
namespace SharedStructure.Controls
{
    public delegate void BeginDragEventHandler(object sender, BeginDragEventArgs e);
}
