/*
 * Drives k_BraleZo through the calls a host makes: Load takes settings from an XML node, Init
 * hands it a SiteCash and a log, DebitCard starts charges, and Shutdown ends them. Tests pump a
 * Windows Forms message loop so that results handled on the host's thread can arrive. Each test
 * then checks what reached TestGateway.Server's transaction list, the device's notifications, the
 * UI's shown dialogs or the SiteCash balance.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CreditCardLib;
using Host;
using Microsoft.Win32;
using MSXML2;
using SiteCashPlugin;
using Xunit;

/// <summary>
/// k_BraleZo as the host drives it, with the stand-in host objects and the gateway stand-in.
/// </summary>
public class PluginTests
{
  const string Credentials = "<merchant-id>" + TestGateway.MerchantId + "</merchant-id>" +
    "<validation-code>" + TestGateway.ValidationCode + "</validation-code>";
  readonly SiteKiosk mk_SiteKiosk = new SiteKiosk();
  readonly CreditCardDevice mk_Device = new CreditCardDevice();
  /// <summary>
  /// xUnit builds a new instance for each test, so this count is taken fresh each time and
  /// ChargedAmounts skips charges that earlier tests left on the shared server.
  /// </summary>
  readonly int mi_Charged = TestGateway.Server.Transactions.Count;

  static XMLDOMNode Node(string as_Xml)
  {
    XmlDocument k_Document = new XmlDocument();
    k_Document.LoadXml(as_Xml);
    return new XMLDOMNode(k_Document.DocumentElement);
  }

  /// <summary>
  /// Save writes the settings as child elements of an empty settings node, and InnerXml returns
  /// just those elements. The result can be wrapped in a settings element again for Load, as the
  /// first test does.
  /// </summary>
  static string Saved(k_BraleZo ak_Gateway)
  {
    XMLDOMNode k_Node = Node("<settings/>");
    ak_Gateway.Save(k_Node);
    return k_Node.Node.InnerXml;
  }

  /// <summary>
  /// Load comes before Init so the gateway starts with these settings. By default only the merchant
  /// id and validation code are given.
  /// </summary>
  k_BraleZo Started(SiteCash ak_SiteCash, string as_Settings = Credentials)
  {
    k_BraleZo k_Gateway = new k_BraleZo();
    k_Gateway.Load(Node("<settings>" + as_Settings + "</settings>"));
    k_Gateway.Init(ak_SiteCash, new LogFile());
    return k_Gateway;
  }

  void Debit(k_BraleZo ak_Gateway, string as_Card, decimal ad_Amount, int ai_TransID)
  {
    // The card expires in December two years ahead, so it is not yet expired.
    ak_Gateway.DebitCard(new CardInfo(as_Card, 12, DateTime.Now.Year + 2), ad_Amount, ai_TransID);
  }

  /// <summary>
  /// The host's message loop, until ak_Done or 20 seconds have passed.
  /// </summary>
  static void Pump(Func<bool> ak_Done)
  {
    // The limit keeps a test from hanging when the condition never comes true; the assertions
    // after the call then fail instead.
    DateTime k_Limit = DateTime.Now.AddSeconds(20);
    while(!ak_Done() && DateTime.Now < k_Limit)
    {
      // DoEvents runs the queued messages on this thread, which is where the gateway's results are
      // handled.
      Application.DoEvents();
      Thread.Sleep(10);
    }
  }

  string[] ChargedAmounts()
  {
    return TestGateway.Server.Transactions.Skip(mi_Charged).Select(k => k["AuthoriseAmount"])
      .ToArray();
  }

  [Fact]
  public void SettingsSavedAndLoadedKeepEveryValueAndSetTheCardTypes()
  {
    string s_Settings = "<merchant-id>M9</merchant-id><validation-code>v9</validation-code>" +
      "<american-express>False</american-express><visa>True</visa>" +
      "<dinersclub>False</dinersclub><mastercard>True</mastercard><dancard>False</dancard>" +
      "<merchant-cat-enabled>True</merchant-cat-enabled><merchant-cat>c %fqdn%</merchant-cat>";
    k_BraleZo k_Gateway = new k_BraleZo();
    // an array of the card type, which COM hands to the host as a safearray
    Assert.Equal(5, ((e_CreditCardType[])k_Gateway.CreditCards).Length);
    k_Gateway.Load(Node("<settings>" + s_Settings + "</settings>"));
    // Only the types set True remain, in this order.
    Assert.Equal(new[] { e_CreditCardType.e_CreditCard_Visa,
      e_CreditCardType.e_CreditCard_MasterCard }, (e_CreditCardType[])k_Gateway.CreditCards);

    k_BraleZo k_Loaded = new k_BraleZo();
    k_Loaded.Load(Node("<settings>" + Saved(k_Gateway) + "</settings>"));
    // Saving what was loaded must give back the same text, so every element survives the round
    // trip in its order.
    Assert.Equal(s_Settings, Saved(k_Loaded));
  }

  [Fact]
  public void ConfigDialogOkKeepsTheEditsAndCancelDropsThem()
  {
    k_BraleZo k_Gateway = new k_BraleZo();
    Form k_Host = new Form();
    k_Host.Show();
    // The defaults of a new gateway, to compare against after Cancel.
    string s_Before = Saved(k_Gateway);
    foreach(string s_Button in new[] { "mk_Cancel", "mk_Ok" })
    {
      EventHandler k_Edit = null;
      // ShowConfigDialog does not return until the dialog closes, so the edits run from
      // Application.Idle while the dialog is open. The handler waits until a form holding the
      // button exists, then unhooks itself so it runs only once.
      k_Edit = (sender, e) =>
      {
        Form k_Dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(
          k => k.Controls.ContainsKey(s_Button));
        if(k_Dialog == null) return;
        Application.Idle -= k_Edit;
        k_Dialog.Controls["mk_MerchantId"].Text = "M77";
        ((CheckBox)k_Dialog.Controls["mk_Visa"]).Checked = false;
        ((CheckBox)k_Dialog.Controls["mk_MerchantCategoryEnabled"]).Checked = true;
        k_Dialog.Controls["mk_MerchantCategory"].Text = "%fqdn%";
        ((Button)k_Dialog.Controls[s_Button]).PerformClick();
      };
      Application.Idle += k_Edit;
      k_Gateway.ShowConfigDialog(k_Host.Handle.ToInt32());
      // Cancel must leave the saved settings unchanged; the Ok pass is checked after the loop.
      if(s_Button == "mk_Cancel") Assert.Equal(s_Before, Saved(k_Gateway));
    }
    // After Ok only the edited fields differ from the defaults: the validation code stays empty
    // and the untouched card types stay True.
    Assert.Equal("<merchant-id>M77</merchant-id><validation-code></validation-code>" +
      "<american-express>True</american-express><visa>False</visa>" +
      "<dinersclub>True</dinersclub><mastercard>True</mastercard><dancard>True</dancard>" +
      "<merchant-cat-enabled>True</merchant-cat-enabled><merchant-cat>%fqdn%</merchant-cat>",
      Saved(k_Gateway));
    k_Host.Close();
  }

  [Fact]
  public void RegistrationAddsAndRemovesTheGatewayCategory()
  {
    string s_Key = "CLSID\\{B7FDD11D-3A19-4140-8CB8-8083E5AF24E0}\\Implemented Categories\\" +
      "{25f2f7ee-105a-4be6-a3cb-16ef95261050}";
    // The test writes to and deletes from HKEY_CLASSES_ROOT, so it needs rights to change that
    // hive.
    k_BraleZo.RegisterFunction(typeof(k_BraleZo));
    using(RegistryKey k_Key = Registry.ClassesRoot.OpenSubKey(s_Key)) Assert.NotNull(k_Key);
    k_BraleZo.UnregisterFunction(typeof(k_BraleZo));
    Assert.Null(Registry.ClassesRoot.OpenSubKey(s_Key));
  }

  [Fact]
  public void TwoDebitsGivenTogetherAreEachChargedOnceInOrder()
  {
    k_BraleZo k_Gateway = Started(new SiteCash(mk_SiteKiosk, "EUR", mk_Device));
    Debit(k_Gateway, TestGateway.Card, 12.50m, 1);
    Debit(k_Gateway, "5555555555554444", 7.25m, 2);
    // Both debits are given before any messages are pumped, and waiting for two notifications lets
    // both finish.
    Pump(() => mk_Device.Notifications.Count == 2);
    k_Gateway.Shutdown();
    // Amounts reach the server in minor units, so 12.50 becomes "1250" and 7.25 becomes "725".
    // Each is charged once, in the order given.
    Assert.Equal(new[] { "1250", "725" }, ChargedAmounts());
    Assert.Collection(mk_Device.Notifications.Cast<string>(),
      s => Assert.Contains("transaction 1 complete, result 0, amount 12.50", s),
      s => Assert.Contains("transaction 2 complete, result 0, amount 7.25", s));
  }

  [Fact]
  public void DeclinedDebitShowsTheErrorDialogAndNeitherNotifiesNorCredits()
  {
    SiteCash k_SiteCash = new SiteCash(mk_SiteKiosk, "EUR", mk_Device);
    k_BraleZo k_Gateway = Started(k_SiteCash);
    // The test expects the gateway to decline this number.
    Debit(k_Gateway, "4111111111111112", 3m, 1);
    Pump(() => mk_SiteKiosk.UI.ShownDialogs.Count == 1);
    k_Gateway.Shutdown();
    Assert.Equal(new[] { "creditcard-error" }, mk_SiteKiosk.UI.ShownDialogs.Cast<string>());
    Assert.Empty(mk_Device.Notifications);
    Assert.Equal(0m, k_SiteCash.Balance);
  }

  [Fact]
  public void WithNoCreditCardDeviceTheCapturedAmountIsCredited()
  {
    SiteCash k_SiteCash = new SiteCash(mk_SiteKiosk, "EUR", null);
    k_BraleZo k_Gateway = Started(k_SiteCash);
    // The balance must end at 5, not 5.009, because what is credited is the captured amount rather
    // than the amount asked for.
    Debit(k_Gateway, TestGateway.Card, 5.009m, 1);
    Pump(() => k_SiteCash.Balance != 0);
    k_Gateway.Shutdown();
    Assert.Equal(5m, k_SiteCash.Balance);
  }

  [Fact]
  public void WithTheGatewayDownTheErrorDialogShowsAndLaterDebitsStillRun()
  {
    k_BraleZo k_Gateway = Started(new SiteCash(mk_SiteKiosk, "EUR", mk_Device));
    // With the server stopped, both debits fail. The finally block restarts it so this test's
    // third debit and later tests have a gateway.
    TestGateway.Server.Stop();
    try
    {
      Debit(k_Gateway, TestGateway.Card, 1m, 1);
      Debit(k_Gateway, TestGateway.Card, 2m, 2);
      // the failure is handled on the host's thread, so not before its message loop runs
      Thread.Sleep(500);
      Assert.Empty(mk_SiteKiosk.UI.ShownDialogs);
      Pump(() => mk_SiteKiosk.UI.ShownDialogs.Count == 2);
    }
    finally
    {
      TestGateway.Server = TestGateway.Start();
    }
    Assert.Equal(new[] { "creditcard-error", "creditcard-error" },
      mk_SiteKiosk.UI.ShownDialogs.Cast<string>());
    // A debit after the failures must still be charged, so failures leave the gateway working.
    Debit(k_Gateway, TestGateway.Card, 3m, 3);
    Pump(() => mk_Device.Notifications.Count == 1);
    k_Gateway.Shutdown();
    Assert.Contains("transaction 3 complete, result 0", (string)mk_Device.Notifications[0]);
  }

  [Fact]
  public void MerchantCategoryReachesTheGatewayWithItsPlaceholdersReplaced()
  {
    k_BraleZo k_Gateway = Started(new SiteCash(mk_SiteKiosk, "EUR", mk_Device), Credentials +
      "<merchant-cat-enabled>True</merchant-cat-enabled>" +
      "<merchant-cat>%computername%|%computerguid%|%ipaddresses%|%fqdn%</merchant-cat>");
    Debit(k_Gateway, TestGateway.Card, 1m, 1);
    Pump(() => mk_Device.Notifications.Count == 1);
    k_Gateway.Shutdown();
    // Each placeholder is replaced by the matching SiteKiosk value, and the IP addresses are
    // joined with a comma and a space.
    Assert.Equal(String.Join("|", mk_SiteKiosk.ComputerName, mk_SiteKiosk.ComputerGUID,
      String.Join(", ", ((ArrayList)mk_SiteKiosk.InternetAddresses).ToArray()),
      mk_SiteKiosk.FullyQualifiedDomainName),
      TestGateway.Server.Transactions.Last()["MerchantCategory"]);
  }

  [Fact]
  public void ShutdownDuringADebitHandlesItsResultAndReturns()
  {
    SiteCash k_SiteCash = new SiteCash(mk_SiteKiosk, "EUR", null);
    // the host's thread, which Shutdown blocks while the debit's result waits for it
    Thread k_HostThread = new Thread(() =>
    {
      k_BraleZo k_Gateway = Started(k_SiteCash);
      Debit(k_Gateway, TestGateway.Card, 5m, 1);
      k_Gateway.Shutdown();
    });
    // As a background thread it cannot keep the test process alive if Shutdown never returns.
    k_HostThread.IsBackground = true;
    k_HostThread.Start();
    // A timeout here means Shutdown stayed blocked.
    Assert.True(k_HostThread.Join(20000), "Shutdown did not return");
    // The debit's result was still handled during Shutdown, crediting the 5.
    Assert.Equal(5m, k_SiteCash.Balance);
  }

  [Fact]
  public void AFixedStringDialogMessageKeepsItsTextOnReload()
  {
    // k_DialogMessage is reached by name through reflection and built with a text and a title.
    IDialogMessage k_Message = (IDialogMessage)Activator.CreateInstance(
      typeof(k_BraleZo).Assembly.GetType("SiteCashPlugin.k_DialogMessage"), "text", "title");
    // Reload must not replace a fixed text.
    k_Message.Reload();
    Assert.Equal("text", k_Message.Text);
  }

  [Fact]
  public void AfterShutdownDebitCardDoesNothing()
  {
    k_BraleZo k_Gateway = Started(new SiteCash(mk_SiteKiosk, "EUR", mk_Device));
    k_Gateway.Shutdown();
    Debit(k_Gateway, TestGateway.Card, 1m, 1);
    // The sleep and a single DoEvents give any late work a chance to show up before the test
    // checks that nothing happened.
    Thread.Sleep(500);
    Application.DoEvents();
    Assert.Empty(ChargedAmounts());
    Assert.Empty(mk_Device.Notifications);
  }
}
