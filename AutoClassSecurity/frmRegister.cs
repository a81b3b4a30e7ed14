/*
 * Modal dialog that shows the machine code read-only and closes with OK only when
 * Security.CheckRegisterCode accepts the typed code, then exposes that code through RCode; Cancel
 * closes it through the designer's CancelButton and leaves RCode empty.
 */
using System;
using System.Windows.Forms;

namespace AutoClassSecurity
{
    /// <summary>
    /// 注册窗体：显示机器码，输入注册码
    /// </summary>
    public partial class frmRegister : Form
    {
        #region 字段

        /// <summary>
        /// 注册码
        /// </summary>
        private string rCode = string.Empty;

        /// <summary>
        /// 通过验证的注册码
        /// </summary>
        public string RCode
        {
            get { return rCode; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">机器码</param>
        public frmRegister(string code)
        {
            InitializeComponent();
            txtMachineCode.Text = code;
        }

        #endregion

        #region 事件

        /// <summary>
        /// 注册：只接受 CheckRegisterCode 认可的注册码
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (Security.CheckRegisterCode(txtRegisterCode.Text))
            {
                // The untrimmed text is what gets checked, but the trimmed text is what gets
                // stored; setting DialogResult closes the modal form.
                rCode = txtRegisterCode.Text.Trim();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("注册码错误，请重新输入！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
    }
}
