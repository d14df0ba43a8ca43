/*
 * Wraps a native window handle given as an int so it can own a WinForms dialog through
 * IWin32Window.
 */
using System;
using System.Windows.Forms;

namespace SiteCashPlugin
{
  class k_HandleWrapper : IWin32Window
  {
    public k_HandleWrapper(int ai_Handle)
    {
      this.mi_Handle = ai_Handle;
    }

    #region IWin32Window Member

    public IntPtr Handle
    {
      get
      {
        return new System.IntPtr(this.mi_Handle);
      }
    }

    #endregion

    private int mi_Handle;
  }
}
