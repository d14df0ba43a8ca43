/*
 * Two SOAP client proxies, Pay2 and Pay3, both derived from SoapHttpClientProtocol, turn typed
 * method calls into document/literal SOAP requests and map each response back into a result
 * object. Every operation comes in three forms: a blocking call through Invoke, and a Begin/End
 * pair that splits the same request around an IAsyncResult. Both classes pick their endpoint once,
 * at construction, from the same app setting, with a built-in address as the fallback. Pay2
 * returns BraleZoResult throughout. Pay3 returns members of the BraleZoResult1, BraleZoResultEx,
 * BraleZoResult3D hierarchy, which XmlSerializer tells apart by xsi:type through XmlInclude.
 */
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
namespace BraleZo.BraleZo {
    
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members instead of into them, and
    /// DesignerCategory("code") makes design tools open the class as code. The binding namespace
    /// given here is the one in which Pay2 sends its request bodies.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Pay2", Namespace="http://bralezo.com/2002/2/")]
    public class Pay2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The endpoint is chosen here only. Later edits to the app setting do not reach an
        /// existing instance, but a caller may still assign Url directly before making a call.
        /// </summary>
        public Pay2() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["BraleZo.Url"];
            // AppSettings returns null only when the key is missing, so a key that is present
            // replaces the default with its value as written, even when that value is empty.
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                // Fallback address. Pay3 uses the same key and the same fallback, so one setting
                // moves both proxies to one endpoint.
                this.Url = "https://www.bralezo.net/Gateway/MXG/service/_2005_08_v4_0_0/pay.asmx";
            }
        }
        
        /// <summary>
        /// The first string is sent as the SOAPAction header. With Wrapped style, the arguments go
        /// inside a RequestCardRead element in the request namespace, and each one becomes a child
        /// element named after its parameter. Renaming a parameter therefore changes what goes on
        /// the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/RequestCardRead", RequestNamespace="http://bralezo.com/2002/2/", ResponseNamespace="http://bralezo.com/2002/2/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult RequestCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string Amount, string Currency, string Track2, string MerchantRef, string MerchantCategory) {
            // Invoke looks up this method's SOAP metadata by the name string, so that string must
            // equal the method name. The array must follow parameter order because arguments are
            // paired with parameters by position. Values are sent as given, so formatting Amount
            // is the caller's job. A SOAP fault from the server is thrown here as a SoapException.
            object[] results = this.Invoke("RequestCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        Amount,
                        Currency,
                        Track2,
                        MerchantRef,
                        MerchantCategory});
            // Slot 0 holds the return value, and any out parameters would follow it. This
            // operation has none, so only slot 0 is read.
            return ((BraleZoResult)(results[0]));
        }
        
        /// <summary>
        /// This method carries no SOAP attribute because BeginInvoke reads the metadata of the
        /// synchronous method named by the string. The callback runs when the response arrives, and
        /// asyncState is handed back on the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginRequestCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string Amount, string Currency, string Track2, string MerchantRef, string MerchantCategory, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        Amount,
                        Currency,
                        Track2,
                        MerchantRef,
                        MerchantCategory}, callback, asyncState);
        }
        
        /// <summary>
        /// Pass the IAsyncResult returned by BeginRequestCardRead. EndInvoke waits for completion
        /// if the call is still running, and it rethrows transport errors and SOAP faults here
        /// rather than in Begin.
        /// </summary>
        public BraleZoResult EndRequestCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult)(results[0]));
        }
        
        /// <summary>
        /// Same pattern as RequestCardRead, but the card is sent as CardNumber plus two property
        /// strings in place of Track2. The argument order also differs: the card fields come before
        /// Amount.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/RequestNoCardRead", RequestNamespace="http://bralezo.com/2002/2/", ResponseNamespace="http://bralezo.com/2002/2/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult RequestNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory) {
            // This order must stay in step with the parameter list above, and that list is not the
            // order RequestCardRead uses.
            object[] results = this.Invoke("RequestNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory});
            return ((BraleZoResult)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory}, callback, asyncState);
        }
        
        public BraleZoResult EndRequestNoCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult)(results[0]));
        }
        
        /// <summary>
        /// Carries only the two credential arguments and TxID. The reply decodes into the same
        /// BraleZoResult type as every other Pay2 call, so callers tell outcomes apart by
        /// ReturnCode and TxState, not by type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/ReverseByTxID", RequestNamespace="http://bralezo.com/2002/2/", ResponseNamespace="http://bralezo.com/2002/2/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult ReverseByTxID(string eMerchantID, string ValidationCode, string TxID) {
            object[] results = this.Invoke("ReverseByTxID", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID});
            return ((BraleZoResult)(results[0]));
        }
        
        public System.IAsyncResult BeginReverseByTxID(string eMerchantID, string ValidationCode, string TxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReverseByTxID", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID}, callback, asyncState);
        }
        
        public BraleZoResult EndReverseByTxID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult)(results[0]));
        }
        
        /// <summary>
        /// Looks up by TxID, the value each result type exposes as a field of that name. It has the
        /// same three-argument shape as ReverseByTxID, and only the operation name differs.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/GetStatusByTxID", RequestNamespace="http://bralezo.com/2002/2/", ResponseNamespace="http://bralezo.com/2002/2/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult GetStatusByTxID(string eMerchantID, string ValidationCode, string TxID) {
            object[] results = this.Invoke("GetStatusByTxID", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID});
            return ((BraleZoResult)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatusByTxID(string eMerchantID, string ValidationCode, string TxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatusByTxID", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID}, callback, asyncState);
        }
        
        public BraleZoResult EndGetStatusByTxID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult)(results[0]));
        }
        
        /// <summary>
        /// Same lookup as GetStatusByTxID, but keyed by MerchantRef, which the request operations
        /// also send and which the results echo in a field of that name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/GetStatusByMerchantRef", RequestNamespace="http://bralezo.com/2002/2/", ResponseNamespace="http://bralezo.com/2002/2/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult GetStatusByMerchantRef(string eMerchantID, string ValidationCode, string MerchantRef) {
            object[] results = this.Invoke("GetStatusByMerchantRef", new object[] {
                        eMerchantID,
                        ValidationCode,
                        MerchantRef});
            return ((BraleZoResult)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatusByMerchantRef(string eMerchantID, string ValidationCode, string MerchantRef, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatusByMerchantRef", new object[] {
                        eMerchantID,
                        ValidationCode,
                        MerchantRef}, callback, asyncState);
        }
        
        public BraleZoResult EndGetStatusByMerchantRef(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult)(results[0]));
        }
    }
    
    /// <summary>
    /// Pay3 is built like Pay2, but its bodies go in its own binding namespace. Its SOAPAction
    /// values keep the same prefix as Pay2's, so on the wire the two classes differ by body
    /// namespace, not by SOAPAction prefix.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Pay3", Namespace="http://bralezo.com/2003/3/")]
    public class Pay3 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Reads the same key as Pay2, so the two cannot be pointed at different endpoints through
        /// configuration alone. Setting Url on an instance is the only way.
        /// </summary>
        public Pay3() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["BraleZo.Url"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "https://www.bralezo.net/Gateway/MXG/service/_2005_08_v4_0_0/pay.asmx";
            }
        }
        
        /// <summary>
        /// Takes PaymentDoneUrl where the other request calls take PaymentOkUrl, and adds
        /// DeviceCategory as the last argument. Because the style is wrapped, these parameter names
        /// become the element names the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/Request3DsNoCardRead", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult3D Request3DsNoCardRead(string eMerchantID, string ValidationCode, string PaymentDoneUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string DeviceCategory) {
            object[] results = this.Invoke("Request3DsNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentDoneUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        DeviceCategory});
            // The result is typed as the most derived class, so fields from all three levels
            // (BraleZoResult1, BraleZoResultEx and BraleZoResult3D) are filled from the response.
            return ((BraleZoResult3D)(results[0]));
        }
        
        /// <summary>
        /// Argument order here must match Request3DsNoCardRead exactly, because BeginInvoke
        /// serializes the array against that method's parameter list.
        /// </summary>
        public System.IAsyncResult BeginRequest3DsNoCardRead(string eMerchantID, string ValidationCode, string PaymentDoneUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string DeviceCategory, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Request3DsNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentDoneUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        DeviceCategory}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from BeginRequest3DsNoCardRead. A fault raised during the
        /// call is thrown from this method.
        /// </summary>
        public BraleZoResult3D EndRequest3DsNoCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult3D)(results[0]));
        }
        
        /// <summary>
        /// Declared to return BraleZoResult1, yet because of the XmlInclude attributes the object
        /// can be a BraleZoResultEx or BraleZoResult3D when the response names one through
        /// xsi:type. Callers who need the extra fields must test the runtime type. TxID and DccTxID
        /// are the last two arguments.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/RequestDccNoCardRead", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult1 RequestDccNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string TxID, string DccTxID) {
            // The last two slots, TxID and then DccTxID, must stay after MerchantCategory to line
            // up with the parameters.
            object[] results = this.Invoke("RequestDccNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID});
            return ((BraleZoResult1)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestDccNoCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string CardNumber, string CardProperty1, string CardProperty2, string Amount, string Currency, string MerchantRef, string MerchantCategory, string TxID, string DccTxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestDccNoCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        CardNumber,
                        CardProperty1,
                        CardProperty2,
                        Amount,
                        Currency,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID}, callback, asyncState);
        }
        
        public BraleZoResult1 EndRequestDccNoCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult1)(results[0]));
        }
        
        /// <summary>
        /// The Track2 counterpart of RequestDccNoCardRead. Track2 follows Currency, the same TxID
        /// and DccTxID pair comes last, and the result may likewise be a subtype of BraleZoResult1.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/RequestDccCardRead", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResult1 RequestDccCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string Amount, string Currency, string Track2, string MerchantRef, string MerchantCategory, string TxID, string DccTxID) {
            object[] results = this.Invoke("RequestDccCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        Amount,
                        Currency,
                        Track2,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID});
            return ((BraleZoResult1)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestDccCardRead(string eMerchantID, string ValidationCode, string PaymentOkUrl, string Amount, string Currency, string Track2, string MerchantRef, string MerchantCategory, string TxID, string DccTxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestDccCardRead", new object[] {
                        eMerchantID,
                        ValidationCode,
                        PaymentOkUrl,
                        Amount,
                        Currency,
                        Track2,
                        MerchantRef,
                        MerchantCategory,
                        TxID,
                        DccTxID}, callback, asyncState);
        }
        
        public BraleZoResult1 EndRequestDccCardRead(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResult1)(results[0]));
        }
        
        /// <summary>
        /// Queries by the same key as Pay2's GetStatusByTxID but decodes into BraleZoResultEx,
        /// which adds BIN, CaptureCurrency, DccTxID, IsKeyed and CardType. The response may still
        /// arrive as a BraleZoResult3D.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/GetStatusByTxIDEx", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResultEx GetStatusByTxIDEx(string eMerchantID, string ValidationCode, string TxID) {
            object[] results = this.Invoke("GetStatusByTxIDEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID});
            return ((BraleZoResultEx)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatusByTxIDEx(string eMerchantID, string ValidationCode, string TxID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatusByTxIDEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        TxID}, callback, asyncState);
        }
        
        public BraleZoResultEx EndGetStatusByTxIDEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResultEx)(results[0]));
        }
        
        /// <summary>
        /// The MerchantRef form of GetStatusByTxIDEx. It cannot stand in for Pay2's
        /// GetStatusByMerchantRef just by switching proxy class, because the body namespace and the
        /// result type both differ.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://bralezo.com/2002/1/GetStatusByMerchantRefEx", RequestNamespace="http://bralezo.com/2003/3/", ResponseNamespace="http://bralezo.com/2003/3/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BraleZoResultEx GetStatusByMerchantRefEx(string eMerchantID, string ValidationCode, string MerchantRef) {
            object[] results = this.Invoke("GetStatusByMerchantRefEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        MerchantRef});
            return ((BraleZoResultEx)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatusByMerchantRefEx(string eMerchantID, string ValidationCode, string MerchantRef, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatusByMerchantRefEx", new object[] {
                        eMerchantID,
                        ValidationCode,
                        MerchantRef}, callback, asyncState);
        }
        
        public BraleZoResultEx EndGetStatusByMerchantRefEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BraleZoResultEx)(results[0]));
        }
    }
    
    /// <summary>
    /// Result shape for every Pay2 call. It is bound to the 2002/2 namespace, so it cannot read
    /// responses from the 2003/3 operations in Pay3, even though its fields match BraleZoResult1
    /// one for one.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/2002/2/")]
    public class BraleZoResult {
        
        /// <summary>
        /// Each public field maps to a child element with the same name. When an element is missing
        /// from the response, its string field stays null.
        /// </summary>
        public string TxID;
        
        public string AuthorisationCode;
        
        public string RedirectURL;
        
        public string AuthoriseAmount;
        
        public string CaptureAmount;
        
        public string Currency;
        
        public string MerchantRef;
        
        public string MerchantCategory;
        
        /// <summary>
        /// ReturnCode is the only integer field. A missing element leaves it at 0, and element text
        /// that is not a whole number makes deserialization fail, so the call throws an
        /// InvalidOperationException instead of returning.
        /// </summary>
        public int ReturnCode;
        
        public string ReturnText;
        
        public string TxState;
        
        public string TxStateText;
    }
    
    /// <summary>
    /// The TypeName keeps the XML type name "BraleZoResult" while the CLR name differs. Two types
    /// with one XML name can then live in one assembly, told apart only by namespace. Renaming the
    /// XML type would stop responses from the 2003/3 operations from binding.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BraleZoResult", Namespace="http://bralezo.com/2003/3/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResultEx))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResult3D))]
    public class BraleZoResult1 {
        
        /// <summary>
        /// Both subclasses inherit these fields, so renaming or removing one here changes all three
        /// Pay3 result shapes at once.
        /// </summary>
        public string TxID;
        
        public string AuthorisationCode;
        
        public string RedirectURL;
        
        public string AuthoriseAmount;
        
        public string CaptureAmount;
        
        public string Currency;
        
        public string MerchantRef;
        
        public string MerchantCategory;
        
        public int ReturnCode;
        
        public string ReturnText;
        
        public string TxState;
        
        public string TxStateText;
    }
    
    /// <summary>
    /// The include is repeated here because XmlSerializer needs the subtype listed on each declared
    /// base that may carry it. A response typed as BraleZoResultEx can still arrive as
    /// BraleZoResult3D.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/2003/3/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BraleZoResult3D))]
    public class BraleZoResultEx : BraleZoResult1 {
        
        /// <summary>
        /// These fields are filled only when a response is decoded as BraleZoResultEx or
        /// BraleZoResult3D. Replies from the Dcc request calls are declared as the base type, so
        /// they carry these fields only when xsi:type names a subtype.
        /// </summary>
        public string BIN;
        
        public string CaptureCurrency;
        
        public string DccTxID;
        
        /// <summary>
        /// A missing IsKeyed element leaves false, so false alone does not show whether the server
        /// sent the value.
        /// </summary>
        public bool IsKeyed;
        
        public string CardType;
    }
    
    /// <summary>
    /// The most derived result type. Request3DsNoCardRead returns it as its declared type, while
    /// the other Pay3 calls can yield it only through xsi:type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bralezo.com/2003/3/")]
    public class BraleZoResult3D : BraleZoResultEx {
        
        /// <summary>
        /// RedirectUrl differs from the inherited RedirectURL only in letter case. XML names are
        /// case-sensitive, so the two map to separate elements and both can hold values in one
        /// response.
        /// </summary>
        public string RedirectUrl;
        
        /// <summary>
        /// PAReq, TermUrl and MD are copied from the response as strings, and this class does no
        /// further decoding.
        /// </summary>
        public string PAReq;
        
        public string TermUrl;
        
        public string MD;
    }
}
