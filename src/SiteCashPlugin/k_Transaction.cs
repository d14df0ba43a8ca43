/*
 * Carries one debit's card, amount and caller transaction ID, plus a fresh GUID whose string form
 * is the ID logged and sent to the gateway.
 */
using System;
using CreditCardLib;

namespace SiteCashPlugin
{
  internal class k_Transaction : MarshalByRefObject
  {
    public k_Transaction(ICreditCardInfo ak_CardInfo, decimal ak_cyAmount, int ai_TransID) 
    {
      mk_Guid = Guid.NewGuid();
      mk_CardInfo = ak_CardInfo;
      mk_cyAmount = ak_cyAmount;
      mi_TransID = ai_TransID;
    }

    public string GetId()
    {
      return mk_Guid.ToString();
    }

    public ICreditCardInfo mk_CardInfo;
    public decimal mk_cyAmount;
    public int mi_TransID;

    private Guid mk_Guid;
  }
}
