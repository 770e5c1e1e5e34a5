/*
 * A form derived from BaseForm whose only setup is a component container, font-based auto scaling
 * and the title "Menu"; Dispose releases that container before the base.
 */
namespace EEControl {
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// メニュー画面
	/// </summary>
	public class Menu : BaseForm {
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 使われているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			//
			// Menu
			//
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Text = "Menu";
		}
		#endregion
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Menu() : base(){
			// The base constructor runs first, then the designer settings are applied.
			InitializeComponent();

		}
	}
}
