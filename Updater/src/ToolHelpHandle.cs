using Microsoft.Win32.SafeHandles;

namespace Updater
{
    /// <summary>
    /// A Tool Help snapshot handle, closed with kernel32's CloseHandle.
    /// </summary>
    internal sealed class ToolHelpHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private ToolHelpHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }
}
