/*
 * Shows a modal-style status dialog that runs one library format conversion on a background thread
 * and reflects its progress in a label, a progress bar and a list box. Showing the form starts the
 * worker thread, which dispatches on the Direction held in the conversion parameters, so those
 * parameters must be assigned before the form is shown. Status updates arrive through
 * SendMessageToControls from any thread and are marshalled onto the UI thread before touching
 * controls. When the conversion ends, fails or is cancelled, the form collects garbage, stops the
 * worker and closes itself.
 */
#region Namespaces ////////////////////////////////////////////////////////////
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using LibraryManager.Classes;
#endregion // Namespaces ////////////////////////////////////////////////////

namespace LibraryManager
{
	/// <summary>
	/// Shows the progress of a library conversion.
	/// </summary>
	public class LibraryConversionStatus : System.Windows.Forms.Form
	{
		#region Constructor //////////////////////////////////////////////

		/// <summary>
		/// Builds the designer controls only; no conversion starts until the Shown event fires.
		/// </summary>
		public LibraryConversionStatus()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion // Constructor //////////////////////////////////////////

		#region Public Properties ////////////////////////////////////////

		/// <summary>
		/// Replaces the whole parameter object; set it before the form is shown, because the Shown
		/// handler starts the thread that reads Direction and passes this object to the conversion
		/// routines.
		/// </summary>
		public ConvertParameters SetConvertParams
		{
			get { return m_convertparms;}
			set {m_convertparms = value;}
		}
        /// <summary> This allows a thread other than the main thread to update the controls </summary>
        /// <param name="status"></param>
        /// <param name="message"></param>
        /// <param name="percent"></param>
        public void SendMessageToControls(int status, string message, float percent)
        {
            //check InvokeRequired required compares the thread ID of the calling thread to the thread ID of the creating thread.
            if (InvokeRequired)
            {
                //Delegate allows us to place a different thread into the queue.
                SendMessageToControlsdelegate s = new SendMessageToControlsdelegate(SendMessageToControls);
                // Arguments are boxed in the delegate's parameter order (status, message, percent)
                // so the re-invoked call receives them unchanged.
                object[] p = new object[] { status, message, percent };
                // BeginInvoke posts the call to the UI thread's message queue and returns at once,
                // so the worker does not wait for the controls to repaint; posted updates run one
                // at a time, in the order they were posted.
                this.BeginInvoke(s, p);
                return;
            }

            // Status codes not matched by any case are ignored, so an unknown code leaves every
            // control untouched.
            switch (status)
            {
                case (int)ConvertMethods.StatusType.PROGRESSBAR:
                    // The label changes only for a non-empty message with percent inside 0..100; a
                    // call with only a percentage just moves the bar.
                    if (!String.IsNullOrEmpty(message) && percent <= 100 && percent >= 0)
                    {
                        // TrimStart with an empty character array strips leading white space, so
                        // indented messages display flush left.
                        lblProgressStatus.Text = message.TrimStart(new char[] { });
                        lblProgressStatus.Refresh();
                    }

                    if (percent > 0)
                    {
                        // The bar only ever moves forward: with Value 40 and percent 55.7,
                        // AbsPercent is 55 and the increment 15, giving 55; a later percent of 30
                        // gives an increment of -10 and the bar stays at 55.
                        int AbsPercent = (int)percent;
                        int AbsPercentIncrement = AbsPercent - this.progressBar1.Value;
                        // Once the bar has reached FULL no further percentages change it, and the
                        // label substitution below is also skipped.
                        if (progressBar1.Value != (int)ConvertMethods.Percentage.FULL)
                        {
                            if (AbsPercentIncrement > 0)
                                progressBar1.Value = progressBar1.Value + AbsPercentIncrement;

                            // This exact completion text is swapped for the same sentence reading
                            // 1% before it is shown.
                            if (String.Compare(message, "processed Infinity% of the 0 entries, finished!") == 0)
                            {
                                lblProgressStatus.Text = Convert.ToString("processed 1% of the 0 entries, finished!", CultureInfo.CurrentCulture);
                                lblProgressStatus.Refresh();
                            }
                        }

                        progressBar1.Refresh();
                    }
                    break;

                case (int)ConvertMethods.StatusType.LISTBOX:
                    // While the bar is running and percent is not NONE, each LISTBOX message
                    // replaces the previous one, so the list shows only the latest line; at NONE
                    // or a full bar, messages accumulate instead.
                    if (percent != (int)ConvertMethods.Percentage.NONE && progressBar1.Value != (int)ConvertMethods.Percentage.FULL)
                    {
                        //message box will be cleared if the conversion is any other state then Done
                        // or if percentage is none which only occurs at the beginning of the conversion
                        lstConversion.Items.Clear();
                    }

                    // An empty message still performs the clear above, which empties the list
                    // without adding a line.
                    if (!String.IsNullOrEmpty(message))
                    {
                        lstConversion.Items.Add(message.TrimStart(new char[] { }));
                        lstConversion.Refresh();
                    }
                    break;

                // Empties the list without adding anything, whatever the percentage.
                case (int)ConvertMethods.StatusType.LISTBOXCLEAR:
                    lstConversion.Items.Clear();
                    break;

                // Unlike LISTBOX, this never clears first, so lines pile up regardless of
                // progress.
                case (int)ConvertMethods.StatusType.LISTBOXAPPEND:
                    if (!String.IsNullOrEmpty(message))
                    {
                        lstConversion.Items.Add(message.TrimStart(new char[] { }));
                        lstConversion.Refresh();
                    }
                    break;

                // Only the caption changes; the button keeps the same click handler, so pressing
                // Dismiss hides and closes the form exactly as Cancel does.
                case (int)ConvertMethods.StatusType.RESET:
                    btnCancel.Text = Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                    btnCancel.Refresh();
                    btnCancel.Focus();
                    break;
            }
        }
        #endregion // Public Properties ///////////////////////////////////////

