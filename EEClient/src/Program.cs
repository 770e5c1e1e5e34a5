/*
 * Starts the client: reads the environment file, repeats the login dialog until authentication
 * succeeds or the user cancels, runs the master and year updates once, then hands control to a
 * form loop. In that loop each form returns the number of the next form. The custom handler gets
 * the first claim on each number. 100 opens the menu, and any other positive number opens
 * EEBaseForm. A number of 0 or below ends the loop and the program.
 */
using System;
using System.Windows.Forms;
using EELib;
using EEControl;
using EEClientCustom;

namespace EEClient
{
	/// <summary>
	/// 起動処理：環境ファイルの読込み、ログイン、マスタ更新の後、メニューから画面遷移を繰り返す
	/// </summary>
	static class Program
	{
		const int cMenuForm = 100;

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Enviroment env = new Enviroment();
			if (!env.GetEnvironment())
			{
				MessageBox.Show("環境ファイル(ERP.ini)の読み込みに失敗しました。");
				return;
			}

			// ログイン（取消で終了）
			EEMess.AuthDac auth = new EEMess.AuthDac(env);
			// A failed check shows a message and asks again. Cancel returns from Main before any
			// update or form runs.
			while (true)
			{
				string loginId, passwd;
				if (!LoginForm.Ask(out loginId, out passwd))
				{
					return;
				}
				if (auth.LoginAuth(loginId, passwd))
				{
					break;
				}
				MessageBox.Show("ログインIDまたはパスワードが正しくありません。");
			}

			// 日次の有効データ切り替えと年度更新
			EEMess.MSysDac sys = new EEMess.MSysDac(env);
			// Both updates run only after a successful login and before the first form opens.
			sys.MasterUpadate();
			sys.YearUpadate();

			MoveForm(env, auth.EmpName, auth.AuthName, auth.EmpCode);
		}

		/// <summary>
		/// 画面遷移：各画面が返す次の画面番号を開き、0以下で終了する
		/// </summary>
		static void MoveForm(Enviroment env, string userName, string Auth, string ucode)
		{
			int nextFrm = cMenuForm;
			int nextid = 0;
			bool copyFlg = false;
			string ecode = "";
			MoveCustomForm custom = new MoveCustomForm();

			// Example: the menu returns 5, so the next pass opens EEBaseForm with 5. If that form
			// returns 0, the loop and Main end.
			while (nextFrm > 0)
			{
				// When this returns true, it has already set nextFrm through ref, and the loop
				// re-checks that number without opening the menu or a base form.
				if (custom.MoveCustomFormStart(ref nextFrm, userName, Auth, ucode, env, ref nextid, ref copyFlg, ref ecode))
				{
					continue;
				}
				if (nextFrm == cMenuForm)
				{
					EEControl.Menu menu = new EEControl.Menu();
					nextFrm = menu.StartForm(ucode, Auth, userName, env, nextFrm, ref nextid, ref copyFlg);
					menu.Dispose();
				}
				else
				{
					EEBaseForm form = new EEBaseForm();
					nextFrm = form.StartForm(ucode, Auth, userName, env, nextFrm, ref nextid, ref copyFlg, ref ecode);
					form.Dispose();
					// 子画面のIDは社員画面に引き継がない
					nextid = 0;
				}
			}
		}
	}

	/// <summary>
	/// ログイン画面
	/// </summary>
	class LoginForm : Form
	{
		TextBox idTxt = new TextBox();
		TextBox pwTxt = new TextBox();

		LoginForm()
		{
			Text = "ログイン";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(280, 110);
			Label idLbl = new Label();
			idLbl.Text = "ログインID";
			idLbl.SetBounds(12, 15, 80, 20);
			idTxt.SetBounds(100, 12, 160, 20);
			Label pwLbl = new Label();
			pwLbl.Text = "パスワード";
			pwLbl.SetBounds(12, 45, 80, 20);
			pwTxt.SetBounds(100, 42, 160, 20);
			pwTxt.UseSystemPasswordChar = true;
			Button okBtn = new Button();
			okBtn.Text = "OK";
			okBtn.DialogResult = DialogResult.OK;
			okBtn.SetBounds(100, 75, 75, 25);
			Button cancelBtn = new Button();
			cancelBtn.Text = "キャンセル";
			cancelBtn.DialogResult = DialogResult.Cancel;
			cancelBtn.SetBounds(185, 75, 75, 25);
			AcceptButton = okBtn;
			CancelButton = cancelBtn;
			Controls.AddRange(new Control[] { idLbl, idTxt, pwLbl, pwTxt, okBtn, cancelBtn });
		}

		public static bool Ask(out string loginId, out string passwd)
		{
			using (LoginForm f = new LoginForm())
			{
				// The texts are read before the using block disposes the form. On cancel they are
				// still filled in, but Main ignores them.
				bool ok = f.ShowDialog() == DialogResult.OK;
				loginId = f.idTxt.Text;
				passwd = f.pwTxt.Text;
				return ok;
			}
		}
	}
}
