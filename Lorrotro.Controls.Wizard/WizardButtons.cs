using System;
using System.ComponentModel;

namespace Lorrotro.Controls.Wizard
{
  /// <summary>
  /// The sheet's buttons a page turns on.
  /// </summary>
  [Flags]
  public enum WizardButtons
  {
    None = 0,
    Back = 1,
    Next = 2,
    Finish = 4
  }

  /// <summary>
  /// Raised when Next is pressed on a page; setting Cancel keeps the sheet on that page.
  /// </summary>
  public class WizardPageEventArgs : CancelEventArgs
  {
  }

  public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);
}
