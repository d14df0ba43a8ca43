// Stand-in for the kiosk host's SKSharedObjectsLib COM type library: plain C# types with only
// the members that the plug-in uses. There is no COM here.
namespace SKSharedObjectsLib
{
  public interface ISKHtmlDialog
  {
    void LoadDefaultSettings(string bstrName);
    void ShowDialog();
    bool Closable { get; set; }
    bool CloseOnInput { get; set; }
    bool PreventInput { get; set; }
    bool TopMostWindow { get; set; }
    void AttachDispatch(string bstrName, object pDispatch);
  }

  public interface ISKHtmlDialog3 : ISKHtmlDialog
  {
  }
}
