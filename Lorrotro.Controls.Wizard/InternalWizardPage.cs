using System.ComponentModel;
using System.Windows.Forms;

namespace Lorrotro.Controls.Wizard
{
  /// <summary>
  /// One page of a WizardSheet, with a banner at its top.
  /// </summary>
  public class InternalWizardPage : UserControl
  {
    protected WizardBanner Banner = new WizardBanner();

    public event CancelEventHandler SetActive;
    public event WizardPageEventHandler WizardNext;

    public InternalWizardPage()
    {
      Controls.Add(Banner);
    }

    /// <summary>
    /// Turns on the sheet's buttons named, and off the others.
    /// </summary>
    protected void SetWizardButtons(WizardButtons buttons)
    {
      WizardSheet sheet = ParentForm as WizardSheet;
      if (sheet != null)
        sheet.SetWizardButtons(buttons);
    }

    internal void OnSetActive(CancelEventArgs e)
    {
      if (SetActive != null)
        SetActive(this, e);
    }

    internal void OnWizardNext(WizardPageEventArgs e)
    {
      if (WizardNext != null)
        WizardNext(this, e);
    }
  }
}