        #region Private Functions ///////////////////////////////////////////////////////

        /// <summary>
        /// Runs on the worker thread created in the Shown handler; all control updates from the
        /// conversion routines must go through SendMessageToControls rather than touching controls
        /// directly.
        /// </summary>
        private void ConvertThreadProcedure()
        {
            try
            {
                // A ConvertMethods instance is created with this form before any conversion
                // routine runs.
                ConvertMethods convert = new ConvertMethods(this);

                // A Direction with no matching case performs no conversion and goes straight to
                // the finally block, which closes the form.
                switch ((Int32)m_convertparms.Direction)
                {
                    case (Int32)ConvertMethods.Direction.IcisToNist:
                        ConvertToNistType.ConvertFromIcisToNist(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.IcisToMasslab:
                        ConvertMethods.ConvertFromIcisToMasslab(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.IcisToAndi:
                        ConvertMethods.ConvertFromIcisToAndi(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.MasslabToNist:
                        ConvertToNistType.ConvertFromMasslabToNist(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.MasslabToIcis:
                        ConvertMethods.ConvertFromMasslabToIcis(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.MasslabToAndi:
                        ConvertMethods.ConvertFromMasslabToAndi(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.NistToIcis:
                        ConvertFromNistType.ConvertFromNistToIcis (m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.NistToMasslab:
                        ConvertFromNistType.ConvertFromNistToMasslab (m_convertparms);
                        break;
                    
					case (Int32)ConvertMethods.Direction.NistToAndi:
                        ConvertFromNistType.ConvertFromNistToAndi (m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.AndiToIcis:
                        ConvertMethods.ConvertFromAndiToIcis (m_convertparms);
                        break;
                    
					case (Int32)ConvertMethods.Direction.AndiToMasslab:
                        ConvertMethods.ConvertFromAndiToMasslab (m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.AndiToNist:
                        ConvertToNistType.ConvertFromAndiToNist(m_convertparms);
                        break;

                    // Two-stage conversion through NIST: Direction is rewritten before each stage
                    // so each routine sees the single-step direction it handles; afterwards the
                    // parameters hold NistToAutoMass, not the value the caller set.
                    case (Int32)ConvertMethods.Direction.IcisToAutoMass:
                        m_convertparms.Direction = ConvertMethods.Direction.IcisToNist;
                        ConvertToNistType.ConvertFromIcisToNist(m_convertparms);
                        m_convertparms.Direction = ConvertMethods.Direction.NistToAutoMass;
                        ConvertFromNistType.ConvertFromNistToAutoMass(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.MasslabToAutoMass:
                        m_convertparms.Direction = ConvertMethods.Direction.MasslabToNist;
                        ConvertToNistType.ConvertFromMasslabToNist(m_convertparms);
                        m_convertparms.Direction = ConvertMethods.Direction.NistToAutoMass;
                        ConvertFromNistType.ConvertFromNistToAutoMass(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.NistToAutoMass:
                        ConvertFromNistType.ConvertFromNistToAutoMass(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.AndiToAutoMass:
                        m_convertparms.Direction = ConvertMethods.Direction.AndiToNist;
                        ConvertToNistType.ConvertFromAndiToNist(m_convertparms);
                        m_convertparms.Direction = ConvertMethods.Direction.NistToAutoMass;
                        ConvertFromNistType.ConvertFromNistToAutoMass(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.AutoMassToNist:
                        m_convertparms.Direction = ConvertMethods.Direction.AutoMassToNist;
                        // This is the only path that uses the ActiveX control hosted on the form,
                        // passed alongside the parameters.
                        ConvertToNistType.ConvertFromAutoMassToNist(m_convertparms, axAmPrivateLibrary);
                        break;

                    case (Int32)ConvertMethods.Direction.AutoMassToIcis:
                        m_convertparms.Direction = ConvertMethods.Direction.AutoMassToNist;
						m_convertparms.Direction = ConvertMethods.Direction.NistToIcis;

                        // The conversion is performed by the NIST-to-ICIS routine, with Direction
                        // set to NistToIcis before the call.
                        ConvertFromNistType.ConvertFromNistToIcis(m_convertparms);
                        break;

                    case (Int32)ConvertMethods.Direction.AutoMassToAndi:
                        m_convertparms.Direction = ConvertMethods.Direction.AutoMassToNist;
                        m_convertparms.Direction = ConvertMethods.Direction.NistToAndi;
                        
                        ConvertFromNistType.ConvertFromNistToAndi(m_convertparms);
					    break;

                    case (Int32)ConvertMethods.Direction.AutoMassToMasslab:
                        m_convertparms.Direction = ConvertMethods.Direction.AutoMassToNist;
                        m_convertparms.Direction = ConvertMethods.Direction.NistToMasslab;
                        
                        ConvertFromNistType.ConvertFromNistToMasslab(m_convertparms);
                        break;
                }
            }
            catch (LibraryManagerException libraryManagerException)
            {
                // A LibraryManagerException is only logged; it posts no list message and does not
                // relabel the button before the form closes.
                LibraryManagerHelper.LogErrors("LibraryConversionStatus", "ConvertThreadProcedure", libraryManagerException.Message);
            }
            catch (Exception exception)
            {
				// Ensure that if our convert procedure fails, we provide a descriptive 
				// error message to the Conversion Status progress bar.
                LibraryManager.ConvertMethods.utilities.AddListString((int)ConvertMethods.StatusType.LISTBOX, "ERROR: Conversion Incomplete.", 0.0f);
                // The RESET status turns the Cancel button into Dismiss so the user can close the
                // dialog after reading the error line.
                LibraryManager.ConvertMethods.utilities.AddListString((int)ConvertMethods.StatusType.RESET, "", 0.0f);
             
                // The message and stack trace are joined with a newline into one log entry.
                LibraryManagerHelper.LogErrors   ("LibraryConversionStatus", "ConvertThreadProcedure", exception.Message + System.Environment.NewLine + exception.StackTrace);
            }
            finally
            {
				// ensure that we return some memory to the garbage collector...
                GC.Collect();
                // Runs after success, after either exception handler, and when no case matched, so
                // collection and closing happen on every path out of the procedure.
                GC.WaitForPendingFinalizers();

                if (m_pConversionThread.IsAlive)
                    m_pConversionThread.Abort();
                Close();
            }
        }
        #endregion // Private Functions /////////////////////////////////////////////////

        #region Win32 Messages ///////////////////////////////////////////

        /// <summary>
        /// Starting the work in Shown rather than the constructor or Load lets the dialog appear on
        /// screen before the conversion begins.
        /// </summary>
        private void LibraryConversionStatus_Shown(object sender, System.EventArgs e)
        {
            m_pConversionThread = new Thread(new ThreadStart(ConvertThreadProcedure));
            m_pConversionThread.Start();
        }

        /// <summary>
        /// Hiding first removes the dialog from view before the worker is stopped and the form is
        /// closed.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Hide();

            // IsAlive is checked so Abort is called only while the conversion thread is still
            // running.
            if (m_pConversionThread.IsAlive)
                m_pConversionThread.Abort();

            Close();
        }
        #endregion // Win32 Messages /////////////////////////////////////

        #region Private Data /////////////////////////////////////////////

        /// <summary>
        /// Starts as a fresh ConvertParameters object, so Direction holds that type's default until
        /// SetConvertParams replaces it.
        /// </summary>
        private ConvertParameters m_convertparms = new ConvertParameters();
        /// <summary>
        /// Stays null until the Shown handler creates the worker thread.
        /// </summary>
        private Thread m_pConversionThread = null;
        #endregion // Private Data //////////////////////////////////////

        #region Disposal /////////////////////////////////////////////////

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases designer-created components only when called through Dispose, not from a
        /// finaliser, then lets the base Form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion // Disposal ///////////////////////////////////////////

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar progressBar1;
        
        private System.Windows.Forms.Label lblProgressStatus;
        private System.Windows.Forms.ListBox lstConversion;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// ActiveX control handed to the AutoMass-to-NIST conversion; its initial state is loaded
        /// from the form's resources.
        /// </summary>
        private AxAMPRIVATELIBRARYLib.AxAmPrivateLibrary axAmPrivateLibrary;

        #region Invoke Delegate
        //When creating a delegate, a delegate specific type is referenced from a delegate
        //This references function set
        //Delegates will be queued from other threads to the main thread queue during invoke which allows us to run
        //SendMessageToControls(....) from different threads. All not running concurrently.
        private delegate void SendMessageToControlsdelegate(int status, string message, float percent);
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryConversionStatus));
            this.lblStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblProgressStatus = new System.Windows.Forms.Label();
            this.lstConversion = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.axAmPrivateLibrary = new AxAMPRIVATELIBRARYLib.AxAmPrivateLibrary();
            ((System.ComponentModel.ISupportInitialize)(this.axAmPrivateLibrary)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // lblProgressStatus
            // 
            resources.ApplyResources(this.lblProgressStatus, "lblProgressStatus");
            this.lblProgressStatus.Name = "lblProgressStatus";
            // 
            // lstConversion
            // 
            this.lstConversion.FormattingEnabled = true;
            resources.ApplyResources(this.lstConversion, "lstConversion");
            this.lstConversion.Name = "lstConversion";
            this.lstConversion.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // axAmPrivateLibrary
            // 
            resources.ApplyResources(this.axAmPrivateLibrary, "axAmPrivateLibrary");
            this.axAmPrivateLibrary.Name = "axAmPrivateLibrary";
            this.axAmPrivateLibrary.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAmPrivateLibrary.OcxState")));
            // 
            // LibraryConversionStatus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axAmPrivateLibrary);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lstConversion);
            this.Controls.Add(this.lblProgressStatus);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryConversionStatus";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.LibraryConversionStatus_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.axAmPrivateLibrary)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
