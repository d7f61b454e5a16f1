/*
 * Declares ViewSettings, a UserControl subclass that adds no members of its own.
 */
using System.Windows.Forms;

public class ViewSettings : UserControl {
}
