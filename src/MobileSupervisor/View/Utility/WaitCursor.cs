using System;
using System.Windows.Input;

namespace MobileSupervisor.View.Utility
{
    /// <summary>
    /// Shows the wait cursor while it lives: <c>using (new WaitCursor()) { ... }</c>. Dispose puts
    /// back the cursor that was overriding before.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
