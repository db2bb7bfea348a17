// Replacement for the Sina Weibo SDK: its data types, a plain sign-in page, and the upload service's work done locally.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace WeiboSdk
{
    public static class SdkData
    {
        public static string AppKey;
        public static string AppSecret;
        public static string RedirectUri;
    }

    public enum SdkErrCode { Ok, SdkErrCodeSuccess, NET_OUT, SERVER_OUT }

    public class SdkAuthError
    {
        public SdkErrCode errCode;
        public string specificCode;
    }

    public class SdkAuth2Res
    {
        public string accesssToken;
        public string refleshToken;
    }

    public delegate void OAuth2LoginBack(bool isSuccess, SdkAuthError errCode, SdkAuth2Res response);

    public enum SdkRequestType { SendMsg }

    public class cmdUploadPic
    {
        public string messageText;
        public string picPath;
        public string acessToken;
    }

    public class SdkResponse
    {
        public SdkErrCode errCode;
        public string content;
    }

    public class SdkNetEngine
    {
        /// <summary>
        /// Writes the post to WeiboPosts rather than uploading it to Weibo.
        /// </summary>
        public void RequestCmd(SdkRequestType requestType, cmdUploadPic cmd, Action<SdkRequestType, SdkResponse> callback)
        {
            var response = new SdkResponse { errCode = SdkErrCode.SERVER_OUT };
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (string.IsNullOrEmpty(cmd.acessToken)) response.content = "invalid access token";
                else if (!store.FileExists(cmd.picPath)) response.content = "no picture at " + cmd.picPath;
                else
                {
                    Directory.CreateDirectory("WeiboPosts");
                    var n = Directory.GetFiles("WeiboPosts", "*.txt").Length + 1;
                    File.WriteAllText(Path.Combine("WeiboPosts", n + ".txt"), cmd.messageText);
                    using (var picture = store.OpenFile(cmd.picPath, FileMode.Open, FileAccess.Read))
                    using (var file = File.Create(Path.Combine("WeiboPosts", n + ".jpg")))
                        picture.CopyTo(file);
                    response.errCode = SdkErrCode.SdkErrCodeSuccess;
                    response.content = "post " + n;
                }
            }
            callback(requestType, response);
        }
    }
}

namespace WeiboSdk.PageViews
{
    public class AuthenticationView : PhoneApplicationPage
    {
        public static OAuth2LoginBack OAuth2VerifyCompleted;
        public static EventHandler OBrowserCancelled;

        /// <summary>
        /// Sign-in succeeds at once with random tokens, without the SDK's web login.
        /// </summary>
        public AuthenticationView()
        {
            var signIn = new Button { Name = "signIn", Content = "登录" };
            signIn.Click += (sender, e) => OAuth2VerifyCompleted(true, new SdkAuthError { errCode = SdkErrCode.Ok },
                new SdkAuth2Res { accesssToken = Guid.NewGuid().ToString("N"), refleshToken = Guid.NewGuid().ToString("N") });
            var cancel = new Button { Name = "cancel", Content = "取消" };
            cancel.Click += (sender, e) => OBrowserCancelled(this, EventArgs.Empty);
            Content = new StackPanel { Children = { signIn, cancel } };
        }
    }
}
