/*
 * Finger-painting page: pressing on the paint canvas starts a stroke, each move adds one short
 * line from the previous point to the current one using ColorSettings, and lifting ends it.
 * Application-bar handlers clear the canvas, open the colour panel, render the canvas to JPEG for
 * the media library, or save a temporary JPEG and go to the sharing page. Sharing first checks
 * App.TokenIsValid; otherwise it registers callbacks with the Weibo SDK login view and navigates
 * there, and VerifyBack stores the returned tokens in App.CurrentAppSettings before opening the
 * sharing page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Shapes;

using System.Windows.Media.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using WeiboSdk;

namespace MyPaint
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            
            // Both points start at (0,0); FingerDown resets them to the touch position before any
            // line is drawn.
            old_point = point;
            //新浪微博sdk
            WeiboSdk.SdkData.AppKey = "YOUR_APP_KEY";
            WeiboSdk.SdkData.AppSecret = "YOUR_APP_SECRET";
            WeiboSdk.SdkData.RedirectUri = "http://www.paintapp.example";
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised again each time the page is shown (after Back), so the finger
            // handlers are attached once only.
            this.Loaded -= PhoneApplicationPage_Loaded;
            //添加拖动画笔事件
            this.paint.MouseMove += new System.Windows.Input.MouseEventHandler(FingerMove);
            //添加离开画笔事件
            this.paint.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(FingerUp);
            //添加才触屏一次事件
            this.paint.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(FingerDown); 
        }

        /// <summary>
        /// point holds the latest touch position and old_point the previous one; each drawn segment
        /// joins them.
        /// </summary>
        Point point, old_point;    //画笔两点坐标  
        /// <summary>
        /// True between FingerDown and FingerUp; moves at other times draw nothing.
        /// </summary>
        bool draw;
        //鼠标在画布上移动的事件
        private void FingerMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (draw)
            {
                point = e.GetPosition(paint);//当前坐标

                // Each move adds a separate Line element, so a stroke is many short segments and
                // the canvas child count grows with every move; round caps hide the joins.
                Line l = new Line();//新建线条
                l.Stroke = new SolidColorBrush(ColorSettings.colour);//线条颜色
                l.X1 = point.X;//设置线条两端坐标值
                l.Y1 = point.Y;
                l.X2 = old_point.X;
                l.Y2 = old_point.Y;
                //设置线条端点样式
                l.StrokeStartLineCap = PenLineCap.Round;
                l.StrokeEndLineCap = PenLineCap.Round;
                //画笔粗细
                l.StrokeThickness = ColorSettings.strokeThickness;
                l.Opacity = ColorSettings.opacity;

                this.paint.Children.Add(l);
                // Advancing the start point makes the next segment begin where this one ended;
                // moves to (10,10) then (12,15) give a segment from the press point to (10,10),
                // then one from (10,10) to (12,15).
                old_point = point;
            }
            // When not drawing, point is not updated, so old_point keeps the last recorded
            // position.
            old_point = point;
        }

        //离开画布上按钮事件
        private void FingerUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            draw = false;
        }

        private void FingerDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            draw = true;
            point = e.GetPosition(paint);
            // Setting both to the press point makes the first move draw from where the finger
            // landed, not from the end of the last stroke.
            old_point = point;
        }

        //================================Button Funcation====================================//


        //清除全部
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Removes every drawn segment; brush settings are kept.
            paint.Children.Clear();//refresh
        }

        //打开颜色面板
        private void btnColorSelector_Click(object sender, EventArgs e)
        {
            // Only makes the overlay visible; the panel itself writes any changes to
            // ColorSettings.
            this.colorSelector.ShowCS();
        }
        //保存
        private void btnSave_Click(object sender, EventArgs e)
        {
            //创建一个WriteableBitmap类，用来把某一控件转换为图片  
            WriteableBitmap bitMap = new WriteableBitmap(this.paint, null); //background
            // Name built from the local time to the second, so saves in different seconds get
            // different names.
            string fileName = "HipHopPaint_" + DateTime.Now.ToString("yyyy-MM-dd_hhmmss");
            //保存图片至相册  
            using (MemoryStream stream = new MemoryStream())
            {
                // Encodes at the canvas's rendered pixel size with quality 100.
                bitMap.SaveJpeg(stream, bitMap.PixelWidth, bitMap.PixelHeight, 0, 100);
                // Rewinds so SavePicture reads the JPEG from its first byte.
                stream.Seek(0, SeekOrigin.Begin);
                Microsoft.Xna.Framework.Media.MediaLibrary library = new Microsoft.Xna.Framework.Media.MediaLibrary();
                library.SavePicture(fileName, stream);

                stream.Close();
            }
            MessageBox.Show("保存成功！", "提示", MessageBoxButton.OK);
        }

        //关于我接口
        private void btnAboutMeClick(object sender, EventArgs e)
        {
            new AboutPrompt
            {
                Title = "嘻哈涂鸦板",
                Footer = "作者：示例作者 QQ：10000001",
                VersionNumber = "Version 2.0",
                Body = new TextBlock
                {
                    Text =
                        "在手机里实现涂鸦艺术，实现实用手机画板。发挥你的想象，在手机中描绘精彩的图画的同时还可以借助本系统你可以方便形象地将所绘的涂鸦发送到新浪微博上和朋友们分享交流。",
                    TextWrapping = TextWrapping.Wrap
                }
            }.Show();
        }

        //分享功能
        private void btnShare_Click(object sender, EventArgs e)
        {
            //保存当前图片为一个临时图
            WriteableBitmap bitMap = new WriteableBitmap(this.paint, null); //background
            // Fixed name, so any earlier file is deleted first and each share replaces the
            // previous image.
            string fileName = "HipHopPaintTemp.jpg";
            using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storageFile.FileExists(fileName))
                {
                    storageFile.DeleteFile(fileName);
                }
                using (var stream = storageFile.CreateFile(fileName))
                {
                    // Encodes at quality 85, lower than the gallery save.
                    bitMap.SaveJpeg(stream, bitMap.PixelWidth, bitMap.PixelHeight, 0, 85);
                }
            }

            // A token stamped today skips login and goes straight to the sharing page.
            if (MyPaint.App.TokenIsValid)
            {
                this.NavigationService.Navigate(new Uri("/ShareToSinaWeiBo.xaml", UriKind.Relative));
            }
            else
            {
                // The SDK reports a success flag, an error and the token response; the lambda
                // forwards them to VerifyBack.
                OAuth2LoginBack back = new OAuth2LoginBack((bool isSuccess, SdkAuthError error, SdkAuth2Res response) =>
                {
                    VerifyBack(isSuccess, error, response);
                });

                // Callbacks are stored as static SDK members before navigating, so the login view
                // can call them when it finishes or is cancelled.
                WeiboSdk.PageViews.AuthenticationView.OAuth2VerifyCompleted = back;
                WeiboSdk.PageViews.AuthenticationView.OBrowserCancelled = new EventHandler(cancelEvent);
                this.NavigationService.Navigate(new Uri("/WeiboSdk;component/PageViews/AuthenticationView.xaml", UriKind.Relative));
            }
        }

        //================================Logic Part =========================================//

        //微博验证cancel防范
        private void cancelEvent(object sender, EventArgs e)
        {
            // Returns from the login view to this page through the UI dispatcher.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                this.NavigationService.GoBack();
            });
        }

        void VerifyBack(bool isSuccess, SdkAuthError errCode, SdkAuth2Res response)
        {
            // Only an Ok code saves tokens and moves on; each other code shows a message and
            // navigates nowhere.
            if (errCode.errCode == SdkErrCode.Ok)
            {
                // A null response still leads to the sharing page but leaves the stored tokens and
                // date unchanged.
                if (response != null)
                {
                    App.CurrentAppSettings.AccessToken = response.accesssToken;
                    App.CurrentAppSettings.RefleshToken = response.refleshToken;
                    // This local timestamp is what TokenIsValid compares, so the token counts as
                    // valid for the rest of the day.
                    App.CurrentAppSettings.TokenDate = DateTime.Now;
                    App.CurrentAppSettings.Save();
                }

                // Navigation and message boxes in this method are queued on the UI dispatcher
                // instead of running directly.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.NavigationService.Navigate(new Uri("/ShareToSinaWeiBo.xaml", UriKind.Relative));
                });
            }
            else if (errCode.errCode == SdkErrCode.NET_OUT)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show("请检查网络.");
                });
            }
            else if (errCode.errCode == SdkErrCode.SERVER_OUT)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    // specificCode carries the server's own error code for display.
                    MessageBox.Show("服务器返回错误，错误代码:" + errCode.specificCode);
                });
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show("发生未知错误.");
                });
            }
        }
    }
}
