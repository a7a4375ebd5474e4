/*
 * Base for popup view models shown through Prism interaction requests. The class is both the
 * notification itself, carrying Title and Content, and the aware view model that the interaction
 * framework hands the Notification and FinishInteraction callback. Closing always goes through
 * FinishInteraction, either from derived code via ClosePopupWindow or from the view via
 * ClosePopupWindowCommand. The command is built on first read and reused afterward.
 */
using System;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using System.Windows;
using System.Windows.Input;

namespace SharedStructure.ModelBase
{
    /// <summary>
    /// 弹窗视图模型基类
    /// </summary>
    public class PopupWindowViewModelBase : ViewModelBase,IInteractionRequestAware,INotification
    {
        /// <summary>
        /// 创建DelegateCommand
        /// </summary>
        public ICommand _closePopupWindowCommand { get; private set; }

        /// <summary>
        /// 存在构造注入
        /// </summary>
        /// <param name="eventAggregator"></param>
        public PopupWindowViewModelBase(IEventAggregator eventAggregator, IRegionManager regionManager)
            : base(eventAggregator, regionManager)
        {
        }

        public INotification Notification
        {
            get
            {
                return _notification;
            }
            set
            {
                SetProperty(ref _notification, value);
            }
        }

        public Action FinishInteraction { get; set; }


        public string Title
        {
            get
            {
                return _tiTle;
            }
            set
            {
                SetProperty(ref _tiTle, value);
            }
        }



        public object Content
        {
            get
            {
                return _content;
            }
            set
            {
                SetProperty(ref _content, value);
            }
        }

        protected void ClosePopupWindow() =>
            FinishInteraction?.Invoke();

        private INotification _notification;
        private string _tiTle;
        private object _content;

        /// <summary>
        /// 关闭弹窗窗口命令
        /// </summary>
        public ICommand ClosePopupWindowCommand
        {
            get
            {
                // The command is created lazily on the first get; later reads return the same
                // instance, so every binding shares one command.
                if (_closePopupWindowCommand == null)
                {
                    this._closePopupWindowCommand = new DelegateCommand(
                        () =>
                        {
                            // The null-conditional call makes the command a no-op until the
                            // interaction framework has assigned FinishInteraction.
                            FinishInteraction?.Invoke();
                        });

                }

                return _closePopupWindowCommand;
            }
        }
    }
}
