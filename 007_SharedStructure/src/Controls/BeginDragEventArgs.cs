using System;

namespace SharedStructure.Controls
{
    /// <summary>
    /// Arguments of BeginDragEventHandler.
    /// </summary>
    public class BeginDragEventArgs : EventArgs
    {
    }
}
