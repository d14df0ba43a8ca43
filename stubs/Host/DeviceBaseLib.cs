// Stand-in for the kiosk host's DeviceBaseLib COM type library: plain C# types with only the
// members that the plug-in uses. There is no COM here.
namespace DeviceBaseLib
{
  public interface ISiteCashDevice
  {
    string ScriptDeviceName { get; }
  }
}
