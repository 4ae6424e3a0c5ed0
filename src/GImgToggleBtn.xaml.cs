/*
 * An image toggle control. The constructor loads two packed images, and Show_Check puts one of
 * them into GChkImg according to IsCheck. IsCheck is a dependency property whose change callback
 * reruns Show_Check, so bindings, code and the mouse handler all update the picture the same way.
 * A click flips IsCheck only when FileType is 2.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
namespace GUICTLIB
{
    /// <summary>
    /// GImgToggleBtn.xaml 的互動邏輯
    /// </summary>
    public partial class GImgToggleBtn : UserControl
    {
      
        public GImgToggleBtn()
        {
            InitializeComponent();
            bi = new BitmapImage();
            bi.BeginInit();
            // OnLoad decodes the whole image during EndInit and keeps it in memory, so the
            // resource stream is not read again later.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.UriSource = new Uri("pack://application:,,,/GUICTLIB;component/image/cb_b.png");

            bi.EndInit();

            bo = new BitmapImage();
            bo.BeginInit();
            bo.CacheOption = BitmapCacheOption.OnLoad;
            bo.UriSource = new Uri("pack://application:,,,/GUICTLIB;component/image/cb_n.png");

            bo.EndInit();
            // This call is needed because IsCheck starts at its default of false and the change
            // callback does not fire for a default. Without it, GChkImg would have no source until
            // the first change.
            Show_Check();
        }

        public static readonly DependencyProperty MainImgProperty = DependencyProperty.Register(
             "MainImg", typeof(BitmapImage), typeof(GImgToggleBtn), new PropertyMetadata(null)
             );

        /// <summary>
        /// Registered under the name IsCheck, which XAML uses. The callback runs on each real value
        /// change, not when the same value is set again.
        /// </summary>
        public static readonly DependencyProperty IsChickProperty = DependencyProperty.Register(
             "IsCheck", typeof(bool), typeof(GImgToggleBtn), new PropertyMetadata(false, (d, e) => ((GImgToggleBtn)d).Show_Check())
             );

        /// <summary>
        /// Default 0. Only the value 2 lets a click toggle IsCheck.
        /// </summary>
        public static readonly DependencyProperty FileTypeProperty = DependencyProperty.Register(
             "FileType", typeof(int), typeof(GImgToggleBtn), new PropertyMetadata(0)
             );

        public static readonly DependencyProperty ThemeTypeProperty = DependencyProperty.Register(
             "ThemeType", typeof(string), typeof(GImgToggleBtn), new PropertyMetadata("")
             );

        BitmapImage bi;
        BitmapImage bo;

        // GChkImg shows bi while IsCheck is true and bo while it is false.
        void Show_Check()
        {
            GChkImg.Source = IsCheck ? bi : bo;
        }

        public Int32 FileType
        {
            get
            {
                return (Int32)GetValue(FileTypeProperty);
            }
            set
            {
                SetValue(FileTypeProperty, value);
            }
        }

        public BitmapImage MainImg
        {
            get
            {
                return (BitmapImage)GetValue(MainImgProperty);
            }
            set
            {
                SetValue(MainImgProperty, value);
            }
        }

        public bool IsCheck
        {
            get
            {
                return (bool)GetValue(IsChickProperty);
            }
            set
            {
                SetValue(IsChickProperty, value);
            }
        }

        public string ThemeType
        {
            get
            {
                return (string)GetValue(ThemeTypeProperty);

            }
            set
            {
                SetValue(ThemeTypeProperty, value);
            }
        }

        private void Viewbox_PreviewMouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            // With FileType 2, each left-button release over the Viewbox flips IsCheck, e.g. false
            // to true shows bi. Any other FileType leaves it alone. The event is not marked
            // handled either way.
            if (FileType != 2)
                return;
            else
                IsCheck = !IsCheck;
        }
  
    }
}
