using System.Windows.Forms;

namespace VIDigger
{
	public partial class Debug : Form
        {
		public Debug()
		{
			// Builds the controls; shell input, Send Cmd and Stop Shell start disabled.
			InitializeComponent();
		}
        }
}
