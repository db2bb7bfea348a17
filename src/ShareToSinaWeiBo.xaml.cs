/*
 * Shows the saved painting from isolated storage and posts it to Sina Weibo with text the user
 * enters. On load, the page reads HipHopPaintTemp.jpg into the image control. The send button
 * checks the text, disables itself and asks the SDK to upload that same file with the app's access
 * token. The completion callback reports the result, goes to the main page on success and
 * re-enables the button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Media.Imaging;
using WeiboSdk;

namespace MyPaint
{
    public partial class ShareToSinaWeiBo : PhoneApplicationPage
    {
        public ShareToSinaWeiBo()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var weibo = textBox1.Text.Trim();
            var weiboLength = weibo.Length;
            // Length is checked on the trimmed text, so whitespace-only input is rejected, and the
            // trimmed text is what gets sent.
            if (weiboLength <= 0)
            {
                MessageBox.Show("请保证您的微博包含有效信息。", "错误", MessageBoxButton.OK);
            }else if (weiboLength > 140)
            {
                MessageBox.Show("微博信息量超出字符长度限制。", "错误", MessageBoxButton.OK);
            }
            else
            {
                var sdkNE = new SdkNetEngine();
                cmdUploadPic cmdSendMessage = new cmdUploadPic
                {
                    messageText = weibo,
                    picPath = "HipHopPaintTemp.jpg",
                    acessToken=App.AccessToken
                };              
                // Disabling the button blocks duplicate sends while a request is pending;
                // requestCompleted re-enables it on both success and failure.
                button1.IsEnabled = false;
                button1.Content = "正在发送...";
                sdkNE.RequestCmd(SdkRequestType.SendMsg, cmdSendMessage, requestCompleted);
            }
        }

        void requestCompleted(SdkRequestType requestType, SdkResponse response)
        {
            // Queues the control updates onto the UI thread, whichever thread the SDK uses for the
            // callback.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                button1.Content = "分享";
                if (response.errCode == SdkErrCode.SdkErrCodeSuccess)
                {
                    MessageBox.Show("分享成功!");
                    NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                }
                else
                {
                    MessageBox.Show(response.content,response.errCode.ToString(),MessageBoxButton.OK);
                }
                button1.IsEnabled = true;
            });
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            BitmapImage bi1 = new BitmapImage();
            // None decodes the image right away instead of delaying creation, so the stream can be
            // closed as soon as SetSource returns.
            bi1.CreateOptions = BitmapCreateOptions.None;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fileStream = isoStore.OpenFile("HipHopPaintTemp.jpg", FileMode.Open, FileAccess.Read))
                {
                    bi1.SetSource(fileStream);
                }
            }
            imgToShare.Source = bi1;
        }
    }
}
