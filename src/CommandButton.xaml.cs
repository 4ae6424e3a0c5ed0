/*
 * A WPF control with minimize and maximize-or-restore buttons that act on whichever window
 * contains it; the host can hide or show either button by index.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUICTLIB
{
    /// <summary>
    /// The window command buttons left of the X button: 0 minimizes, 1 maximizes or restores.
    /// </summary>
    public partial class CommandButton : UserControl
    {
        public CommandButton()
        {
            InitializeComponent();
        }

        public void Set_But_On_Off(int Index, bool On)
        {
            // Index 0 is Min_Btn and 1 is Max_Btn; any other index throws
            // IndexOutOfRangeException.
            Button[] Btns = { Min_Btn, Max_Btn };
            Btns[Index].Visibility = On ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            Window Win = Window.GetWindow(this);
            // Maximized returns to Normal; Normal or Minimized becomes Maximized.
            Win.WindowState = Win.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
    }
}
