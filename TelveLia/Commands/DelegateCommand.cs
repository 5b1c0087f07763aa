/*
 * Wraps two delegates as a WPF ICommand: Execute forwards its parameter to ExcuteAction, and
 * CanExecute asks CanExcuteFunc. Either delegate may be left unset.
 */
using System;
using System.Windows.Input;
using TelveLia.Toolkits;

namespace TelveLia.Commands
{
    public class DelegateCommand : System.Windows.Input.ICommand
    {
        #region ICommand接口
        /// <summary>
        /// With no predicate assigned, the command reports itself executable for any parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            //命令是否可用
            if (CanExcuteFunc == null)
                return true;
            return CanExcuteFunc(parameter);
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A null action makes Execute do nothing rather than throw.
        /// </summary>
        public void Execute(object parameter)
        {
            //执行的动作
            if (ExcuteAction == null)
                return;
            ExcuteAction(parameter);
        }
        #endregion
        #region 属性
        private Action<object> excuteAction;
        /// <summary>
        /// 命令执行时要调用的动作
        /// </summary>
        public Action<object> ExcuteAction { get => excuteAction; set => excuteAction = value; }
        private Func<object, bool> canExcuteFunc;
        /// <summary>
        /// 查询命令是否可用时调用的方法
        /// </summary>
        public Func<object, bool> CanExcuteFunc { get => canExcuteFunc; set => canExcuteFunc = value; }
        #endregion


    }
}
