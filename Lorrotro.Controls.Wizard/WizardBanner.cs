/*
 * A docked white header control whose two labels show a page's title in bold, with a subtitle
 * beneath it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lorrotro.Controls.Wizard
{
  /// <summary>
  /// The white strip at the top of a page with its title and subtitle.
  /// </summary>
  public class WizardBanner : UserControl
  {
    private Label titleLabel = new Label();
    private Label subtitleLabel = new Label();

    public WizardBanner()
    {
      BackColor = Color.White;
      Dock = DockStyle.Top;
      // The 64-pixel height matches the Banner size that each calibration page's designer code
      // sets.
      Height = 64;
      titleLabel.Font = new Font(Font, FontStyle.Bold);
      titleLabel.SetBounds(16, 10, 360, 18);
      subtitleLabel.SetBounds(32, 30, 360, 30);
      Controls.Add(titleLabel);
      Controls.Add(subtitleLabel);
    }

    public string Title
    {
      get { return titleLabel.Text; }
      set { titleLabel.Text = value; }
    }

    public string Subtitle
    {
      get { return subtitleLabel.Text; }
      set { subtitleLabel.Text = value; }
    }
  }
}
