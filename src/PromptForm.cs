/*
 * Declares PromptForm, a Form subclass that adds no members of its own.
 */
using System.Windows.Forms;

public class PromptForm : Form {
}
