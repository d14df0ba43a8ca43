/*
 * xUnit tests that call the Pay2 and Pay3 proxies over HTTP against one GatewayServer, which
 * TestGateway starts on port 8392 the first time it is touched. The tests check what comes back
 * for payment, decline, reversal, status, 3-D Secure, DCC and asynchronous calls. The server keeps
 * every approved payment in one list for the whole run, so tests share its state. That is why
 * parallel execution is turned off, each test works only with the TxIDs it got itself, and lookups
 * by merchant reference use a fresh reference.
 */
using System;
using BraleZo.BraleZo;
using Gateway;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The gateway stand-in, started once on the address that App.config gives the proxies.
/// </summary>
static class TestGateway
{
  public const string MerchantId = "M1001";
  public const string ValidationCode = "kiosk-secret";
  public const string Card = "4111111111111111";
  /// <summary>
  /// The static initializer runs Start once, on the first use of TestGateway. Nothing here stops
  /// the server, so it serves every test in the run.
  /// </summary>
  public static GatewayServer Server = Start();

  public static GatewayServer Start()
  {
    GatewayServer k_Server = new GatewayServer("http://127.0.0.1:8392/", MerchantId, ValidationCode);
    k_Server.Start();
    return k_Server;
  }

  public static string Expiry(int ai_Months)
  {
    // A four-digit year-then-month string as the gateway expects it. 24 gives the month two years
    // ahead, while -1 gives last month, which the gateway declines as expired.
    return DateTime.Now.AddMonths(ai_Months).ToString("yyMM");
  }
}

public class PayTests
{
  const string M = TestGateway.MerchantId;
  const string V = TestGateway.ValidationCode;
  const string Card = TestGateway.Card;
  static readonly string Expiry = TestGateway.Expiry(24);
  /// <summary>
  /// xUnit creates a new PayTests for each test, so each test gets new proxies. The constructor's
  /// check forces the server to start before any call.
  /// </summary>
  readonly Pay2 mk_Pay2 = new Pay2();
  readonly Pay3 mk_Pay3 = new Pay3();

  public PayTests()
  {
    Assert.NotNull(TestGateway.Server);
  }

  [Fact]
  public void KeyedAndReadPaymentsAreApprovedWithTheirAmounts()
  {
    // The amount goes as a whole-number string, "1250", because the gateway accepts only digits
    // greater than zero.
    BraleZoResult k_Keyed = mk_Pay2.RequestNoCardRead(M, V, "", Card, Expiry, "123", "1250",
      "EUR", "keyed-1", "kiosk");
    Assert.Equal(0, k_Keyed.ReturnCode);
    Assert.Equal("1250", k_Keyed.CaptureAmount);
    Assert.Equal("EUR", k_Keyed.Currency);
    Assert.Equal("kiosk", k_Keyed.MerchantCategory);

    // The read card travels as Track2, ";number=YYMM...?". The gateway trims ';' and '?' and takes
    // the four characters after '=' as the expiry.
    BraleZoResult k_Read = mk_Pay2.RequestCardRead(M, V, "", "990", "DKK",
      ";" + Card + "=" + Expiry + "1010000?", "read-1", "");
    Assert.Equal(0, k_Read.ReturnCode);
    Assert.Equal("990", k_Read.CaptureAmount);
    // The gateway numbers transactions upward, so two approvals never share a TxID.
    Assert.NotEqual(k_Keyed.TxID, k_Read.TxID);
  }

  /// <summary>
  /// Each row breaks one rule: a wrong merchant ID, a number failing the Luhn check (last digit 1
  /// changed to 2), an expiry one month past, and a zero amount.
  /// </summary>
  [Theory]
  [InlineData("M-other", Card, 24, "100")]
  [InlineData(M, "4111111111111112", 24, "100")]
  [InlineData(M, Card, -1, "100")]
  [InlineData(M, Card, 24, "0")]
  public void PaymentsWithWrongCredentialsCardExpiryOrAmountAreDeclined(string as_MerchantId,
    string as_Card, int ai_ExpiryMonths, string as_Amount)
  {
    BraleZoResult k_Result = mk_Pay2.RequestNoCardRead(as_MerchantId, V, "", as_Card,
      TestGateway.Expiry(ai_ExpiryMonths), "", as_Amount, "EUR", "declined", "");
    Assert.NotEqual(0, k_Result.ReturnCode);
    Assert.NotEmpty(k_Result.ReturnText);
    Assert.Null(k_Result.TxID);
  }

  [Fact]
  public void ReversalFindsThePaymentOnceAndUnknownOnesAreRefused()
  {
    string s_TxID = mk_Pay2.RequestNoCardRead(M, V, "", Card, Expiry, "", "400", "EUR",
      "reverse-1", "").TxID;
    BraleZoResult k_Reversed = mk_Pay2.ReverseByTxID(M, V, s_TxID);
    Assert.Equal(0, k_Reversed.ReturnCode);
    Assert.Equal("Reversed", k_Reversed.TxState);
    Assert.Equal("Reversed", mk_Pay2.GetStatusByTxID(M, V, s_TxID).TxState);
    // The first reversal marked the payment Reversed on the server, so reversing it again is
    // declined, as is an unknown TxID.
    Assert.NotEqual(0, mk_Pay2.ReverseByTxID(M, V, s_TxID).ReturnCode);
    Assert.NotEqual(0, mk_Pay2.ReverseByTxID(M, V, "no-such-tx").ReturnCode);
  }

