namespace SharedStructure.Models
{
    /// <summary>
    /// 手机号登录请求: the body the LogIn window posts to Constant.LogInPhone.
    /// </summary>
    public class LogInPhoneRequest
    {
        public string phoneNo { get; set; }
        public string password { get; set; }
    }
}
