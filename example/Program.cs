// The host's part, done by the stand-in host objects of stubs/Host: creates the plug-in as the
// kiosk host does, then debits cards, or opens the configuration dialog and saves its edits.
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CreditCardLib;
using Host;
using MSXML2;
using SiteCashPlugin;

/// <summary>
/// Debit: the debit command. The counting 6 is one card: verb, settings path, currency and one
/// number, expiry and amount triple. Each further card adds three arguments, so 9 is two cards and
/// 7 or 8 fall through to the usage text.
/// </summary>
static class Program
{
  [STAThread]
  static int Main(string[] args)
  {
    if(args.Length >= 6 && args[0] == "debit" && (args.Length - 3) % 3 == 0) return Debit(args);
    if(args.Length == 2 && args[0] == "config") return Config(args[1]);
    Console.Error.WriteLine("usage: Example.exe debit <settings.xml> <currency> <card number> " +
      "<MM/YYYY> <amount> [<card number> <MM/YYYY> <amount> ...]\n" +
      "       Example.exe config <settings.xml>");
    // Exit code 2 marks wrong arguments. Both commands return 0 whatever the debits or the dialog
    // produced.
    return 2;
  }

  static int Debit(string[] args)
  {
    XmlDocument k_Settings = new XmlDocument();
    k_Settings.Load(args[1]);
    SiteKiosk k_SiteKiosk = new SiteKiosk();
    CreditCardDevice k_Device = new CreditCardDevice();
    k_BraleZo k_Gateway = new k_BraleZo();
    // The settings root is handed over through the MSXML wrapper. Init then gets a cash system in
    // the currency given by args[2], with k_Device registered as its CreditCard device.
    k_Gateway.Load(new XMLDOMNode(k_Settings.DocumentElement));
    k_Gateway.Init(new SiteCash(k_SiteKiosk, args[2], k_Device), new LogFile());
    Console.WriteLine("gateway: " + k_Gateway.DisplayName);
    // The cast expects CreditCards to be an e_CreditCardType array. Any other object throws here.
    Console.WriteLine("cards: " + String.Join(", ", (e_CreditCardType[])k_Gateway.CreditCards));

    int i_Count = 0;
    // Each debit gets the next transaction ID, 1, 2, 3 and so on, which the wait loop below also
    // uses as its target. An expiry "03/2027" gives month 3 and year 2027. Without a slash,
    // indexing as_Expiry[1] throws. The invariant culture makes "12.50" twelve and a half on any
    // locale.
    for(int i = 3; i < args.Length; i += 3)
    {
      string[] as_Expiry = args[i + 1].Split('/');
      k_Gateway.DebitCard(new CardInfo(args[i], int.Parse(as_Expiry[0]), int.Parse(as_Expiry[1])),
        Decimal.Parse(args[i + 2], CultureInfo.InvariantCulture), ++i_Count);
    }
    // the host's message loop, until each debit is answered or the time is up
    DateTime k_Limit = DateTime.Now.AddSeconds(60);
    // A debit counts as answered by either a device notification or a shown HTML dialog. The loop
    // stops once their sum reaches the number of debits sent, or after 60 seconds, and Shutdown
    // runs in both cases.
    while(k_Device.Notifications.Count + k_SiteKiosk.UI.ShownDialogs.Count < i_Count
      && DateTime.Now < k_Limit)
    {
      Application.DoEvents();
      Thread.Sleep(10);
    }
    k_Gateway.Shutdown();
    return 0;
  }

  static int Config(string as_Path)
  {
    XmlDocument k_Settings = new XmlDocument();
    k_Settings.Load(as_Path);
    k_BraleZo k_Gateway = new k_BraleZo();
    k_Gateway.Load(new XMLDOMNode(k_Settings.DocumentElement));
    Form k_HostWindow = new Form { Text = "Kiosk host", Width = 640, Height = 480,
      StartPosition = FormStartPosition.Manual };
    // The host window is shown first so that it has a handle to serve as the dialog's parent.
    k_HostWindow.Show();
    k_Gateway.ShowConfigDialog(k_HostWindow.Handle.ToInt32());
    // RemoveAll drops the root's children and attributes, so Save writes into an empty element
    // instead of beside the old settings. The file is rewritten after Cancel too, with the values
    // as loaded.
    k_Settings.DocumentElement.RemoveAll();
    k_Gateway.Save(new XMLDOMNode(k_Settings.DocumentElement));
    k_Settings.Save(as_Path);
    Console.WriteLine("settings saved to " + as_Path);
    return 0;
  }
}
