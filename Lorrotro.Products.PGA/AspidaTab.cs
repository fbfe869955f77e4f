/*
 * Tab page type that adds no behavior beyond its base tab page.
 */
using System.Windows.Forms;

namespace Lorrotro.Products.PGA
{
	internal class AspidaTab : System.Windows.Forms.TabPage
	{

		public AspidaTab():base()
		{
		}
	}
}
