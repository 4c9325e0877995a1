/*
 * Edits a receiver's navigation and SBAS settings through a form. On Load the controls are filled
 * from the receiver's properties. Store copies the control values back onto the receiver, sends
 * the NAV5 and then the SBAS configuration, saves, and mirrors each value into the settings
 * object. Retrieve asks the receiver for both configurations and shows its properties in a message
 * box. After each device call the form waits one or two seconds on the result's wait handle before
 * the next step, and an exception in the NAV5 step ends Store before any SBAS data is sent or
 * saved.
 */
using System;
using System.Windows.Forms;

namespace GarriDor
{
	///<summary>
	/// Application entry form.
	///</summary>
	public partial class MainForm : Form
	{
		private GarriDor.interfaces.IGPSDeviceReceiver _gpsReceiver;
		private GarriDor.interfaces.IDeviceLogger _logger;
		/// <summary>
		/// Receives a numeric copy of each stored value: 0 or 1 for each SBAS flag, plus the
		/// channel count, scan index, threshold and dynamic model number.
		/// </summary>
		private GarriDor.interfaces.IDeviceSettings _mesaSettings;

		///<summary>
		/// Application constructor
		///</summary>
		public MainForm(GarriDor.interfaces.IDeviceLogger logger,
						GarriDor.interfaces.IGPSDeviceReceiver gpsReceiver,
						GarriDor.interfaces.IDeviceSettings mesaSettings)
		{
			_logger = logger;
			_gpsReceiver = gpsReceiver;
			_mesaSettings = mesaSettings;
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//

			InitializeComponent();
		}

		private void MainForm_Activated(object sender, EventArgs e)
		{
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			InitializeDynamicModelCombo();
			InitializeSbasPrnCodesCombo();
			// Formatted with the current UI culture, which PushNav5Data also uses to parse, so the
			// decimal separator round-trips.
			StaticHoldThresholdCtrl.Text = _gpsReceiver.StaticHoldThreshold.ToString(System.Globalization.CultureInfo.CurrentUICulture);
		}

		private void InitializeSbasPrnCodesCombo()
		{
			// Item order matters: SelectedIndex below is set from the scan-mode enum's integer
			// value, and PushSbasData casts the index back the same way.
			SbasSearchModeCombobox.Items.Add(GarriDor.Enums.SbasScanModeEnum.Auto.ToString());
			SbasSearchModeCombobox.Items.Add(GarriDor.Enums.SbasScanModeEnum.WAAS.ToString());
			SbasSearchModeCombobox.Items.Add(GarriDor.Enums.SbasScanModeEnum.EGNOS.ToString());
			SbasSearchModeCombobox.Items.Add(GarriDor.Enums.SbasScanModeEnum.MSAS.ToString());
			SbasSearchModeCombobox.Items.Add(GarriDor.Enums.SbasScanModeEnum.GAGAN.ToString());
			SbasSearchModeCombobox.Items.Add(GarriDor.Enums.SbasScanModeEnum.Other);
			if (_gpsReceiver.SbasMode == GarriDor.Enums.SbasModeEnum.Enabled)
			{
				SbasEnabledCheckbox.Checked = true;
			}
			else
			{
				SbasEnabledCheckbox.Checked = false;
			}
			// Called directly because setting Checked raises CheckStateChanged only when the value
			// changes; the checkbox starts checked, so an enabled receiver would not trigger the
			// handler.
			SetStateSbasSettings();
			int index = (int)_gpsReceiver.SbasScanMode;
			SbasSearchModeCombobox.SelectedIndex = index;
			// Each usage checkbox reflects one bit of the SbasUsage flags, tested by masking that
			// bit.
			if ((_gpsReceiver.SbasUsage & GarriDor.Enums.SbasUsageEnum.RangingSource) == GarriDor.Enums.SbasUsageEnum.RangingSource)
			{
				SbasRangingCheckbox.Checked = true;
			}
			else
			{
				SbasRangingCheckbox.Checked = false;
			}
			if ((_gpsReceiver.SbasUsage & GarriDor.Enums.SbasUsageEnum.DifferentialCorrection) == GarriDor.Enums.SbasUsageEnum.DifferentialCorrection)
			{
				SbasUseCorrectionCheckbox.Checked = true;
			}
			else
			{
				SbasUseCorrectionCheckbox.Checked = false;
			}
			if ((_gpsReceiver.SbasUsage & GarriDor.Enums.SbasUsageEnum.IntegrityInfo) == GarriDor.Enums.SbasUsageEnum.IntegrityInfo)
			{
				SbasIntegrityCheckbox.Checked = true;
			}
			else
			{
				SbasIntegrityCheckbox.Checked = false;
			}
			// NumericUpDown throws ArgumentOutOfRangeException if MaxSbas is outside 0 to 3, the
			// range the designer sets.
			SbasSearchChannelsSelector.Value = (int)_gpsReceiver.MaxSbas;
		}