  [Fact]
  public void StatusFindsThePaymentByTxIDAndMerchantRef()
  {
    // A GUID reference makes sure the lookup by merchant reference, which takes the newest match,
    // finds this payment and not one left by another test.
    string s_Ref = Guid.NewGuid().ToString();
    string s_TxID = mk_Pay2.RequestNoCardRead(M, V, "", Card, Expiry, "", "700", "EUR", s_Ref,
      "").TxID;

    BraleZoResult k_Status = mk_Pay2.GetStatusByTxID(M, V, s_TxID);
    Assert.Equal(0, k_Status.ReturnCode);
    Assert.Equal(s_Ref, k_Status.MerchantRef);
    Assert.Equal("700", k_Status.CaptureAmount);
    Assert.Equal(s_TxID, mk_Pay2.GetStatusByMerchantRef(M, V, s_Ref).TxID);
    Assert.NotEqual(0, mk_Pay2.GetStatusByTxID(M, V, "no-such-tx").ReturnCode);

    BraleZoResultEx k_Ex = mk_Pay3.GetStatusByTxIDEx(M, V, s_TxID);
    Assert.Equal(s_Ref, k_Ex.MerchantRef);
    // BIN is the first six digits of the card, and IsKeyed is true because the payment was made
    // with NoCardRead.
    Assert.Equal("411111", k_Ex.BIN);
    Assert.Equal("EUR", k_Ex.CaptureCurrency);
    Assert.True(k_Ex.IsKeyed);
    Assert.Equal(s_TxID, mk_Pay3.GetStatusByMerchantRefEx(M, V, s_Ref).TxID);
    Assert.NotEqual(0, mk_Pay3.GetStatusByMerchantRefEx(M, V, "no-such-ref").ReturnCode);
  }

  [Fact]
  public void ThreeDSecurePaymentAnswersPendingWithTheRedirect()
  {
    // A 3-D Secure request is approved as Pending with nothing captured. The redirect points back
    // to the gateway's own prefix, and MD repeats the TxID.
    BraleZoResult3D k_Result = mk_Pay3.Request3DsNoCardRead(M, V, "http://kiosk/done", Card,
      Expiry, "", "500", "EUR", "3ds-1", "", "kiosk");
    Assert.Equal(0, k_Result.ReturnCode);
    Assert.Equal("Pending", k_Result.TxState);
    Assert.StartsWith("http://127.0.0.1:8392/", k_Result.RedirectUrl);
    Assert.NotEmpty(k_Result.PAReq);
    Assert.Equal("http://kiosk/done", k_Result.TermUrl);
    Assert.Equal(k_Result.TxID, k_Result.MD);
  }

  [Fact]
  public void DccPaymentsKeepTheirDccTxID()
  {
    BraleZoResult1 k_Keyed = mk_Pay3.RequestDccNoCardRead(M, V, "", Card, Expiry, "", "800",
      "GBP", "dcc-1", "", "", "rate-1");
    Assert.Equal(0, k_Keyed.ReturnCode);
    Assert.Equal("800", k_Keyed.CaptureAmount);
    // This Track2 has no leading ';' or trailing '?'. Trimming only removes them when they are
    // present, so it still parses.
    BraleZoResult1 k_Read = mk_Pay3.RequestDccCardRead(M, V, "", "900", "GBP",
      Card + "=" + Expiry, "dcc-2", "", "", "rate-2");
    Assert.Equal(0, k_Read.ReturnCode);

    BraleZoResultEx k_Status = mk_Pay3.GetStatusByTxIDEx(M, V, k_Read.TxID);
    Assert.Equal("rate-2", k_Status.DccTxID);
    // Each payment keeps the DCC ID it was sent with. IsKeyed is false for a read card.
    Assert.False(k_Status.IsKeyed);
    Assert.Equal("rate-1", mk_Pay3.GetStatusByTxIDEx(M, V, k_Keyed.TxID).DccTxID);
  }

  [Fact]
  public void BeginAndEndCarryAnAsynchronousPayment()
  {
    // The Begin call returns at once with no callback or state. The End call blocks until the
    // gateway answers and gives the same result as the synchronous call.
    IAsyncResult k_Call = mk_Pay2.BeginRequestNoCardRead(M, V, "", Card, Expiry, "", "300", "EUR",
      "async-1", "", null, null);
    BraleZoResult k_Result = mk_Pay2.EndRequestNoCardRead(k_Call);
    Assert.Equal(0, k_Result.ReturnCode);
    Assert.Equal("300", k_Result.CaptureAmount);
  }
}
