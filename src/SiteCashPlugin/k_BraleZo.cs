/*
 * Plugs a credit card gateway into SiteCash as a COM processing gateway. DebitCard wraps each
 * debit in a k_Transaction and queues it, and one at a time a pool thread sends the card number,
 * expiry and amount in cents to the Pay2 service. Results are marshalled back to the thread that
 * built the plugin through a hidden Control, where they are reported to the credit card device or
 * credited to SiteCash directly, and failures open an error dialog. A lock on mk_Transactions,
 * together with mk_PendingCall and the mk_Idle event, keeps a single call in flight and lets
 * Shutdown wait for it. Init must run before debits are accepted.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using CreditCardLib;
using SiteKioskRuntimeLib;
using SiteCashLib;
using SKSharedObjectsLib;
using DeviceBaseLib;
using MSXML2;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.Net;
using BraleZo.BraleZo;

namespace SiteCashPlugin
{
  [ClassInterface(ClassInterfaceType.None), 
  Guid("B7FDD11D-3A19-4140-8CB8-8083E5AF24E0"),
  ComSourceInterfaces(typeof(_IGatewayEvents_Event))]
  public class k_BraleZo : IProcessingGateway, _IGatewayEvents_Event
  {
    #region Data
    #region Private Data
    /// <summary>
    /// Backing delegates for the COM events below; the accessors add and remove handlers under the
    /// instance lock that MethodImplOptions.Synchronized applies.
    /// </summary>
    private _IGatewayEvents_OnOutpaymentEventHandler OnOutpaymentEvent;
    private _IGatewayEvents_OnProgressChangeEventHandler OnProgressChangeEvent;
    private _IGatewayEvents_OnTransactionCompleteEventHandler OnTransactionCompleteEvent;

    private k_BraleZoSettings mk_Settings;
    private Pay2 mk_Service;

    private ILogfile2 mk_LogFile;
    private ISiteKiosk4 mk_SiteKiosk;
    private ISiteCash8 mk_SiteCash;
    private ICreditCard mk_CreditCard;
    private string ms_IsoCode;
    private bool mb_ShuttingDown;
    /// <summary>
    /// Non-null while a gateway call is in flight; QueueTransaction reads it under the lock, and
    /// BeginNextTransaction and EndTransactionImpl clear it.
    /// </summary>
    private IAsyncResult mk_PendingCall;
    /// <summary>
    /// FIFO of transactions waiting behind the running call; this object is also the lock for all
    /// queue state.
    /// </summary>
    private ArrayList mk_Transactions;
    /// <summary>
    /// Transaction the pool-thread call works on; BeginTransaction sets it and EndTransactionImpl
    /// clears it after the result is handled.
    /// </summary>
    private k_Transaction mk_Transaction;

    /// <summary>
    /// Signalled when no call runs and the queue is empty; it starts signalled, so a Shutdown
    /// before any debit does not wait.
    /// </summary>
    private System.Threading.ManualResetEvent mk_Idle;

    // Computer Information
    private string ms_ComputerName;
    private string ms_ComputerGUID;
    private string ms_IPAddresses;
    private string ms_FQDN;
    #endregion

    #region Events
    public event _IGatewayEvents_OnOutpaymentEventHandler OnOutpayment
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
        add { OnOutpaymentEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
        remove { OnOutpaymentEvent -= value; }
    }
    public event _IGatewayEvents_OnProgressChangeEventHandler OnProgressChange
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
        add { OnProgressChangeEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
        remove { OnProgressChangeEvent -= value; }
    }
    public event _IGatewayEvents_OnTransactionCompleteEventHandler OnTransactionComplete
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
        add { OnTransactionCompleteEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
        remove { OnTransactionCompleteEvent -= value; }
    }
    #endregion
    #endregion

    #region Plugin Interface
    #region Constructor
    /// <summary>
    /// mb_ShuttingDown starts true, so DebitCard ignores requests until Init has checked the
    /// currency and cleared it.
    /// </summary>
    public k_BraleZo()
    {
      // Forces the hidden control's window handle to exist on this thread, which Control.Invoke
      // needs in order to marshal results back from pool threads.
      mk_Control.CreateControl();
      LoadDefaultSettings();
      ms_IPAddresses = string.Empty;
      mk_Transactions = new ArrayList();
      mk_Service = new Pay2();
      mb_ShuttingDown = true;
      mk_Idle = new ManualResetEvent(true);
      // set extended timeout
      mk_Service.Timeout = 30000;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Adds the class's CLSID under a fixed component category key when the assembly is registered
    /// for COM; UnregisterFunction deletes the same key.
    /// </summary>
    [ComRegisterFunction()]
    public static void RegisterFunction(Type t) 
    {
      Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("CLSID\\{" + 
        t.GUID.ToString().ToUpper() + "}\\Implemented Categories\\" +
        "{25f2f7ee-105a-4be6-a3cb-16ef95261050}");
    }
    [ComUnregisterFunction()]
    public static void UnregisterFunction(Type t) 
    {
      Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("CLSID\\{" + 
        t.GUID.ToString().ToUpper() + "}\\Implemented Categories\\" +
        "{25f2f7ee-105a-4be6-a3cb-16ef95261050}");
    }
    //implement logging
    private void Log(short ar_LogLevel, string as_Message)
    {
      // Messages are dropped silently before Init or after CleanUp, when no log file is held.
      if(mk_LogFile == null) return;
      mk_LogFile.Write(2112, ar_LogLevel, "CreditCard", "BraleZo: " + as_Message);
    }

    #region Transaction Handling
    /// <summary>
    /// A new transaction starts at once only when nothing is pending or queued; otherwise it waits
    /// in FIFO order. Reset and the start run inside the lock so Shutdown cannot see idle, and no
    /// other debit can start, between the check and the start.
    /// </summary>
    private void QueueTransaction(k_Transaction ak_Transaction)
    {
      lock(mk_Transactions)
      {
        if(mk_PendingCall != null || mk_Transactions.Count > 0)
        {
          mk_Transactions.Add(ak_Transaction);
        }
        else
        {
          mk_Idle.Reset();
          BeginTransaction(ak_Transaction);
        }
      }
    }

    /// <summary>
    /// Runs after each call ends, either on the main thread or on the pool thread after a network
    /// error. It clears the pending mark, then starts the oldest queued transaction, or signals
    /// idle for Shutdown when the queue is empty.
    /// </summary>
    private void BeginNextTransaction()
    {
      lock(mk_Transactions)
      {
        mk_PendingCall = null;
        if(mk_Transactions.Count > 0) 
        {
          k_Transaction kTrans = (k_Transaction)mk_Transactions[0];
          mk_Transactions.RemoveAt(0);
          BeginTransaction(kTrans);
        }
        else mk_Idle.Set();
      }
    }

    /// <summary>
    /// Called inside the queue lock; mk_PendingCall marks the running call until it finishes.
    /// </summary>
    private void BeginTransaction(k_Transaction ak_Transaction)
    {
      mk_Transaction = ak_Transaction;
      mk_PendingCall = new WaitCallback(StartCardRead).BeginInvoke(null, null, null);
    }

    /// <summary>
    /// Runs on a pool thread. Expiry becomes the two-digit year and then the month, so year 2027,
    /// month 3 gives "2703". The amount is sent in whole cents with fractions cut off, so 12.345
    /// becomes "1234".
    /// </summary>
    private void StartCardRead(object ak_State)
    {
      ICreditCardInfo k_Info = mk_Transaction.mk_CardInfo;
      string s_Number = k_Info.Number;
      string s_ExpDate = String.Format("{0:00}{1:00}", (k_Info.Year % 100), k_Info.Month);
      string s_Amount = Decimal.Truncate(mk_Transaction.mk_cyAmount * 100).ToString();

      //start outpayment
      Log(20, "starting transaction " + mk_Transaction.GetId() +
        ", capturing " + mk_Transaction.mk_cyAmount + " " + ms_IsoCode);

      try
      {
        // Blocks this pool thread until the gateway answers; track2 and CVC2 are sent empty, and
        // the merchant category has its placeholders filled in first.
        BraleZoResult k_Result = mk_Service.RequestNoCardRead(
          mk_Settings.ms_MerchantId, 
          mk_Settings.ms_ValidationCode, 
          "" /* no track2 */, 
          s_Number,
          s_ExpDate,
          "" /* no CVC2 */, 
          s_Amount,
          ms_IsoCode,
          mk_Transaction.GetId(),
          ReplaceVariables(mk_Settings.GetMerchantCategory()));

        Log(20, "Endtransaction Called");

        // invoke on main thread...
        mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), 
          new object[] {k_Result, mk_Transaction});
      }
      catch(WebException exc)
      {
        Log(30, "Transaction failed " + mk_Transaction.GetId() 
          + ", ErrorText: " + exc.Message);
        // A result of -1 takes the error-dialog path in TransactionComplete, so nothing is
        // credited; like a gateway result, it is handled on the main thread.
        mk_Control.Invoke(new TransactionCompleteDelegate(TransactionComplete), 
          new object[] {mk_Transaction, mk_Transaction.mk_CardInfo, 
          string.Empty, mk_Transaction.mk_cyAmount, -1});
        // Invoke returns only after TransactionComplete has run on the main thread, so the next
        // queued call starts after this failure has been reported.
        BeginNextTransaction();
        return;
      }
    }

    /// <summary>
    /// Runs on the main thread through Control.Invoke. CaptureAmount is read as cents, so "1234"
    /// becomes 12.34; any nonzero ReturnCode leaves the amount at 0.
    /// </summary>
    private void EndTransactionImpl(BraleZoResult ak_Result,
      k_Transaction ak_Transaction)
    {
      //message to display
      string s_ErrorText = String.Format(
        "{0} ({1})", ak_Result.ReturnText, ak_Result.ReturnCode);

      mk_PendingCall = null;

      decimal dAmount = 0;

      //transaction ok ?
      if(ak_Result.ReturnCode == 0) 
      {
        //get amount
        dAmount = Decimal.Parse(ak_Result.CaptureAmount) / 100;

        // log transaction
        Log(20, "Transaction finished " + ak_Transaction.GetId() + ", captured "
          + dAmount + " " + ak_Result.Currency);
      }
      else
      {
        // transaction failed
        Log(30, "Transaction failed " + ak_Transaction.GetId() 
          + ", ErrorText: " + s_ErrorText);
      }

      // A failure maps to a value whose int cast is negative, so TransactionComplete shows the
      // error dialog instead of crediting; success maps to 0.
      long lResult = ak_Result.ReturnCode == 0 ? 0 : (long)0x80000008;

      TransactionComplete(ak_Transaction, ak_Transaction.mk_CardInfo, 
        s_ErrorText, dAmount, (int)lResult);
      // Cleared before BeginNextTransaction, which sets it again if another transaction is queued.
      mk_Transaction = null;
      BeginNextTransaction();
    }

    /// <summary>
    /// Runs on the main thread and first closes the progress dialog. A non-negative result counts
    /// as success: the credit card device is told through _IGatewayEvents, or else through
    /// ICreditCard3, with the requested amount. Only when neither interface is available, or there
    /// is no ISiteKioskUI3, is ak_Amount credited to SiteCash directly. Negative results, from a
    /// failed gateway reply or a network error, show the creditcard-error dialog when a UI is
    /// present.
    /// </summary>
    private void TransactionComplete(k_Transaction ak_Transaction, 
      ICreditCardInfo ak_CardInfo, string as_ErrorText, decimal ak_Amount, int ai_Result)
    {
      ISiteKioskUI3 k_UI = (mk_SiteKiosk.SiteKioskUI as ISiteKioskUI3);
      if(k_UI != null) k_UI.CloseHtmlDialogs("creditcard-progress");

      if(ai_Result >= 0)
      {
        bool bNotified = false;
        if(k_UI != null)
        {
          // notify creditcard device
          _IGatewayEvents k_GatewayEvents = (mk_CreditCard as _IGatewayEvents);
          if(k_GatewayEvents != null)
          {
            k_GatewayEvents.OnTransactionComplete(
              ak_Transaction.mi_TransID,
              ak_Transaction.mk_CardInfo,
              as_ErrorText,
              ak_Transaction.mk_cyAmount,
              ai_Result);
            bNotified = true;
          }
          else
          {
            ICreditCard3 k_CreditCard3 = (mk_CreditCard as ICreditCard3);
            if(k_CreditCard3 != null)
            {
              k_CreditCard3.NotifyOnTransactionComplete(
                ak_Transaction.mi_TransID,
                ak_Transaction.mk_CardInfo,
                as_ErrorText,
                ak_Transaction.mk_cyAmount,
                ai_Result);
              bNotified = true;
            }
          }
        }
        if(!bNotified)
        {
          // credit sitecash
          mk_SiteCash.Inpayment("CreditCard", ak_Amount);
        }
      }
      else
      {
        if(k_UI != null)
        {
          SKSharedObjectsLib.ISKHtmlDialog3 k_Dlg =
            (SKSharedObjectsLib.ISKHtmlDialog3)k_UI.CreateHTMLDialog();
          k_Dlg.LoadDefaultSettings("creditcard-error");
          k_Dlg.ShowDialog();
        }
      }
    }

    #endregion
    #endregion

    #region IProcessingGateway Member

    /// <summary>
    /// not implemented
    /// </summary>
    public void ValidateCard(object pCardInfo, int lTransID)
    {
      throw new COMException("not implemented", unchecked((int)0x80004001));
    }

    /// <summary>
    /// gets the display name of your gateway
    /// </summary>
    public string DisplayName
    {
      get
      {
        return "3C Communications - BraleZo";
      }
    }

    /// <summary>
    /// gets the accepted credit card types (as safearray of CardType)
    /// </summary>
    public object CreditCards
    {
      get
      {
        // Builds a typed array from the enabled card flags in fixed order; with every flag off it
        // returns an empty array.
        ArrayList kList = new ArrayList();
        if(mk_Settings.mb_Amex) kList.Add(e_CreditCardType.e_CreditCard_Amex);
        if(mk_Settings.mb_Visa) kList.Add(e_CreditCardType.e_CreditCard_Visa);
        if(mk_Settings.mb_MasterCard) kList.Add(e_CreditCardType.e_CreditCard_MasterCard);
        if(mk_Settings.mb_DinersClub) kList.Add(e_CreditCardType.e_CreditCard_DinersClub);
        if(mk_Settings.mb_DanCard) kList.Add(e_CreditCardType.e_CreditCard_DC);
        return kList.ToArray(typeof(e_CreditCardType));
      }
    }

    /// <summary>
    /// debit credit card
    /// </summary>
    public void DebitCard(object ak_CardInfo, decimal cyAmount, int lTransID)
    {
      // Requests arriving before Init succeeds or after Shutdown starts are dropped without any
      // callback.
      if(mb_ShuttingDown) return;
      ICreditCardInfo k_CardInfo = (ICreditCardInfo)ak_CardInfo;

      k_Transaction k_Trans = new k_Transaction(k_CardInfo, cyAmount, lTransID);
      QueueTransaction(k_Trans);
    }

    /// <summary>
    /// shows config dialog
    /// </summary>
    public void ShowConfigDialog(int ah_ParentWnd)
    {
      // The dialog gets the current settings object and is shown modally over the caller's window,
      // which is wrapped as an IWin32Window.
      k_BraleZoConfig k_Config = new k_BraleZoConfig(mk_Settings);
      k_Config.ShowDialog(new k_HandleWrapper(ah_ParentWnd));
    }

    /// <summary>
    /// Closes any open dialog of the same name before loading defaults into the new one, then makes
    /// it closable, topmost and not closed by input.
    /// </summary>
    private ISKHtmlDialog PrepareDialog(string as_DialogName)
    {
      ISiteKioskUI k_UI = (ISiteKioskUI)mk_SiteKiosk.SiteKioskUI;
      ISKHtmlDialog k_Dlg = (ISKHtmlDialog)k_UI.CreateHTMLDialog();
      k_UI.CloseHtmlDialogs(as_DialogName);
      k_Dlg.LoadDefaultSettings(as_DialogName);
      k_Dlg.Closable = true;
      k_Dlg.CloseOnInput = false;
      k_Dlg.PreventInput = false;
      k_Dlg.TopMostWindow = true;
      return k_Dlg;
    }

    /// <summary>
    /// Shows a string-table message by its message and title IDs and exposes it to the dialog under
    /// the name DialogMessage.
    /// </summary>
    private void ShowHTMLDialog(string as_DialogName, int ai_MessageID,
      int ai_TitleID)
    {
      ISKHtmlDialog k_Dlg = PrepareDialog(as_DialogName);
      IDialogMessage k_Message 
        = new k_DialogMessage(mk_SiteKiosk, ai_MessageID, ai_TitleID, -1);

      k_Dlg.AttachDispatch("DialogMessage", k_Message);
      k_Dlg.ShowDialog();
    }

    public void IsCurrencySupported(string sCurSym)
    {
    }

    /// <summary>
    /// initializes plugin
    /// </summary>
    /// <param name="ak_SiteCash"></param>
    /// <param name="pLogfile"></param>
    public void Init(object ak_SiteCash, object pLogfile)
    {
      // Must run before any debit: it binds the SiteCash, log and kiosk objects, picks the credit
      // card device and reads the currency ISO code, and only then enables processing.
      mk_SiteCash = (ISiteCash8)ak_SiteCash;
      mk_LogFile = (ILogfile2)pLogfile;
      mk_SiteKiosk = (ISiteKiosk4)mk_SiteCash.SiteKiosk;

      ICashDeviceCollection3 k_Devices = (ICashDeviceCollection3)mk_SiteCash.Devices;
      // If several devices are named CreditCard, the last one found is kept; with none,
      // mk_CreditCard stays null and results are credited straight to SiteCash.
      foreach(ISiteCashDevice k_Device in k_Devices) 
      {
        if(k_Device.ScriptDeviceName == "CreditCard")
          mk_CreditCard = (ICreditCard)k_Device;
      }

      ICurrencyFormatter3 k_Formatter = (ICurrencyFormatter3)mk_SiteCash.CreateCurrencyFormatter();
      ms_IsoCode = k_Formatter.ISOCode;

      // check for correct iso code
      try
      {
        // A COMException here shows an error dialog, releases the kiosk objects and rethrows,
        // which leaves processing disabled.
        IsCurrencySupported(ms_IsoCode);
      }
      catch(System.Runtime.InteropServices.COMException exc)
      {
        ShowHTMLDialog("creditcard-error", 2902, 2901);
        Log(40, "The currency your have selected in the SiteCash configuration is not supported.");
        CleanUp();
        throw exc;
      }

      // processing enabled
      mb_ShuttingDown = false;

      // get sitekiosk info
      ms_ComputerName = mk_SiteKiosk.ComputerName;
      ms_ComputerGUID = mk_SiteKiosk.ComputerGUID;
      INetwork2 k_Network = (INetwork2)mk_SiteKiosk.Network;
      ms_FQDN = k_Network.FullyQualifiedDomainName;
      // Joins all addresses with ", ", so two addresses a and b give "a, b".
      foreach(string str in (IInternetAddressCollection)k_Network.InternetAddresses)
      {
        if(ms_IPAddresses != string.Empty) 
          ms_IPAddresses += ", ";
        ms_IPAddresses += str;
      }
    }
    /// <summary>
    /// replaces variables in text
    /// </summary>
    /// <param name="as_InputString"></param>
    /// <returns></returns>
    private string ReplaceVariables(string as_InputString)
    {
      // Placeholders are matched case-sensitively; "kiosk-%computername%" with computer name K1
      // becomes "kiosk-K1". StartCardRead uses this for the merchant category sent with each
      // request.
      string retVal = as_InputString.Replace("%computername%", ms_ComputerName);
      retVal = retVal.Replace("%computerguid%", ms_ComputerGUID);
      retVal = retVal.Replace("%ipaddresses%", ms_IPAddresses);
      retVal = retVal.Replace("%fqdn%", ms_FQDN);
      return retVal;
    }

    /// <summary>
    /// called to shutdown plugin
    /// </summary>
    public void Shutdown()
    {
      // Set first so DebitCard stops queueing; queued transactions are then dropped without a
      // callback, and only the call already running finishes.
      mb_ShuttingDown = true;
      lock(mk_Transactions) mk_Transactions.Clear();
      // Waits until the current transaction calls Set, handling messages meanwhile, so that its
      // Invoke to this thread can run.
      while(!mk_Idle.WaitOne(50, false)) Application.DoEvents();
      CleanUp();
      System.GC.Collect();
    }

    /// <summary>
    /// cleans up
    /// </summary>
    private void CleanUp()
    {
      // Drops the service proxy and kiosk references; with mk_LogFile null, later Log calls do
      // nothing.
      mk_Service = null;
      mk_LogFile = null;
      mk_SiteKiosk = null;
    }

    #region Load/Save
    /// <summary>
    /// loads default settings
    /// </summary>
    public void LoadDefaultSettings()
    {
      mk_Settings = new k_BraleZoSettings();
    }

    /// <summary>
    /// loads settings from ak_XmlDomNode
    /// </summary>
    /// <param name="ak_XMLDomNode"></param>
    public void Load(object ak_XMLDomNode)
    {
      // Replaces the whole settings object, so values missing from the node fall back to defaults.
      IXMLDOMNode k_Node = (IXMLDOMNode)ak_XMLDomNode;
      mk_Settings = new k_BraleZoSettings(k_Node);
    }
    /// <summary>
    /// saves settings to ak_XmlDomNode
    /// </summary>
    /// <param name="ak_XMLDomNode"></param>
    public void Save(object ak_XMLDomNode)
    {
      IXMLDOMNode k_Node = (IXMLDOMNode)ak_XMLDomNode;
      // Appends the settings to the node as child elements.
      mk_Settings.Save(k_Node);
    }
    #endregion
    #endregion
    #endregion

    #region TransactionData
    /// <summary>
    /// Read-only holder that exposes a debit's amount, card and caller transaction ID through
    /// ITransactionData; as a MarshalByRefObject it is passed by reference across remoting
    /// boundaries.
    /// </summary>
    private class k_Data : MarshalByRefObject,
      ITransactionData
    {
      private decimal mk_cyAmount;

      #region ITransactionData Member
      public k_Data(decimal ak_cyAmount, ICreditCardInfo ak_Info, int ai_TransId)
      {
        mk_cyAmount = ak_cyAmount;
        mk_Info = ak_Info;
        mi_TransId = ai_TransId;
      }
      public decimal Amount
      {
        get
        {
          return mk_cyAmount;
        }
      }

      public object CreditCard
      {
        get
        {
          return mk_Info;
        }
      }

      public int TransactionID
      {
        get
        {
          return mi_TransId;
        }
      }
      #endregion
      private CreditCardLib.ICreditCardInfo mk_Info;
      private int mi_TransId;
    }
    #endregion
    #region Data
    #region Private Data
    /// <summary>
    /// Hidden control created with the plugin; EndTransactionImpl and TransactionComplete run on
    /// its thread.
    /// </summary>
    private Control mk_Control = new Control();
    #endregion
    #region Delegates
    /// <summary>
    /// Typed signatures for Control.Invoke; ComVisible(false) keeps them out of the COM type
    /// library.
    /// </summary>
    [ComVisible(false)]
    private delegate void EndTransactionDelegate(BraleZoResult ak_Result, 
      k_Transaction ak_Transaction);
    [ComVisible(false)]
    private delegate void TransactionCompleteDelegate(k_Transaction ak_Transaction, 
      ICreditCardInfo ak_CardInfo, string as_ErrorText, decimal ak_Amount, int ai_Result);
    #endregion
    #endregion
  }
}
