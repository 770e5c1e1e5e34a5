/*
 * Keeps null or a date in its own fields, because the base DateTimePicker.Value cannot be null.
 * ShowValue maps that state onto the base control. Null shows a quoted literal custom format. A
 * date shows yyyy/MM/dd, and the date given to base.Value is clamped to MinDate..MaxDate. While
 * ShowValue runs, _inSet makes OnValueChanged and OnTextChanged ignore the changes the control
 * makes itself. User changes go through SetValue, and OnTextChanged also drops repeats by
 * comparing against _lastText.
 */
using System;
using System.Windows.Forms;

namespace EEControl
{
	/// <summary>
	/// 空（null）を持てる日付入力。
	/// </summary>
	/// <remarks>
	/// Value は null か日付（DateTime）。null の間は NullValue の文字（空なら空白）を表示する。
	/// 日付は yyyy/MM/dd で表示する。Value には null、DBNull、DateTime、日付の文字列を
	/// 入れられ、日付にならないものは null になる。値が変わると TextChanged を出す
	/// （プログラムからの設定でも、利用者の入力でも）。利用者はカレンダーで日付を選ぶと
	/// 日付が入り、Delete か BackSpace で空に戻せる。
	/// </remarks>
	public class NullableDateTimePicker : System.Windows.Forms.DateTimePicker
	{
		private const string DateFormat = "yyyy/MM/dd";

		private bool _isNull = true;		// true: 値なし
		private DateTime _date;				// 値（_isNull が false のとき）
		private string _nullValue = "";
		private bool _inSet;				// 表示を自分で変えている間 true（その間のイベントは無視）
		private string _lastText = "";		// 最後に TextChanged を出したときの値

		public NullableDateTimePicker()
		{
			ShowValue();
		}

		/// <summary>
		/// 値が null のときに表示する文字
		/// </summary>
		public string NullValue
		{
			get { return _nullValue; }
			set
			{
				_nullValue = (value == null) ? "" : value;
				ShowValue();
			}
		}

		/// <summary>
		/// 日付（DateTime）か null
		/// </summary>
		public new object Value
		{
			get
			{
				if (_isNull)
				{
					return null;
				}
				return _date;
			}
			set
			{
				DateTime date;
				bool isNull = !ToDate(value, out date);
				SetValue(isNull, date);
			}
		}

		private void SetValue(bool isNull, DateTime date)
		{
			// Setting null twice, or the same date twice, returns here, so neither the display nor
			// TextChanged fires again.
			if (isNull == _isNull && (isNull || date == _date))
			{
				return;
			}
			_isNull = isNull;
			_date = isNull ? DateTime.MinValue : date;
			ShowValue();
			OnTextChanged(EventArgs.Empty);
		}

		private static bool ToDate(object value, out DateTime date)
		{
			date = DateTime.MinValue;
			if (value == null || value is DBNull)
			{
				return false;
			}
			if (value is DateTime)
			{
				date = (DateTime)value;
				return true;
			}
			string s = value.ToString().Trim();
			// A blank or whitespace string gives false, and so does text such as "abc". Either
			// way, Value becomes null.
			return s != "" && DateTime.TryParse(s, out date);
		}

		// 表示を値に合わせる
		private void ShowValue()
		{
			_inSet = true;
			try
			{
				this.Format = DateTimePickerFormat.Custom;
				if (_isNull)
				{
					// 書式の中の文字は ' で囲む（' 自体は ''）
					this.CustomFormat = (_nullValue == "") ? " " : "'" + _nullValue.Replace("'", "''") + "'";
				}
				else
				{
					this.CustomFormat = DateFormat;
					DateTime shown = _date;
					// Only the shown date is clamped; the Value getter still returns the unclamped
					// _date.
					if (shown < this.MinDate)
					{
						shown = this.MinDate;
					}
					if (shown > this.MaxDate)
					{
						shown = this.MaxDate;
					}
					base.Value = shown;
				}
				// 書式を変えただけでは（同じ日付を入れ直しただけでも）描き直さないので描き直す
				this.Invalidate();
			}
			finally
			{
				_inSet = false;
			}
		}

		// 利用者が日付を変えた
		protected override void OnValueChanged(EventArgs e)
		{
			if (!_inSet)
			{
				SetValue(false, base.Value);
			}
			base.OnValueChanged(e);
		}

		// 空のままカレンダーを閉じた（表示中と同じ日を選んだ）場合も日付を入れる
		protected override void OnCloseUp(EventArgs e)
		{
			// After a new date is picked, OnValueChanged has already cleared _isNull, so this does
			// nothing in that case.
			if (_isNull)
			{
				SetValue(false, base.Value);
			}
			base.OnCloseUp(e);
		}

		// Delete / BackSpace で空にする
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
			{
				// Goes through SetValue, so TextChanged fires once and only if a date was set.
				// base.OnKeyDown still runs, so KeyDown handlers see the key.
				this.Value = null;
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		// 値が変わったときだけ出す（基底クラスが書式の変更などで出すものは止める）
		protected override void OnTextChanged(EventArgs e)
		{
			// The "o" format compares the full date and time. Because _lastText starts as "", a
			// control that starts as null raises nothing.
			string text = _isNull ? "" : _date.ToString("o");
			if (_inSet || text == _lastText)
			{
				return;
			}
			_lastText = text;
			base.OnTextChanged(e);
		}
	}
}
