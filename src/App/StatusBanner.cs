using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace App
{
    public sealed partial class StatusBanner : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private Label labelDesc;
        private Label labelQty;
        private Label labelUnit;

        public StatusBanner(string desc, short qty, string unit)
        {
            // InitializeComponent must run first: it creates the three labels filled in below.
            this.InitializeComponent();
            labelDesc.Text = desc;
            labelQty.Text = DecimalFormatter.Format(Convert.ToDecimal(qty), 4, false, true);
            // Only a quantity above one takes the plural, so zero and negative quantities keep the
            // singular unit.
            labelUnit.Text = qty > 1 ? (unit + "s") : unit;
            this.Visible = true;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
