// Stand-in for the kiosk host itself: the computer's name, GUID and network, the UI with its
// HTML dialogs, which print their name when shown or closed, and the log file.
using System;
using System.Collections;
using System.Net;
using SiteKioskRuntimeLib;
using SKSharedObjectsLib;

namespace Host
{
  public class SiteKiosk : ISiteKiosk4, INetwork2
  {
    public SiteKiosk()
    {
      IPHostEntry k_Host = Dns.GetHostEntry(Dns.GetHostName());
      FullyQualifiedDomainName = k_Host.HostName;
      foreach(IPAddress k_Address in k_Host.AddressList) mk_Addresses.Add(k_Address.ToString());
    }

    public SiteKioskUI UI = new SiteKioskUI();

    public object SiteKioskUI { get { return UI; } }
    public string ComputerName { get { return Environment.MachineName; } }
    public string ComputerGUID { get; } = Guid.NewGuid().ToString("B").ToUpper();
    public object Network { get { return this; } }
    public object SiteSkin { get { return null; } }
    public string FullyQualifiedDomainName { get; private set; }
    public object InternetAddresses { get { return mk_Addresses; } }

    private InternetAddressCollection mk_Addresses = new InternetAddressCollection();
  }

  public class InternetAddressCollection : ArrayList, IInternetAddressCollection
  {
  }

  public class SiteKioskUI : ISiteKioskUI3
  {
    /// <summary>
    /// The names of the HTML dialogs shown, in order.
    /// </summary>
    public ArrayList ShownDialogs = ArrayList.Synchronized(new ArrayList());

    public object CreateHTMLDialog()
    {
      return new HtmlDialog(this);
    }

    public void CloseHtmlDialogs(string bstrName)
    {
      Console.WriteLine("dialog closed: " + bstrName);
    }
  }

  public class HtmlDialog : ISKHtmlDialog3
  {
    public HtmlDialog(SiteKioskUI ak_UI)
    {
      mk_UI = ak_UI;
    }

    public bool Closable { get; set; }
    public bool CloseOnInput { get; set; }
    public bool PreventInput { get; set; }
    public bool TopMostWindow { get; set; }

    public void LoadDefaultSettings(string bstrName)
    {
      ms_Name = bstrName;
    }

    public void ShowDialog()
    {
      mk_UI.ShownDialogs.Add(ms_Name);
      Console.WriteLine("dialog shown: " + ms_Name);
    }

    public void AttachDispatch(string bstrName, object pDispatch)
    {
    }

    private SiteKioskUI mk_UI;
    private string ms_Name;
  }

  public class LogFile : ILogfile2
  {
    public void Write(int lFacility, short nLevel, string bstrType, string bstrText)
    {
      Console.WriteLine("log [{0}] {1}: {2}", nLevel, bstrType, bstrText);
    }
  }
}
