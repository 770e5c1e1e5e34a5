namespace EEControl
{
    partial class CodeControl
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.CodeLbl = new System.Windows.Forms.Label();
            this.CodeTxt = new System.Windows.Forms.TextBox();
            this.CmbLbl = new System.Windows.Forms.Label();
            this.CodeCmb = new System.Windows.Forms.ComboBox();
            this.TextLbl = new System.Windows.Forms.Label();
            this.NameTxt = new System.Windows.Forms.TextBox();
            this.CodeBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CodeLbl
            // 
            this.CodeLbl.AutoSize = true;
            this.CodeLbl.Location = new System.Drawing.Point(3, 6);
            this.CodeLbl.Name = "CodeLbl";
            this.CodeLbl.Size = new System.Drawing.Size(32, 12);
            this.CodeLbl.TabIndex = 0;
            this.CodeLbl.Text = "コード";
            this.CodeLbl.Visible = false;
            // 
            // CodeTxt
            // 
            this.CodeTxt.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.CodeTxt.Location = new System.Drawing.Point(41, 3);
            this.CodeTxt.MaxLength = 10;
            this.CodeTxt.Name = "CodeTxt";
            this.CodeTxt.Size = new System.Drawing.Size(81, 19);
            this.CodeTxt.TabIndex = 1;
            this.CodeTxt.Visible = false;
            this.CodeTxt.Validated += new System.EventHandler(this.CodeTxt_Validated);
            // 
            // CmbLbl
            // 
            this.CmbLbl.AutoSize = true;
            this.CmbLbl.Location = new System.Drawing.Point(141, 5);
            this.CmbLbl.Name = "CmbLbl";
            this.CmbLbl.Size = new System.Drawing.Size(29, 12);
            this.CmbLbl.TabIndex = 2;
            this.CmbLbl.Text = "名前";
            this.CmbLbl.Visible = false;
            // 
            // CodeCmb
            // 
            this.CodeCmb.FormattingEnabled = true;
            this.CodeCmb.Location = new System.Drawing.Point(181, 3);
            this.CodeCmb.Name = "CodeCmb";
            this.CodeCmb.Size = new System.Drawing.Size(231, 20);
            this.CodeCmb.TabIndex = 3;
            this.CodeCmb.Visible = false;
            this.CodeCmb.SelectedIndexChanged += new System.EventHandler(this.CodeCmb_Validated);
            this.CodeCmb.Leave += new System.EventHandler(this.CodeCmb_Leave);
            // 
            // TextLbl
            // 
            this.TextLbl.AutoSize = true;
            this.TextLbl.Location = new System.Drawing.Point(442, 5);
            this.TextLbl.Name = "TextLbl";
            this.TextLbl.Size = new System.Drawing.Size(29, 12);
            this.TextLbl.TabIndex = 4;
            this.TextLbl.Text = "名前";
            this.TextLbl.Visible = false;
            // 
            // NameTxt
            // 
            this.NameTxt.Location = new System.Drawing.Point(480, 5);
            this.NameTxt.MaxLength = 40;
            this.NameTxt.Name = "NameTxt";
            this.NameTxt.ReadOnly = true;
            this.NameTxt.Size = new System.Drawing.Size(0, 19);
            this.NameTxt.TabIndex = 5;
            this.NameTxt.Visible = false;
            // 
            // CodeBtn
            // 
            this.CodeBtn.Location = new System.Drawing.Point(651, 4);
            this.CodeBtn.Name = "CodeBtn";
            this.CodeBtn.Size = new System.Drawing.Size(77, 20);
            this.CodeBtn.TabIndex = 6;
            this.CodeBtn.Text = "検索";
            this.CodeBtn.UseVisualStyleBackColor = true;
            this.CodeBtn.Visible = false;
            this.CodeBtn.Click += new System.EventHandler(this.CodeBtn_Click);
            // 
            // CodeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CodeBtn);
            this.Controls.Add(this.NameTxt);
            this.Controls.Add(this.TextLbl);
            this.Controls.Add(this.CodeCmb);
            this.Controls.Add(this.CmbLbl);
            this.Controls.Add(this.CodeTxt);
            this.Controls.Add(this.CodeLbl);
            this.Name = "CodeControl";
            this.Size = new System.Drawing.Size(777, 29);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected internal System.Windows.Forms.Label CodeLbl;
        protected internal System.Windows.Forms.TextBox CodeTxt;
        protected internal System.Windows.Forms.Label CmbLbl;
        protected internal System.Windows.Forms.ComboBox CodeCmb;
        protected internal System.Windows.Forms.Label TextLbl;
        protected internal System.Windows.Forms.TextBox NameTxt;
        protected internal System.Windows.Forms.Button CodeBtn;
    }
}
