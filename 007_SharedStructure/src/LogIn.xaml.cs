/*
 * Checks that both fields are filled, posts them as JSON to the phone sign-in address and reads
 * the reply's result code. Setting DialogResult also closes the window.
 */
using System;
using System.Windows;
using HttpService;
using SharedStructure.CommonData;
using SharedStructure.Models;
using Utilities.JsonTools;

namespace SharedStructure
{
    /// <summary>
    /// 登录窗口: signs in with phone number and password. On success Sessions.userInfo holds the
    /// user and ShowDialog returns true; a refusal shows the server's message.
    /// </summary>
    public partial class LogIn : Window
    {
        public LogIn()
        {
            InitializeComponent();
        }

        private async void LogIn_OnClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TxtPhone.Text) || string.IsNullOrEmpty(TxtPassword.Password))
            {
                TxtMsg.Text = "请输入手机号和密码";
                return;
            }

            // Disabled while the request is pending, so further clicks cannot send a second
            // request.
            LogInBtn.IsEnabled = false;
            UserInfo res;
            using (var client = new CustomWebClient<UserInfo>())
            {
                res = await client.PostTask(new Uri(Constant.LogInPhone), new LogInPhoneRequest
                {
                    phoneNo = TxtPhone.Text,
                    password = TxtPassword.Password
                }.ObjectToJson());
            }
            LogInBtn.IsEnabled = true;

            // Success needs result code "1" and a user in the reply. With no reply, res is null
            // and the message text is set to null.
            if (res?.result?.code == "1" && res.content?.user != null)
            {
                Sessions.userInfo = res.content.user;
                DialogResult = true;
            }
            else
            {
                TxtMsg.Text = res?.result?.msg;
            }
        }
    }
}
