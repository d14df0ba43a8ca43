// Stand-in for the payment gateway server that the Pay2 and Pay3 proxies call: SOAP 1.1 over
// HTTP on a 127.0.0.1 prefix, accepting one merchant ID and validation code. Each answer is
// computed from the request; approved transactions are kept in memory for reversal and status.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Gateway
{
  public class GatewayServer
  {
    // Result fields in the proxies' order: the first 12 make every result, up to DccTxID and
    // IsKeyed the Ex status, all of them the 3-D Secure result.
    private static readonly string[] Fields = { "TxID", "AuthorisationCode", "RedirectURL",
      "AuthoriseAmount", "CaptureAmount", "Currency", "MerchantRef", "MerchantCategory",
      "ReturnCode", "ReturnText", "TxState", "TxStateText", "BIN", "CaptureCurrency", "DccTxID",
      "IsKeyed", "RedirectUrl", "PAReq", "TermUrl", "MD" };

    private readonly HttpListener mk_Listener = new HttpListener();
    private readonly string ms_MerchantId;
    private readonly string ms_ValidationCode;
    /// <summary>
    /// The approved transactions' result fields, oldest first.
    /// </summary>
    public readonly List<Dictionary<string, string>> Transactions =
      new List<Dictionary<string, string>>();
    private readonly Random mk_Random = new Random();
    private int mi_LastTxID = 100000;

    public GatewayServer(string as_Prefix, string as_MerchantId, string as_ValidationCode)
    {
      mk_Listener.Prefixes.Add(as_Prefix);
      ms_MerchantId = as_MerchantId;
      ms_ValidationCode = as_ValidationCode;
    }

    public static void Main(string[] args)
    {
      if(args.Length != 3)
      {
        Console.Error.WriteLine("usage: Gateway.exe <http://127.0.0.1:port/> <merchant-id> " +
          "<validation-code>");
        Environment.Exit(2);
      }
      GatewayServer k_Server = new GatewayServer(args[0], args[1], args[2]);
      k_Server.Start();
      Console.WriteLine("gateway stand-in listening on " + args[0]);
      Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Starts listening and answers requests one at a time on a background thread.
    /// </summary>
    public void Start()
    {
      mk_Listener.Start();
      Thread k_Thread = new Thread(() =>
      {
        while(mk_Listener.IsListening)
        {
          HttpListenerContext k_Context;
          try { k_Context = mk_Listener.GetContext(); }
          catch(HttpListenerException) { return; }
          catch(ObjectDisposedException) { return; }
          try { Answer(k_Context); }
          catch(Exception exc)
          {
            Console.Error.WriteLine("bad request: " + exc.Message);
            k_Context.Response.StatusCode = 500;
            k_Context.Response.Close();
          }
        }
      });
      k_Thread.IsBackground = true;
      k_Thread.Start();
    }

    public void Stop()
    {
      mk_Listener.Close();
    }

    private void Answer(HttpListenerContext ak_Context)
    {
      XmlDocument k_Request = new XmlDocument();
      k_Request.Load(ak_Context.Request.InputStream);
      XmlElement k_Op = (XmlElement)k_Request.DocumentElement
        .GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
      Dictionary<string, string> k_In = new Dictionary<string, string>();
      foreach(XmlNode k_Param in k_Op.ChildNodes) k_In[k_Param.LocalName] = k_Param.InnerText;

      Dictionary<string, string> k_Out = Decide(k_Op.LocalName, k_In);
      Console.WriteLine("{0} {1} \"{2}\": {3} {4}", k_Op.LocalName, Get(k_In, "Amount"),
        Get(k_In, "MerchantCategory"), k_Out["ReturnCode"], k_Out["ReturnText"]);
      int i_Fields = k_Op.LocalName.StartsWith("Request3Ds") ? Fields.Length
        : k_Op.LocalName.EndsWith("Ex") ? 16 : 12;

      MemoryStream k_Body = new MemoryStream();
      using(XmlWriter k_Writer = XmlWriter.Create(k_Body, new XmlWriterSettings {
        Encoding = new UTF8Encoding(false) }))
      {
        string s_Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        k_Writer.WriteStartElement("soap", "Envelope", s_Soap);
        k_Writer.WriteStartElement("Body", s_Soap);
        k_Writer.WriteStartElement(k_Op.LocalName + "Response", k_Op.NamespaceURI);
        k_Writer.WriteStartElement(k_Op.LocalName + "Result", k_Op.NamespaceURI);
        foreach(string s_Field in Fields.Take(i_Fields))
          if(k_Out.ContainsKey(s_Field))
            k_Writer.WriteElementString(s_Field, k_Op.NamespaceURI, k_Out[s_Field]);
        k_Writer.WriteEndDocument();
      }
      ak_Context.Response.ContentType = "text/xml; charset=utf-8";
      ak_Context.Response.ContentLength64 = k_Body.Length;
      ak_Context.Response.OutputStream.Write(k_Body.ToArray(), 0, (int)k_Body.Length);
      ak_Context.Response.Close();
    }

    private static string Get(Dictionary<string, string> ak_In, string as_Name)
    {
      string s_Value;
      return ak_In.TryGetValue(as_Name, out s_Value) ? s_Value : "";
    }

    private static Dictionary<string, string> Decline(int ai_Code, string as_Text)
    {
      return new Dictionary<string, string> {
        { "ReturnCode", ai_Code.ToString() }, { "ReturnText", as_Text } };
    }

    private Dictionary<string, string> Decide(string as_Op, Dictionary<string, string> ak_In)
    {
      if(Get(ak_In, "eMerchantID") != ms_MerchantId
        || Get(ak_In, "ValidationCode") != ms_ValidationCode)
        return Decline(10, "Invalid merchant ID or validation code");

      if(as_Op.StartsWith("Request")) return Pay(as_Op, ak_In);

      // Reversal and status look the transaction up by TxID or, for ...ByMerchantRef, by the
      // newest with that MerchantRef.
      string s_Key = as_Op.Contains("MerchantRef") ? "MerchantRef" : "TxID";
      Dictionary<string, string> k_Tx = Transactions.LastOrDefault(
        k => k[s_Key] == Get(ak_In, s_Key));
      if(k_Tx == null) return Decline(20, "Unknown transaction");
      if(as_Op == "ReverseByTxID")
      {
        if(k_Tx["TxState"] == "Reversed") return Decline(21, "Transaction already reversed");
        k_Tx["TxState"] = "Reversed";
        k_Tx["TxStateText"] = "Reversed by merchant";
      }
      return new Dictionary<string, string>(k_Tx);
    }

    private Dictionary<string, string> Pay(string as_Op, Dictionary<string, string> ak_In)
    {
      // A keyed card comes as CardNumber and CardProperty1 (expiry YYMM); a read card as
      // Track2, "[;]number=YYMM...[?]".
      bool b_Keyed = as_Op.Contains("NoCardRead");
      string s_Number = Get(ak_In, "CardNumber");
      string s_Expiry = Get(ak_In, "CardProperty1");
      if(!b_Keyed)
      {
        string[] as_Track = Get(ak_In, "Track2").Trim(';', '?').Split('=');
        s_Number = as_Track[0];
        s_Expiry = as_Track.Length > 1 && as_Track[1].Length >= 4 ? as_Track[1].Substring(0, 4) : "";
      }
      if(!Luhn(s_Number)) return Decline(30, "Invalid card number");
      int i_Expiry;
      DateTime k_Now = DateTime.Now;
      if(s_Expiry.Length != 4 || !int.TryParse(s_Expiry, NumberStyles.None, null, out i_Expiry)
        || i_Expiry % 100 < 1 || i_Expiry % 100 > 12
        || 2000 + i_Expiry / 100 < k_Now.Year
        || (2000 + i_Expiry / 100 == k_Now.Year && i_Expiry % 100 < k_Now.Month))
        return Decline(31, "Card expired");
      string s_Amount = Get(ak_In, "Amount");
      long l_Amount;
      if(!long.TryParse(s_Amount, NumberStyles.None, null, out l_Amount) || l_Amount <= 0)
        return Decline(32, "Invalid amount");

      string s_TxID = (++mi_LastTxID).ToString();
      bool b_3Ds = as_Op.StartsWith("Request3Ds");
      Dictionary<string, string> k_Tx = new Dictionary<string, string> {
        { "TxID", s_TxID },
        { "AuthorisationCode", mk_Random.Next(100000, 1000000).ToString() },
        { "AuthoriseAmount", s_Amount },
        { "CaptureAmount", b_3Ds ? "0" : s_Amount },
        { "Currency", Get(ak_In, "Currency") },
        { "MerchantRef", Get(ak_In, "MerchantRef") },
        { "MerchantCategory", Get(ak_In, "MerchantCategory") },
        { "ReturnCode", "0" },
        { "ReturnText", b_3Ds ? "Authentication required" : "Approved" },
        { "TxState", b_3Ds ? "Pending" : "Captured" },
        { "TxStateText", b_3Ds ? "Waiting for 3-D Secure authentication" : "Captured" },
        { "BIN", s_Number.Substring(0, 6) },
        { "CaptureCurrency", Get(ak_In, "Currency") },
        { "DccTxID", Get(ak_In, "DccTxID") },
        { "IsKeyed", b_Keyed ? "true" : "false" } };
      if(b_3Ds)
      {
        k_Tx["RedirectUrl"] = mk_Listener.Prefixes.First() + "acs";
        k_Tx["PAReq"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(
          s_TxID + ";" + s_Amount + ";" + Get(ak_In, "Currency")));
        k_Tx["TermUrl"] = Get(ak_In, "PaymentDoneUrl");
        k_Tx["MD"] = s_TxID;
      }
      Transactions.Add(k_Tx);
      return new Dictionary<string, string>(k_Tx);
    }

    /// <summary>
    /// The Luhn check digit test over 12 to 19 digits.
    /// </summary>
    private static bool Luhn(string as_Number)
    {
      if(as_Number.Length < 12 || as_Number.Length > 19 || !as_Number.All(c => c >= '0' && c <= '9'))
        return false;
      int i_Sum = 0;
      for(int i = 0; i < as_Number.Length; i++)
      {
        int i_Digit = as_Number[as_Number.Length - 1 - i] - '0';
        if(i % 2 == 1) i_Digit = i_Digit * 2 > 9 ? i_Digit * 2 - 9 : i_Digit * 2;
        i_Sum += i_Digit;
      }
      return i_Sum % 10 == 0;
    }
  }
}
