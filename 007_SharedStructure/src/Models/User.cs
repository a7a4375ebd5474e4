/*
 * Shapes for a user-info reply: UserInfo wraps a Content, which holds the User, alongside a Result
 * carrying string code and msg. User derives from BindableBase, and userName, userIcon, gradeName,
 * endData and isRenewal go through SetProperty so bound views refresh when they change. The
 * remaining identity and contact fields are plain auto-properties that raise no notification.
 */
using Prism.Mvvm;

namespace SharedStructure.Models
{
    //用户个人信息返回完整数据
    public class UserInfo
    {
        public Content content { get; set; }
        public Result result { get; set; }
    }
    //用户个人信息返回内容类型
    public class Content
    {
        public User user { get; set; }
    }
    //用户个人信息返回状态量
    public class Result
    {
        public string code { get; set; }
        public string msg { get; set; }
    }
    //用户个人信息映像结构
    public class User:BindableBase
    {
       
        public string userName 
        {
            get
            {
                return _userName;
                
            }
            set
            {
                SetProperty(ref _userName, value);
                
            }
        }

        public string userIcon
        {
            get { return _userIcon; }
            set
            {
                SetProperty(ref _userIcon, value);
            }
        }
       
        /// <summary>
        /// Backing fields for the notifying properties; each is written only through SetProperty,
        /// which skips the change event when the new value equals the old one.
        /// </summary>
        private string _userName;
        private string _userIcon;
        private string _gradename;
        private string _endData;
        private bool _isRenewal;

        public string sonySelectId { get; set; }
        public string phoneNo { get; set; }
        public int id { get; set; }
        public string email { get; set; }
        public int emailverified { get; set; }
        public string gradeName 
        {
            get
            {
                return _gradename;
            }

            set
            {
                SetProperty(ref _gradename, value);
            }
        }
       
        public string endData 
        {
            get
            {
                return _endData;
            }

            set
            {
                SetProperty(ref _endData, value);
            }
        }
        public bool isRenewal 
        {
            get
            {
                return _isRenewal;
            }

            set
            {
                SetProperty(ref _isRenewal, value);
            }
        }
    }
}
