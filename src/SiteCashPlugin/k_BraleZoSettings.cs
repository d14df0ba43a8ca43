/*
 * Holds the gateway's merchant credentials, accepted card types and optional merchant category,
 * and moves them to and from an MSXML node. The parameterless constructor sets defaults. The node
 * constructor starts from those defaults and overrides each recognised child element, and Save
 * writes one element per field.
 */
using System;
using MSXML2;

namespace SiteCashPlugin
{
  class k_BraleZoSettings
  {
    #region Public Data
    public string ms_MerchantId;
    public string ms_ValidationCode;
    // card types
    public bool mb_Amex;
    public bool mb_Visa;
    public bool mb_MasterCard;
    public bool mb_DinersClub;
    public bool mb_DanCard;
    // merchant category -> config
    public bool mb_MerchantCategoryEnabled;
    public string ms_MerchantCategory;
    #endregion

    #region Construction
    //! Cons
    public k_BraleZoSettings()
    {
      // initialize members with default values
      ms_MerchantId = "";
      ms_ValidationCode = "";
      // All card types start enabled, so a fresh configuration accepts every card until changed.
      mb_Amex = true;
      mb_Visa = true;
      mb_MasterCard = true;
      mb_DinersClub = true;
      mb_DanCard = true;
      mb_MerchantCategoryEnabled = false;
      ms_MerchantCategory = "";
    }
    public k_BraleZoSettings(IXMLDOMNode ak_Node) : this()
    {
      IXMLDOMNode k_Child = ak_Node.firstChild;
      // Element names are matched exactly; unknown elements are skipped and absent ones keep their
      // defaults. Flag values go through Boolean.Parse, which accepts true or false in any case
      // and throws FormatException otherwise.
      while(k_Child != null)
      {
        string s_Value = k_Child.nodeTypedValue.ToString();
          switch(k_Child.nodeName)
          {
          case "merchant-id":       //!< Merchant ID
            ms_MerchantId = s_Value;
            break;
          case "validation-code":   //!< Merchant Validation Code
            ms_ValidationCode = s_Value;
            break;
          case "american-express":  //!< CRDTYP_Amex
            mb_Amex = Boolean.Parse(s_Value);
            break;
          case "visa":              //!< CRDTYP_Visa
            mb_Visa = Boolean.Parse(s_Value);
            break;
          case "dinersclub":        //!< CRDTYP_DinersClub
            mb_DinersClub = Boolean.Parse(s_Value);
            break;
          case "mastercard":        //!< CRDTYP_MasterCard
            mb_MasterCard = Boolean.Parse(s_Value);
            break;
          case "dancard":           //!< CRDTYP_Dancard
            mb_DanCard = Boolean.Parse(s_Value);
            break;
          case "merchant-cat-enabled": //!< Merchant category enabled
            mb_MerchantCategoryEnabled = Boolean.Parse(s_Value);
            break;
          case "merchant-cat":
            ms_MerchantCategory = s_Value;
            break;
          }
        k_Child = k_Child.nextSibling;
      }
    }
    #endregion

    #region Helpers
    private void AddNode(IXMLDOMNode ak_Root, string as_Name, 
      object ak_Value)
    {
      // Creates the element in the root's namespace so it matches its parent; values are stored as
      // their ToString text.
      IXMLDOMNode k_NewNode = ak_Root.ownerDocument.createNode(
        DOMNodeType.NODE_ELEMENT, as_Name, ak_Root.namespaceURI);
      k_NewNode.nodeTypedValue = ak_Value.ToString();
      ak_Root.appendChild(k_NewNode);
    }
    public void Save(IXMLDOMNode ak_Root)
    {
      // Booleans are written as True or False, which Boolean.Parse reads back when the node is
      // loaded.
      AddNode(ak_Root, "merchant-id", ms_MerchantId);
      AddNode(ak_Root, "validation-code", ms_ValidationCode);
      AddNode(ak_Root, "american-express", mb_Amex);
      AddNode(ak_Root, "visa", mb_Visa);
      AddNode(ak_Root, "dinersclub", mb_DinersClub);
      AddNode(ak_Root, "mastercard", mb_MasterCard);
      AddNode(ak_Root, "dancard", mb_DanCard);
      AddNode(ak_Root, "merchant-cat-enabled", mb_MerchantCategoryEnabled);
      AddNode(ak_Root, "merchant-cat", ms_MerchantCategory);
    }

    public string GetMerchantCategory()
    {
      // When the category is disabled, an empty string is sent even if ms_MerchantCategory is set.
      return mb_MerchantCategoryEnabled ? ms_MerchantCategory : "";
    }
    #endregion
  }
}
