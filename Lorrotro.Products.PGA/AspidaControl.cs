/*
 * Base user control whose overridable refresh hook does nothing by default.
 */
using System.Windows.Forms;

namespace Lorrotro.Products.PGA
{
	public class AspidaControl : System.Windows.Forms.UserControl
	{


    public AspidaControl()
    {



		}

    public virtual void UpdateControl()
    {
      
    }
	}
}
