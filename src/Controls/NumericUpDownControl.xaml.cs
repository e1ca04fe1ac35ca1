using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Note_Carrier.Classes;

namespace Note_Carrier.Controls
{
	/// <summary>
	/// Interaction logic for NumericUpDown.xaml
	/// </summary>
	public partial class NumericUpDown : UserControl
	{
		/// <summary>
		/// The text stays empty until Value is first assigned.
		/// </summary>
		private decimal _value = 1;
	  
		
        /// <summary>
        /// Вспомогательное свойство, если не надо останавливаться и сбрасывать счётчик до минимального при достижении максимального значения.
        /// </summary>
        public bool isAuto { get; set; }
        /// <summary>
        /// Говорит счётчику, что значение — часы и при 12-часовом формате их надо показывать без 12.
        /// </summary>
        public bool isHours { get; set; }
        
        public NumericUpDown()
		{
			this.InitializeComponent();

            // Changing the bounds here or later does not re-clamp a value that is already set.
            this.MinValue = 0;
            this.MaxValue = 100;	
		}
        
        /// <summary>
        /// Настоящее значение счётчика.
        /// </summary>
        public decimal Value
        {
            set
            {
                // Values outside MinValue..MaxValue are clamped. For example, 30 with MaxValue 23
                // becomes 23.
                if (value < MinValue)
                    this._value = MinValue;
                else if (value > MaxValue)
                    this._value = MaxValue;
                else
                    this._value = value;

                // Affects display only, and the check uses the unclamped input. With value 15 the
                // text shows "03" while Value stays 15; 12 still shows "12".
                if (this.isHours && Options.TimeDate == TimeFormat.American && (value > 12))
                    this.valueText.Text = (this._value - 12).ToString("00");
                else
                    this.valueText.Text = this._value.ToString("00");

                // Raised on every assignment, even when the value is unchanged or was clamped. The
                // event arguments are null.
                if (ValueChanged != null)
                    ValueChanged(this, null);
            }
            get { return this._value; }
        }
        /// <summary>
        /// Срабатывает при изменении значения счётчика.
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// Максимальное значение, которое может быть у счётчика.
        /// </summary>
        public decimal MaxValue { get; set; }
        /// <summary>
        /// Минимальное значение, которое может быть у счётчика.
        /// </summary>
        public decimal MinValue { get; set; }

        /// <summary>
        /// Text that is not a number is ignored, and Value keeps its last value.
        /// </summary>
        private void valueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                decimal v = Convert.ToDecimal(this.valueText.Text);
                this.Value = v;
            }
            catch { }
        }

        private void upButton_Click(object sender, EventArgs e)
        {
            // At MaxValue, the value wraps to MinValue only when isAuto is set; otherwise it
            // stays. For example, hours 0..23 go from 23 to 0.
            if (this.Value < this.MaxValue)
                this.Value++;
            else if (isAuto)
                this.Value = MinValue;
        }

        private void downButton_Click(object sender, EventArgs e)
        {
            if (Value > MinValue)
                Value--;
            else if (isAuto)
                Value = MaxValue;
        }

        /// <summary>
        /// Событие нажатия на клавиши клавиатуры.
        /// </summary>
        private void valueText_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the top-row digit keys pass. Numpad digits, Backspace and arrow keys are
            // blocked.
            if (e.Key < Key.D0 || e.Key > Key.D9) e.Handled = true;
        }
	}
}
