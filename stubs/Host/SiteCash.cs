// Stand-in for the kiosk host's cash system: its device list, its currency formatter and the
// cash balance that Inpayment credits.
using System;
using System.Collections;
using SiteCashLib;

namespace Host
{
  public class SiteCash : ISiteCash8
  {
    /// <summary>
    /// Builds the cash system of ak_SiteKiosk in currency as_IsoCode; ak_CreditCard is its
    /// device named "CreditCard", or null for none.
    /// </summary>
    public SiteCash(SiteKiosk ak_SiteKiosk, string as_IsoCode, CreditCardDevice ak_CreditCard)
    {
      mk_SiteKiosk = ak_SiteKiosk;
      ms_IsoCode = as_IsoCode;
      if(ak_CreditCard != null) mk_Devices.Add(ak_CreditCard);
    }

    public decimal Balance;

    public object SiteKiosk { get { return mk_SiteKiosk; } }
    public object Devices { get { return mk_Devices; } }

    public object CreateCurrencyFormatter()
    {
      return new CurrencyFormatter { ISOCode = ms_IsoCode };
    }

    public void Inpayment(string bstrDeviceName, decimal cyAmount)
    {
      Balance += cyAmount;
      Console.WriteLine("cash system: {0} {1} paid in by {2}, balance {3} {1}",
        cyAmount, ms_IsoCode, bstrDeviceName, Balance);
    }

    private SiteKiosk mk_SiteKiosk;
    private string ms_IsoCode;
    private CashDeviceCollection mk_Devices = new CashDeviceCollection();
  }

  public class CashDeviceCollection : ArrayList, ICashDeviceCollection3
  {
  }

  public class CurrencyFormatter : ICurrencyFormatter3
  {
    public string ISOCode { get; set; }
  }
}
