// Stand-in for the kiosk host's CreditCard device, which the gateway notifies of each approved
// transaction, and for the card data that the host hands to the gateway.
using System;
using System.Collections;
using CreditCardLib;
using DeviceBaseLib;

namespace Host
{
  public class CreditCardDevice : ISiteCashDevice, ICreditCard, _IGatewayEvents
  {
    /// <summary>
    /// The lines printed for each notification, in the order they came.
    /// </summary>
    public ArrayList Notifications = ArrayList.Synchronized(new ArrayList());

    public string ScriptDeviceName { get { return "CreditCard"; } }

    public void OnTransactionComplete(int lTransID, object pCardInfo, string bstrErrorText,
      decimal cyAmount, int lResult)
    {
      string s_Line = String.Format("CreditCard device: transaction {0} complete, result {1}, " +
        "amount {2}, text \"{3}\"", lTransID, lResult, cyAmount, bstrErrorText);
      Notifications.Add(s_Line);
      Console.WriteLine(s_Line);
    }
  }

  public class CardInfo : ICreditCardInfo
  {
    public CardInfo(string as_Number, int ai_Month, int ai_Year)
    {
      Number = as_Number;
      Month = ai_Month;
      Year = ai_Year;
    }

    public string Number { get; private set; }
    public int Year { get; private set; }
    public int Month { get; private set; }
  }
}
