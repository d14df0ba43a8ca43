// Stand-in for the kiosk host's CreditCardLib COM type library: plain C# types with only the
// members that the plug-in uses. There is no COM here.
using System;

namespace CreditCardLib
{
  public enum e_CreditCardType
  {
    e_CreditCard_Amex,
    e_CreditCard_Visa,
    e_CreditCard_MasterCard,
    e_CreditCard_DinersClub,
    e_CreditCard_DC
  }

  public interface ICreditCardInfo
  {
    string Number { get; }
    int Year { get; }
    int Month { get; }
  }

  public interface IProcessingGateway
  {
    void ValidateCard(object pCardInfo, int lTransID);
    string DisplayName { get; }
    object CreditCards { get; }
    void DebitCard(object pCardInfo, decimal cyAmount, int lTransID);
    void ShowConfigDialog(int hParentWnd);
    void IsCurrencySupported(string sCurSym);
    void Init(object pSiteCash, object pLogfile);
    void Shutdown();
    void LoadDefaultSettings();
    void Load(object pXMLDomNode);
    void Save(object pXMLDomNode);
  }

  public interface _IGatewayEvents
  {
    void OnTransactionComplete(int lTransID, object pCardInfo, string bstrErrorText,
      decimal cyAmount, int lResult);
  }

  public delegate void _IGatewayEvents_OnOutpaymentEventHandler(int lTransID, decimal cyAmount);
  public delegate void _IGatewayEvents_OnProgressChangeEventHandler(int lTransID, int lProgress);
  public delegate void _IGatewayEvents_OnTransactionCompleteEventHandler(int lTransID,
    object pCardInfo, string bstrErrorText, decimal cyAmount, int lResult);

  public interface _IGatewayEvents_Event
  {
    event _IGatewayEvents_OnOutpaymentEventHandler OnOutpayment;
    event _IGatewayEvents_OnProgressChangeEventHandler OnProgressChange;
    event _IGatewayEvents_OnTransactionCompleteEventHandler OnTransactionComplete;
  }

  public interface ICreditCard
  {
  }

  public interface ICreditCard3 : ICreditCard
  {
    void NotifyOnTransactionComplete(int lTransID, object pCardInfo, string bstrErrorText,
      decimal cyAmount, int lResult);
  }

  public interface ITransactionData
  {
    decimal Amount { get; }
    object CreditCard { get; }
    int TransactionID { get; }
  }

  public interface IDialogMessage
  {
    string Title { get; }
    int MessageID { get; }
    void Reload();
    string Text { get; }
  }
}
