namespace GarriDor
{
	partial class MainForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemRetrieve = new System.Windows.Forms.MenuItem();
			this.menuItemStore = new System.Windows.Forms.MenuItem();
			this.DynamicModelLabel = new System.Windows.Forms.Label();
			this.DynamicModelCmbo = new System.Windows.Forms.ComboBox();
			this.StaticHoldLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.StaticHoldThresholdCtrl = new System.Windows.Forms.TextBox();
			this.SbasEnabledCheckbox = new System.Windows.Forms.CheckBox();
			this.SbasRangingCheckbox = new System.Windows.Forms.CheckBox();
			this.SbasUseCorrectionCheckbox = new System.Windows.Forms.CheckBox();
			this.SbasIntegrityCheckbox = new System.Windows.Forms.CheckBox();
			this.SbasSearchChannelsLabel = new System.Windows.Forms.Label();
			this.SbasSearchChannelsSelector = new System.Windows.Forms.NumericUpDown();
			this.SbasSearchModeCombobox = new System.Windows.Forms.ComboBox();
			this.SbasScanModeLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemRetrieve);
			this.mainMenu1.MenuItems.Add(this.menuItemStore);
			// 
			// menuItemRetrieve
			// 
			this.menuItemRetrieve.Text = "Retrieve";
			this.menuItemRetrieve.Click += new System.EventHandler(this.MenuItemRetrieveClick);
			// 
			// menuItemStore
			// 
			this.menuItemStore.Text = "Store";
			this.menuItemStore.Click += new System.EventHandler(this.MenuItemStoreClick);
			// 
			// DynamicModelLabel
			// 
			this.DynamicModelLabel.Location = new System.Drawing.Point(13, 3);
			this.DynamicModelLabel.Name = "DynamicModelLabel";
			this.DynamicModelLabel.Size = new System.Drawing.Size(192, 17);
			this.DynamicModelLabel.Text = "Dynamic Model";
			// 
			// DynamicModelCmbo
			// 
			this.DynamicModelCmbo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.DynamicModelCmbo.Location = new System.Drawing.Point(13, 22);
			this.DynamicModelCmbo.Name = "DynamicModelCmbo";
			this.DynamicModelCmbo.Size = new System.Drawing.Size(192, 27);
			this.DynamicModelCmbo.TabIndex = 1;
			// 
			// StaticHoldLabel
			// 
			this.StaticHoldLabel.Location = new System.Drawing.Point(13, 51);
			this.StaticHoldLabel.Name = "StaticHoldLabel";
			this.StaticHoldLabel.Size = new System.Drawing.Size(192, 20);
			this.StaticHoldLabel.Text = "Static Hold threshold";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(119, 76);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.Text = "m/s";
			// 
			// StaticHoldThresholdCtrl
			// 
			this.StaticHoldThresholdCtrl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.StaticHoldThresholdCtrl.Location = new System.Drawing.Point(13, 73);
			this.StaticHoldThresholdCtrl.MaxLength = 3;
			this.StaticHoldThresholdCtrl.Name = "StaticHoldThresholdCtrl";
			this.StaticHoldThresholdCtrl.Size = new System.Drawing.Size(100, 29);
			this.StaticHoldThresholdCtrl.TabIndex = 6;
			// 
			// SbasEnabledCheckbox
			// 
			this.SbasEnabledCheckbox.Checked = true;
			this.SbasEnabledCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.SbasEnabledCheckbox.Location = new System.Drawing.Point(10, 104);
			this.SbasEnabledCheckbox.Name = "SbasEnabledCheckbox";
			this.SbasEnabledCheckbox.Size = new System.Drawing.Size(188, 20);
			this.SbasEnabledCheckbox.TabIndex = 13;
			this.SbasEnabledCheckbox.Text = "SBAS enabled (default ON)";
			this.SbasEnabledCheckbox.CheckStateChanged += new System.EventHandler(this.SbasEnabledCheckbox_CheckStateChanged);
			// 
			// SbasRangingCheckbox
			// 
			this.SbasRangingCheckbox.Checked = true;
			this.SbasRangingCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.SbasRangingCheckbox.Location = new System.Drawing.Point(10, 198);
			this.SbasRangingCheckbox.Name = "SbasRangingCheckbox";
			this.SbasRangingCheckbox.Size = new System.Drawing.Size(184, 20);
			this.SbasRangingCheckbox.TabIndex = 14;
			this.SbasRangingCheckbox.Text = "Ranging (use SBAS in NAV)";
			// 
			// SbasUseCorrectionCheckbox
			// 
			this.SbasUseCorrectionCheckbox.Checked = true;
			this.SbasUseCorrectionCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.SbasUseCorrectionCheckbox.Location = new System.Drawing.Point(10, 220);
			this.SbasUseCorrectionCheckbox.Name = "SbasUseCorrectionCheckbox";
			this.SbasUseCorrectionCheckbox.Size = new System.Drawing.Size(202, 20);
			this.SbasUseCorrectionCheckbox.TabIndex = 15;
			this.SbasUseCorrectionCheckbox.Text = "Apply SBAS Correction data";
			// 
			// SbasIntegrityCheckbox
			// 
			this.SbasIntegrityCheckbox.Location = new System.Drawing.Point(10, 242);
			this.SbasIntegrityCheckbox.Name = "SbasIntegrityCheckbox";
			this.SbasIntegrityCheckbox.Size = new System.Drawing.Size(202, 20);
			this.SbasIntegrityCheckbox.TabIndex = 16;
			this.SbasIntegrityCheckbox.Text = "Apply integrity information";
			// 
			// SbasSearchChannelsLabel
			// 
			this.SbasSearchChannelsLabel.Location = new System.Drawing.Point(13, 177);
			this.SbasSearchChannelsLabel.Name = "SbasSearchChannelsLabel";
			this.SbasSearchChannelsLabel.Size = new System.Drawing.Size(201, 20);
			this.SbasSearchChannelsLabel.Text = "Number of search channels";
			// 
			// SbasSearchChannelsSelector
			// 
			this.SbasSearchChannelsSelector.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.SbasSearchChannelsSelector.Location = new System.Drawing.Point(180, 170);
			this.SbasSearchChannelsSelector.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.SbasSearchChannelsSelector.Name = "SbasSearchChannelsSelector";
			this.SbasSearchChannelsSelector.Size = new System.Drawing.Size(57, 30);
			this.SbasSearchChannelsSelector.TabIndex = 18;
			this.SbasSearchChannelsSelector.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// SbasSearchModeCombobox
			// 
			this.SbasSearchModeCombobox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.SbasSearchModeCombobox.Location = new System.Drawing.Point(13, 144);
			this.SbasSearchModeCombobox.Name = "SbasSearchModeCombobox";
			this.SbasSearchModeCombobox.Size = new System.Drawing.Size(192, 27);
			this.SbasSearchModeCombobox.TabIndex = 24;
			// 
			// SbasScanModeLabel
			// 
			this.SbasScanModeLabel.Location = new System.Drawing.Point(13, 125);
			this.SbasScanModeLabel.Name = "SbasScanModeLabel";
			this.SbasScanModeLabel.Size = new System.Drawing.Size(192, 17);
			this.SbasScanModeLabel.Text = "PRN codes";
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.SbasSearchModeCombobox);
			this.Controls.Add(this.SbasScanModeLabel);
			this.Controls.Add(this.SbasSearchChannelsSelector);
			this.Controls.Add(this.SbasSearchChannelsLabel);
			this.Controls.Add(this.SbasIntegrityCheckbox);
			this.Controls.Add(this.SbasUseCorrectionCheckbox);
			this.Controls.Add(this.SbasRangingCheckbox);
			this.Controls.Add(this.SbasEnabledCheckbox);
			this.Controls.Add(this.StaticHoldThresholdCtrl);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.StaticHoldLabel);
			this.Controls.Add(this.DynamicModelCmbo);
			this.Controls.Add(this.DynamicModelLabel);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Text = "GNSS Utility";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label DynamicModelLabel;
		private System.Windows.Forms.ComboBox DynamicModelCmbo;
		private System.Windows.Forms.Label StaticHoldLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox StaticHoldThresholdCtrl;
		private System.Windows.Forms.CheckBox SbasEnabledCheckbox;
		private System.Windows.Forms.CheckBox SbasRangingCheckbox;
		private System.Windows.Forms.CheckBox SbasUseCorrectionCheckbox;
		private System.Windows.Forms.MenuItem menuItemRetrieve;
		private System.Windows.Forms.MenuItem menuItemStore;
		private System.Windows.Forms.CheckBox SbasIntegrityCheckbox;
		private System.Windows.Forms.Label SbasSearchChannelsLabel;
		private System.Windows.Forms.NumericUpDown SbasSearchChannelsSelector;
		private System.Windows.Forms.ComboBox SbasSearchModeCombobox;
		private System.Windows.Forms.Label SbasScanModeLabel;
	}
}
