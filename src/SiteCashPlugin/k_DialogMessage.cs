/*
 * Supplies the title and text for a kiosk HTML dialog, either as fixed strings or as entries
 * loaded by ID from the current skin's string table. In string-table mode, the Title and Text
 * getters first compare the table's selected language with mw_StringsLangID and reload when they
 * differ. Any queued format items are applied to the loaded text with String.Format.
 */
using System;
using System.Collections;
using SiteKioskRuntimeLib;
using CreditCardLib;

namespace SiteCashPlugin
{

  internal class k_DialogMessage : IDialogMessage
  {
    /// <summary>
    /// String-table mode loads both strings at once, so the kiosk object must be valid here;
    /// ai_MessageID is only reported back through MessageID.
    /// </summary>
    public k_DialogMessage(ISiteKiosk4 ak_SiteKiosk, int ai_MessageStrID, int ai_TitleStrID, int ai_MessageID)
      : this()
    {
      this.mb_UseStringTable = true;
      this.mi_MessageID = ai_MessageID;
      this.mk_SiteKiosk = ak_SiteKiosk;
      this.mi_MessageStrID = ai_MessageStrID;
      this.mi_TitleStrID = ai_TitleStrID;
      this.ReloadStrings();
    }
    public k_DialogMessage(ISiteKiosk4 ak_SiteKiosk, int ai_MessageStrID, int ai_TitleStrID)
      : this(ak_SiteKiosk, ai_MessageStrID, ai_TitleStrID, 0)
    {;}
    /// <summary>
    /// In fixed-string mode a null message or title becomes empty, and reloads do nothing.
    /// </summary>
    public k_DialogMessage(string as_Message, string as_Title, int ai_MessageID)
      : this()
    {
      this.mb_UseStringTable = false;
      this.mi_MessageID = ai_MessageID;
      this.ms_Text = as_Message != null ? as_Message : "";
      this.ms_Title = as_Title != null ? as_Title : "";
    }
    public k_DialogMessage(string as_Message, string as_Title)
      : this(as_Message, as_Title, 0)
    {;}
    /// <summary>
    /// Shared defaults: string IDs of -1, fixed-string mode and an empty format list.
    /// </summary>
    private k_DialogMessage()
    {
      mi_MessageID = 0;
      mb_UseStringTable = false;
      mi_MessageStrID = -1;
      mi_TitleStrID = -1;
      mw_StringsLangID = 0;
      mk_FormatItems = new ArrayList();
    }
    private void DetectLanguageChange()
    {
      if(!mb_UseStringTable) return;
      ISiteSkin k_Skin = (ISiteSkin)mk_SiteKiosk.SiteSkin;
      IStringTable k_StringTable = (IStringTable)k_Skin.StringTable;
      // With no string table, the cached strings are kept.
      if(k_StringTable != null)
      {
        long lSelLang = k_StringTable.SelectedLanguage;
        if(lSelLang != mw_StringsLangID) ReloadStrings(k_StringTable);
      }
    }
    private void ReloadStrings(IStringTable ak_StringTable)
    {
      if(!mb_UseStringTable) return;

      ms_Text = ak_StringTable.LoadString(mi_MessageStrID);
      // Each queued token fills a placeholder in order, so text "Pay {0}" with item "5" gives "Pay
      // 5".
      if(mk_FormatItems.Count > 0)
      {
        ms_Text = String.Format(ms_Text, mk_FormatItems.ToArray());
      }
      ms_Title = ak_StringTable.LoadString(mi_TitleStrID);
    }
    /// <summary>
    /// Does nothing for fixed strings, which have no mk_SiteKiosk to load from.
    /// </summary>
    private void ReloadStrings()
    {
      if(!mb_UseStringTable) return;
      ISiteSkin k_Skin = (ISiteSkin)mk_SiteKiosk.SiteSkin;
      IStringTable k_StringTable = (IStringTable)k_Skin.StringTable;
      ReloadStrings(k_StringTable);
    }
    private void AddFormatItem(string as_Token)
    {
      mk_FormatItems.Add(as_Token);
    }

    public string Title
    {
      get
      {
        DetectLanguageChange();
      return ms_Title;
      }
    }
    public int MessageID
    {
      get 
      {
      return mi_MessageID;
      }
    }
    public void Reload()
    {
      ReloadStrings();
    }
    public string Text
    {
      get 
      {
        DetectLanguageChange();
      return ms_Text;
      }
    }

    private string ms_Title;
    private string ms_Text;
    private int mi_MessageID;
    private bool mb_UseStringTable;
    private int mi_MessageStrID;
    private int mi_TitleStrID;
    private ArrayList mk_FormatItems;
    private int mw_StringsLangID;
    private SiteKioskRuntimeLib.ISiteKiosk4 mk_SiteKiosk;
  }
}
