// Stand-in for the kiosk host's SiteKioskRuntimeLib COM type library: plain C# types with only
// the members that the plug-in uses. There is no COM here.
using System.Collections;

namespace SiteKioskRuntimeLib
{
  public interface ISiteKiosk4
  {
    object SiteKioskUI { get; }
    string ComputerName { get; }
    string ComputerGUID { get; }
    object Network { get; }
    object SiteSkin { get; }
  }

  public interface ISiteKioskUI
  {
    object CreateHTMLDialog();
    void CloseHtmlDialogs(string bstrName);
  }

  public interface ISiteKioskUI3 : ISiteKioskUI
  {
  }

  public interface INetwork2
  {
    string FullyQualifiedDomainName { get; }
    object InternetAddresses { get; }
  }

  public interface IInternetAddressCollection : IEnumerable
  {
  }

  public interface ISiteSkin
  {
    object StringTable { get; }
  }

  public interface IStringTable
  {
    int SelectedLanguage { get; }
    string LoadString(int lID);
  }

  public interface ILogfile2
  {
    void Write(int lFacility, short nLevel, string bstrType, string bstrText);
  }
}