		private void InitializeDynamicModelCombo()
		{
			DynamicModelCmbo.Items.Add("Portable");
			DynamicModelCmbo.Items.Add("Stationary");
			DynamicModelCmbo.Items.Add("Pedestrian");
			DynamicModelCmbo.Items.Add("Automotive");
			DynamicModelCmbo.Items.Add("Sea");
			DynamicModelCmbo.Items.Add("Airborne <1g");
			DynamicModelCmbo.Items.Add("Airborne <2g");
			DynamicModelCmbo.Items.Add("Airborne <4g");
			// Enum value 0 maps to index 0 and any other value n maps to index n-1, so value 3
			// selects index 2, Pedestrian; PushNav5Data applies the reverse.
			int index = (int)_gpsReceiver.DynamicModel;
			if (index != 0)
			{
				index--;
			}
			DynamicModelCmbo.SelectedIndex = index;
		}

		private void MenuItemStoreClick(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// NAV5 runs first because it parses and checks the threshold; if it throws, no
				// SBAS data is pushed and nothing is saved.
				PushNav5Data();
				PushSbasData();
				var result = _gpsReceiver.SaveConfiguration();
				// Waits up to one second for the save; the wait result is not checked, so the
				// completion message appears either way.
				result.CommandWaitHandle.WaitOne(1000, false);
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Store complete");
			}
			catch (GarriDor.Exceptions.StaticThresholdToHighException toHighEx)
			{
				// Both handlers restore the cursor, because the try block resets it only on the
				// success path.
				Cursor.Current = Cursors.Default;
				MessageBox.Show(toHighEx.Message);
			}
			catch (FormatException)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Invalid format for Static Hold threshold.");
			}
		}

		private void PushSbasData()
		{
			#region SBAS Enabled

			//SBASMode - value is 0 or 1 //Enabled = 1 
			if (SbasEnabledCheckbox.Checked)
			{
				_gpsReceiver.SbasMode = GarriDor.Enums.SbasModeEnum.Enabled;
				// The mirror stores 1 for enabled and 0 for disabled.
				_mesaSettings.UbloxUtilitySBASMode = 1;
			}
			else
			{
				_gpsReceiver.SbasMode = GarriDor.Enums.SbasModeEnum.Disabled;
				_mesaSettings.UbloxUtilitySBASMode = 0;
			}

			#endregion

			#region Ranging
			if (SbasRangingCheckbox.Checked)
			{
				_gpsReceiver.SbasUsage |= GarriDor.Enums.SbasUsageEnum.RangingSource;
				_mesaSettings.UbloxUtilitySbasRanging = 1;
			}
			else
			{
				// XOR would set the bit if it were clear, so it runs only when the bit is already
				// set, which makes the toggle act as a clear.
				if ((_gpsReceiver.SbasUsage & GarriDor.Enums.SbasUsageEnum.RangingSource) == GarriDor.Enums.SbasUsageEnum.RangingSource)
				{
					_gpsReceiver.SbasUsage ^= GarriDor.Enums.SbasUsageEnum.RangingSource;
				}
				_mesaSettings.UbloxUtilitySbasRanging = 0;
			}
			#endregion

			#region Differential Correction
			if (SbasUseCorrectionCheckbox.Checked)
			{
				_gpsReceiver.SbasUsage |= GarriDor.Enums.SbasUsageEnum.DifferentialCorrection;
				_mesaSettings.UbloxUtilitySbasCorrection = 1;
			}
			else
			{
				if ((_gpsReceiver.SbasUsage & GarriDor.Enums.SbasUsageEnum.DifferentialCorrection) == GarriDor.Enums.SbasUsageEnum.DifferentialCorrection)
				{
					_gpsReceiver.SbasUsage ^= GarriDor.Enums.SbasUsageEnum.DifferentialCorrection;
				}
				_mesaSettings.UbloxUtilitySbasCorrection = 0;
			}
			#endregion

			#region Integrity Information
			if (SbasIntegrityCheckbox.Checked)
			{
				_gpsReceiver.SbasUsage |= GarriDor.Enums.SbasUsageEnum.IntegrityInfo;
				_mesaSettings.UbloxUtilitySbasIntegrityInfo = 1;
			}
			else
			{
				if ((_gpsReceiver.SbasUsage & GarriDor.Enums.SbasUsageEnum.IntegrityInfo) == GarriDor.Enums.SbasUsageEnum.IntegrityInfo)
				{
					_gpsReceiver.SbasUsage ^= GarriDor.Enums.SbasUsageEnum.IntegrityInfo;
				}
				_mesaSettings.UbloxUtilitySbasIntegrityInfo = 0;
			}
			#endregion

			#region Max channels
			// The selector's range of 0 to 3 bounds the channel count written to both the receiver
			// and the settings.
			_gpsReceiver.MaxSbas = (GarriDor.Enums.SbasTrackingChannelsEnum)(int)SbasSearchChannelsSelector.Value;
			_mesaSettings.UbloxUtilitySbasMaxSbas = (int)SbasSearchChannelsSelector.Value;
			#endregion

			#region Scan mode
			var scanMode = SbasSearchModeCombobox.SelectedIndex;
			// The cast back relies on the combo's item order matching the enum's integer values.
			_gpsReceiver.SbasScanMode = (GarriDor.Enums.SbasScanModeEnum)scanMode;
			_mesaSettings.UbloxUtilitySbasScanMode = scanMode;
			#endregion

			// Sent only after every SBAS property above has been assigned on the receiver; the
			// one-second wait result is not checked.
			var result = _gpsReceiver.PushCfgSbasData();
			result.CommandWaitHandle.WaitOne(1000, false);
		}

		private void PushNav5Data()
		{
			var index = DynamicModelCmbo.SelectedIndex;

			// Reverse of the load mapping: index 0 stays 0 and index n becomes n+1, so Pedestrian
			// at index 2 is stored as 3.
			if (index != 0)
			{
				index++;
			}
			_gpsReceiver.DynamicModel = (GarriDor.Enums.DynamicModelEnum)index;
			// Empty or non-numeric text throws FormatException, which MenuItemStoreClick reports;
			// by then DynamicModel has already been assigned on the receiver.
			var threshold = double.Parse(StaticHoldThresholdCtrl.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture);
			// A value of 2.5 is accepted and 2.6 is rejected, and the throw comes before the
			// threshold is set or anything is pushed.
			if (threshold > 2.5)
			{
				throw new GarriDor.Exceptions.StaticThresholdToHighException(string.Format("Static Hold max is {0}.", 2.5));
			}
			_gpsReceiver.StaticHoldThreshold = threshold;
			var result = _gpsReceiver.PushCfgNav5Data();
			result.CommandWaitHandle.WaitOne(1000, false);
			// The settings object is updated only after the push's wait returns or its one second
			// expires.
			_mesaSettings.UbloxUtilityStaticHold = threshold;
			_mesaSettings.UbloxUtilityDynamicMode = index;
		}

		private void MenuItemRetrieveClick(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			// Each retrieve gets up to two seconds, and the message then reads whatever the
			// receiver's properties hold at that point.
			var result = _gpsReceiver.RetrieveCfgNav5Data();
			result.CommandWaitHandle.WaitOne(2000, false);
			result = _gpsReceiver.RetrieveCfgSbasData();
			result.CommandWaitHandle.WaitOne(2000, false);
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			var message = string.Format("DynamicModel:\t{0}\nStatic Hold:\t{1}\nSbasEnabled:{2}\nSbasPRNCodes:{3}\nSbasChannels:{4}\nSbasUsage:{5}\n",
										_gpsReceiver.DynamicModel, _gpsReceiver.StaticHoldThreshold, _gpsReceiver.SbasMode,
										_gpsReceiver.SbasScanMode, _gpsReceiver.MaxSbas, _gpsReceiver.SbasUsage);
			MessageBox.Show(message);
		}

		private void SbasEnabledCheckbox_CheckStateChanged(object sender, System.EventArgs e)
		{
			SetStateSbasSettings();
		}

		/// <summary>
		/// Every SBAS option control follows the enabled checkbox; this runs at load and on each
		/// change of that checkbox.
		/// </summary>
		private void SetStateSbasSettings()
		{
			if (!SbasEnabledCheckbox.Checked)
			{
				SbasIntegrityCheckbox.Enabled = false;
				SbasRangingCheckbox.Enabled = false;
				SbasUseCorrectionCheckbox.Enabled = false;
				SbasSearchChannelsSelector.Enabled = false;
				SbasSearchModeCombobox.Enabled = false;
			}
			else
			{
				SbasIntegrityCheckbox.Enabled = true;
				SbasRangingCheckbox.Enabled = true;
				SbasUseCorrectionCheckbox.Enabled = true;
				SbasSearchChannelsSelector.Enabled = true;
				SbasSearchModeCombobox.Enabled = true;
			}
		}
	}
}
