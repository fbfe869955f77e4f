/*
 * A fixed-size dialog that keeps an ordered list of InternalWizardPage controls and shows one at a
 * time in a fill panel above a 40-pixel button bar. Back and Next move the index by one, and Next
 * first asks the current page through WizardNext whether to move. Each move resets the buttons to
 * Back and Next, then raises the new page's SetActive, where the page can set its own buttons
 * through SetWizardButtons. Finish and Cancel close the dialog with OK or Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lorrotro.Controls.Wizard
{
  /// <summary>
  /// A dialog that shows its pages one at a time, with Back, Next, Finish and Cancel buttons.
  /// </summary>
  public class WizardSheet : Form
  {
    private List<InternalWizardPage> _Pages = new List<InternalWizardPage>();
    /// <summary>
    /// -1 until OnLoad shows page 0.
    /// </summary>
    private int _Current = -1;
    private Panel pagePanel = new Panel();
    private Panel buttonPanel = new Panel();
    protected Button backButton = new Button();
    protected Button nextButton = new Button();
    protected Button finishButton = new Button();
    protected Button cancelButton = new Button();

    public WizardSheet()
    {
      AddButton(backButton, "backButton", "< &Back", 166);
      AddButton(nextButton, "nextButton", "&Next >", 246);
      // Finish sits at the same spot as Next; SetWizardButtons shows only one of them.
      AddButton(finishButton, "finishButton", "&Finish", 246);
      AddButton(cancelButton, "cancelButton", "Cancel", 326);
      buttonPanel.Dock = DockStyle.Bottom;
      buttonPanel.Height = 40;
      pagePanel.Dock = DockStyle.Fill;
      Controls.Add(pagePanel);
      Controls.Add(buttonPanel);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      CancelButton = cancelButton;
      // On the first page this asks for index -1, which ShowPage ignores.
      backButton.Click += delegate { ShowPage(_Current - 1); };
      nextButton.Click += new EventHandler(nextButton_Click);
      finishButton.Click += delegate { DialogResult = DialogResult.OK; Close(); };
      cancelButton.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
    }

    public IList<InternalWizardPage> Pages
    {
      get { return _Pages; }
    }

    /// <summary>
    /// Turns on the buttons named; Finish takes the place of Next.
    /// </summary>
    public void SetWizardButtons(WizardButtons buttons)
    {
      backButton.Enabled = (buttons & WizardButtons.Back) != 0;
      nextButton.Enabled = (buttons & WizardButtons.Next) != 0;
      finishButton.Visible = (buttons & WizardButtons.Finish) != 0;
      nextButton.Visible = !finishButton.Visible;
    }

    protected override void OnLoad(EventArgs e)
    {
      Size largest = new Size(0, 0);
      foreach (InternalWizardPage page in _Pages)
        largest = new Size(Math.Max(largest.Width, page.Width), Math.Max(largest.Height, page.Height));
      // Pages are measured before base.OnLoad raises Load, so only pages added by then count. For
      // example, pages of 400 by 275 give a client size of 410 by 315.
      ClientSize = new Size(Math.Max(largest.Width, 410), largest.Height + buttonPanel.Height);
      base.OnLoad(e);
      ShowPage(0);
    }

    private void AddButton(Button button, string name, string text, int left)
    {
      button.Name = name;
      button.Text = text;
      button.SetBounds(left, 8, 75, 23);
      buttonPanel.Controls.Add(button);
    }

    private void nextButton_Click(object sender, EventArgs e)
    {
      WizardPageEventArgs args = new WizardPageEventArgs();
      _Pages[_Current].OnWizardNext(args);
      // A page that sets Cancel stays in view. On the last page, ShowPage ignores the out-of-range
      // index.
      if (!args.Cancel)
        ShowPage(_Current + 1);
    }

    /// <summary>
    /// Puts the page at index in view and raises its SetActive.
    /// </summary>
    private void ShowPage(int index)
    {
      if (index < 0 || index >= _Pages.Count)
        return;
      pagePanel.Controls.Clear();
      _Current = index;
      InternalWizardPage page = _Pages[index];
      page.Dock = DockStyle.Fill;
      pagePanel.Controls.Add(page);
      // The default buttons are set before SetActive so that the page's handler can replace them.
      SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
      page.OnSetActive(new CancelEventArgs());
    }
  }
}
