/*
 * A blank form that only runs its designer setup; Main opens TypingTetris instead.
 */
using System.Windows.Forms;

namespace TypingTetris
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
    }
}
