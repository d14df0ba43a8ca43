/*
 * Builds a fixed-size modal dialog from the settings object it is given. Each field is filled from
 * that object and stacked one row under another by AddRow. Only OnOk, wired to the OK button and
 * reached also by Enter through AcceptButton, copies the controls back into the same object.
 * Cancel or Escape closes the dialog without touching it. The caller reads the edits from the
 * object it passed in once the dialog has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SiteCashPlugin
{
  /// <summary>
  /// Configuration dialog for the merchant credentials, accepted card types and merchant
  /// category. OK writes the edits into the settings object; Cancel leaves it as it was.
  /// </summary>
  class k_BraleZoConfig : Form
  {
    #region Private Data
    /// <summary>
    /// OnOk writes every edited value back into this object.
    /// </summary>
    private k_BraleZoSettings mk_Settings;
    private TextBox mk_MerchantId;
    private TextBox mk_ValidationCode;
    private CheckBox mk_Amex;
    private CheckBox mk_Visa;
    private CheckBox mk_MasterCard;
    private CheckBox mk_DinersClub;
    private CheckBox mk_DanCard;
    private CheckBox mk_MerchantCategoryEnabled;
    private TextBox mk_MerchantCategory;
    // top of the next row
    private int mi_Top = 12;
    #endregion

    #region Construction
    public k_BraleZoConfig(k_BraleZoSettings ak_Settings)
    {
      mk_Settings = ak_Settings;
      Text = "BraleZo Settings";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      // Controls start at x 140 and are 248 wide, so they end at 388, leaving the same 12-pixel
      // margin as the labels on the left.
      ClientSize = new Size(400, 360);

      mk_MerchantId = AddRow("Merchant ID:",
        new TextBox { Name = "mk_MerchantId", Text = ak_Settings.ms_MerchantId });
      mk_ValidationCode = AddRow("Validation code:",
        new TextBox { Name = "mk_ValidationCode", Text = ak_Settings.ms_ValidationCode });
      mk_Amex = AddRow("Accepted cards:", NewCheckBox("mk_Amex", "American Express",
        ak_Settings.mb_Amex));
      // Rows given null have no label, so the five card check boxes sit as one group under
      // "Accepted cards:".
      mk_Visa = AddRow(null, NewCheckBox("mk_Visa", "Visa", ak_Settings.mb_Visa));
      mk_MasterCard = AddRow(null, NewCheckBox("mk_MasterCard", "MasterCard",
        ak_Settings.mb_MasterCard));
      mk_DinersClub = AddRow(null, NewCheckBox("mk_DinersClub", "Diners Club",
        ak_Settings.mb_DinersClub));
      mk_DanCard = AddRow(null, NewCheckBox("mk_DanCard", "Dankort", ak_Settings.mb_DanCard));
      mk_MerchantCategoryEnabled = AddRow("Merchant category:", NewCheckBox(
        "mk_MerchantCategoryEnabled", "Send merchant category",
        ak_Settings.mb_MerchantCategoryEnabled));
      // The category text box is not disabled when its check box is cleared. OnOk stores both
      // values as they stand.
      mk_MerchantCategory = AddRow(null,
        new TextBox { Name = "mk_MerchantCategory", Text = ak_Settings.ms_MerchantCategory });
      AddRow(null, new Label { Height = 60, Text = "Placeholders: %computername%, " +
        "%computerguid%, %ipaddresses% and %fqdn% are replaced by this computer's values." });

      // The buttons are placed by hand, not through AddRow, so they do not advance mi_Top. At the
      // default width of 75, the Cancel button at 313 ends at 388, in line with the rows.
      Button k_Ok = new Button { Name = "mk_Ok", Text = "OK", DialogResult = DialogResult.OK,
        Location = new Point(232, 324) };
      // Only OK has a handler. The DialogResult set on each button is what closes the form when it
      // is shown modally.
      k_Ok.Click += new EventHandler(OnOk);
      Button k_Cancel = new Button { Name = "mk_Cancel", Text = "Cancel",
        DialogResult = DialogResult.Cancel, Location = new Point(313, 324) };
      Controls.Add(k_Ok);
      Controls.Add(k_Cancel);
      AcceptButton = k_Ok;
      CancelButton = k_Cancel;
    }
    #endregion

    #region Helpers
    private CheckBox NewCheckBox(string as_Name, string as_Text, bool ab_Checked)
    {
      return new CheckBox { Name = as_Name, Text = as_Text, Checked = ab_Checked };
    }

    /// <summary>
    /// Adds a row: the label on the left (none for null), the control on the right.
    /// </summary>
    private T AddRow<T>(string as_Label, T ak_Control) where T : Control
    {
      // The label is moved 3 pixels down to line up with the text inside the control beside it.
      if(as_Label != null)
        Controls.Add(new Label { Text = as_Label, Location = new Point(12, mi_Top + 3),
          AutoSize = true });
      ak_Control.Location = new Point(140, mi_Top);
      ak_Control.Width = 248;
      Controls.Add(ak_Control);
      mi_Top += 26;
      return ak_Control;
    }

    /// <summary>
    /// Copies every field, changed or not. It fires only through the OK button, so closing by any
    /// other way keeps the settings as they were.
    /// </summary>
    private void OnOk(object sender, EventArgs e)
    {
      mk_Settings.ms_MerchantId = mk_MerchantId.Text;
      mk_Settings.ms_ValidationCode = mk_ValidationCode.Text;
      mk_Settings.mb_Amex = mk_Amex.Checked;
      mk_Settings.mb_Visa = mk_Visa.Checked;
      mk_Settings.mb_MasterCard = mk_MasterCard.Checked;
      mk_Settings.mb_DinersClub = mk_DinersClub.Checked;
      mk_Settings.mb_DanCard = mk_DanCard.Checked;
      mk_Settings.mb_MerchantCategoryEnabled = mk_MerchantCategoryEnabled.Checked;
      mk_Settings.ms_MerchantCategory = mk_MerchantCategory.Text;
    }
    #endregion
  }
}
