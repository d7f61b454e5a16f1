/*
 * Starts the application by running a new MainForm until it closes.
 */
using System;
using System.Windows.Forms;

public static class Program {
    [STAThread]
    static void Main() {
        Application.Run(new MainForm());
    }
}
