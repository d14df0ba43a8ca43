// Stand-in for the kiosk host's SiteCashLib COM type library: plain C# types with only the
// members that the plug-in uses. There is no COM here.
using System.Collections;

namespace SiteCashLib
{
  public interface ISiteCash8
  {
    object SiteKiosk { get; }
    object Devices { get; }
    object CreateCurrencyFormatter();
    void Inpayment(string bstrDeviceName, decimal cyAmount);
  }

  public interface ICashDeviceCollection3 : IEnumerable
  {
  }

  public interface ICurrencyFormatter3
  {
    string ISOCode { get; }
  }
}
