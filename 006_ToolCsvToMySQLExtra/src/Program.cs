using System;
using System.Windows.Forms;

namespace ToolCsvToMySQL_Extra {
    static class Program {
        [STAThread]
        static void Main() {
            Application.Run(new Form1());
        }
    }
}
