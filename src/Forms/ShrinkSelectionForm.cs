/*
 * Shows a dialog that collects resize settings: which dimension to fix, its length in pixels, JPEG
 * quality and the save folder. The constructor fills the controls from Settings.GetInstance().
 * When the form closes, the checked radio button is copied into dimension, and only if the result
 * is OK are the length and the folder checked; bad input cancels the close. Callers read the
 * results through the IShrinkInformation getters after the dialog returns. length and dimension
 * hold meaningful values only after FormClosing has run.
 */
namespace DalroFen.Forms {
    using System;
    using System.IO;
    using System.Windows.Forms;
    using DalroFen.Interfaces;
    using System.Drawing;
    using System.Reflection;

	public class ShrinkSelectionForm : System.Windows.Forms.Form, DalroFen.Interfaces.IShrinkInformation {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton heightRadio;
		private System.Windows.Forms.RadioButton widthRadio;
		private System.Windows.Forms.RadioButton widthOrHeightRadio;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label dimensionLabel;
		private System.Windows.Forms.TextBox lengthInPixels;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox saveFolder;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.TrackBar quality;
		private System.Windows.Forms.Label qualityLabel;
		private System.Windows.Forms.PictureBox resizeDimension;
		private System.Windows.Forms.Button button4;
		/// <summary>
		/// Set only on an OK close with a parsed length of 0 or more; until then it stays 0.
		/// </summary>
		public int length;
        /// <summary>
        /// Set on every close, including Cancel. It is NONE when no radio button is checked.
        /// </summary>
        public Dimension dimension;
        /// <summary>
        /// Never assigned in this form; GetSourceFilenames returns whatever the caller stored here.
        /// </summary>
        public string[] sourceFilenames;
		
	    protected override void Dispose(bool disposing)
	    {
	        if (disposing && (components != null))
	        {
	            components.Dispose();
	        }
	        base.Dispose(disposing);
	    }
		
		#region Windows Form Designer generated code
		/// <summary>
		/// button2 and button3 carry DialogResult OK and Cancel, so clicking either one closes the
		/// form and runs ShrinkSelectionForm_FormClosing.
		/// </summary>
		void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShrinkSelectionForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.resizeDimension = new System.Windows.Forms.PictureBox();
			this.heightRadio = new System.Windows.Forms.RadioButton();
			this.widthRadio = new System.Windows.Forms.RadioButton();
			this.widthOrHeightRadio = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.button4 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.dimensionLabel = new System.Windows.Forms.Label();
			this.lengthInPixels = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.saveFolder = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.qualityLabel = new System.Windows.Forms.Label();
			this.quality = new System.Windows.Forms.TrackBar();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.resizeDimension)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.quality)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.resizeDimension);
			this.groupBox1.Controls.Add(this.heightRadio);
			this.groupBox1.Controls.Add(this.widthRadio);
			this.groupBox1.Controls.Add(this.widthOrHeightRadio);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(344, 112);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Defined dimension (other dimension is calculated for each picture)";
			// 
			// resizeDimension
			// 
			this.resizeDimension.Location = new System.Drawing.Point(217, 19);
			this.resizeDimension.Name = "resizeDimension";
			this.resizeDimension.Size = new System.Drawing.Size(121, 83);
			this.resizeDimension.TabIndex = 3;
			this.resizeDimension.TabStop = false;
			// 
			// heightRadio
			// 
			this.heightRadio.AutoSize = true;
			this.heightRadio.Location = new System.Drawing.Point(6, 65);
			this.heightRadio.Name = "heightRadio";
			this.heightRadio.Size = new System.Drawing.Size(56, 17);
			this.heightRadio.TabIndex = 2;
			this.heightRadio.TabStop = true;
			this.heightRadio.Text = "Height";
			this.heightRadio.UseVisualStyleBackColor = true;
			this.heightRadio.CheckedChanged += new System.EventHandler(this.heightRadio_CheckedChanged);
			// 
			// widthRadio
			// 
			this.widthRadio.AutoSize = true;
			this.widthRadio.Location = new System.Drawing.Point(6, 42);
			this.widthRadio.Name = "widthRadio";
			this.widthRadio.Size = new System.Drawing.Size(53, 17);
			this.widthRadio.TabIndex = 1;
			this.widthRadio.TabStop = true;
			this.widthRadio.Text = "Width";
			this.widthRadio.UseVisualStyleBackColor = true;
			this.widthRadio.CheckedChanged += new System.EventHandler(this.widthRadio_CheckedChanged);
			// 
			// widthOrHeightRadio
			// 
			this.widthOrHeightRadio.AutoSize = true;
			this.widthOrHeightRadio.Location = new System.Drawing.Point(6, 19);
			this.widthOrHeightRadio.Name = "widthOrHeightRadio";
			this.widthOrHeightRadio.Size = new System.Drawing.Size(196, 17);
			this.widthOrHeightRadio.TabIndex = 0;
			this.widthOrHeightRadio.TabStop = true;
			this.widthOrHeightRadio.Text = "Height or Width which ever is bigger";
			this.widthOrHeightRadio.UseVisualStyleBackColor = true;
			this.widthOrHeightRadio.CheckedChanged += new System.EventHandler(this.widthOrHeightRadio_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.button4);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.dimensionLabel);
			this.groupBox2.Controls.Add(this.lengthInPixels);
			this.groupBox2.Location = new System.Drawing.Point(12, 130);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(344, 55);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Size of defined dimension  (other size is calculated for each picture)";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(263, 19);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(75, 23);
			this.button4.TabIndex = 3;
			this.button4.Text = "Info";
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(224, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(33, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "pixels";
			// 
			// dimensionLabel
			// 
			this.dimensionLabel.AutoSize = true;
			this.dimensionLabel.Location = new System.Drawing.Point(20, 22);
			this.dimensionLabel.Name = "dimensionLabel";
			this.dimensionLabel.Size = new System.Drawing.Size(40, 13);
			this.dimensionLabel.TabIndex = 1;
			this.dimensionLabel.Text = "Length";
			this.dimensionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.dimensionLabel.Click += new System.EventHandler(this.dimensionLabel_Click);
			// 
			// lengthInPixels
			// 
			this.lengthInPixels.Location = new System.Drawing.Point(118, 19);
			this.lengthInPixels.Name = "lengthInPixels";
			this.lengthInPixels.Size = new System.Drawing.Size(100, 20);
			this.lengthInPixels.TabIndex = 0;
			this.lengthInPixels.Text = "800";
			this.lengthInPixels.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.saveFolder);
			this.groupBox3.Controls.Add(this.button1);
			this.groupBox3.Location = new System.Drawing.Point(12, 269);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(344, 60);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Save folder";
			// 
			// saveFolder
			// 
			this.saveFolder.Location = new System.Drawing.Point(6, 22);
			this.saveFolder.Name = "saveFolder";
			this.saveFolder.ReadOnly = true;
			this.saveFolder.Size = new System.Drawing.Size(251, 20);
			this.saveFolder.TabIndex = 3;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(263, 20);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "Browse";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button2.Location = new System.Drawing.Point(157, 335);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(97, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "Process Pictures";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// button3
			// 
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.Location = new System.Drawing.Point(260, 335);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 23);
			this.button3.TabIndex = 4;
			this.button3.Text = "Cancel";
			this.button3.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.qualityLabel);
			this.groupBox4.Controls.Add(this.quality);
			this.groupBox4.Location = new System.Drawing.Point(12, 191);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(344, 72);
			this.groupBox4.TabIndex = 5;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Quality (for jpeg pictures)";
			// 
			// qualityLabel
			// 
			this.qualityLabel.AutoSize = true;
			this.qualityLabel.Location = new System.Drawing.Point(212, 19);
			this.qualityLabel.Name = "qualityLabel";
			this.qualityLabel.Size = new System.Drawing.Size(36, 13);
			this.qualityLabel.TabIndex = 1;
			this.qualityLabel.Text = "100 %";
			// 
			// quality
			// 
			this.quality.Location = new System.Drawing.Point(6, 19);
			this.quality.Maximum = 100;
			this.quality.Name = "quality";
			this.quality.Size = new System.Drawing.Size(210, 45);
			this.quality.TabIndex = 0;
			this.quality.TickFrequency = 5;
			this.quality.Value = 100;
			this.quality.ValueChanged += new System.EventHandler(this.quality_ValueChanged);
			// 
			// ShrinkSelectionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(368, 370);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ShrinkSelectionForm";
			this.Text = "Picture Processing Information";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShrinkSelectionForm_FormClosing);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.resizeDimension)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.quality)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public string[] GetSourceFilenames() {
			return sourceFilenames;
		}
		/// <summary>
		/// Returns the text of the read-only box, which only the stored settings or the folder
		/// browser fill in.
		/// </summary>
		public string GetTargetPath() {
		    return saveFolder.Text;
		}

        public Dimension GetDimension()
        {
            return dimension;
        }

        public int GetTargetSize()
        {
            return length;
        }

        /// <summary>
        /// Read live from the track bar, so the value always lies between 0 and 100.
        /// </summary>
        public int GetQuality()
        {
            return quality.Value;
        }

		public ShrinkSelectionForm() {
			InitializeComponent();
            saveFolder.Text = Settings.GetInstance().SaveDirectory;
            folderBrowserDialog.SelectedPath = Settings.GetInstance().SaveDirectory;
            // The stored quality must lie within the track bar's 0 to 100 range. Setting it raises
            // ValueChanged, which updates the percentage label.
            quality.Value = Settings.GetInstance().Quality;
            lengthInPixels.Text = Settings.GetInstance().Length.ToString();

            // Setting Checked raises CheckedChanged, which loads the matching label and picture.
            // Any other value, such as NONE, leaves every radio button unchecked, and an OK close
            // is then refused.
            switch (Settings.GetInstance().Dimension)
            {
                case Dimension.WIDTH_OR_HEIGHT:
                    widthOrHeightRadio.Checked = true;
                    break;
                case Dimension.HEIGHT:
                    heightRadio.Checked = true;
                    break;
                case Dimension.WIDTH:
                    widthRadio.Checked = true;
                    break;
            }
		}

		/// <summary>
		/// If the folder dialog is cancelled, the previous folder text is kept.
		/// </summary>
		void button1_Click(object sender, System.EventArgs e) {
			if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				saveFolder.Text = folderBrowserDialog.SelectedPath;
			}
		}
		
		void ShrinkSelectionForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
			// The dimension is worked out before the DialogResult check, so it is recorded even
			// for Cancel or a close from the title bar.
			dimension = Dimension.NONE;
			if (widthOrHeightRadio.Checked) {
				dimension = Dimension.WIDTH_OR_HEIGHT;
			} else if (widthRadio.Checked) {
				dimension = Dimension.WIDTH;
			} else if (heightRadio.Checked) {
				dimension = Dimension.HEIGHT;
			}
			// Any result other than OK, such as Cancel or closing the window, skips all checks and
			// lets the form close.
			if (this.DialogResult != System.Windows.Forms.DialogResult.OK) {
				return;
			}
			if (!(widthOrHeightRadio.Checked || widthRadio.Checked || heightRadio.Checked)) {
				MessageBox.Show("Error: You have to select one of the dimensions to be resized.");
				e.Cancel = true;
				return;
			}
			try {
				// "abc" throws FormatException and "99999999999" throws OverflowException; both
				// are caught below. "-5" parses but is refused next, while 0 is accepted.
				length = Int32.Parse(lengthInPixels.Text);
				if (length < 0) {
                    MessageBox.Show("Error: Entered length " + lengthInPixels.Text + " is not a valid integer number.");
					e.Cancel = true;
					return;
				}
			} catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
                MessageBox.Show("Error: Entered length is not a valid integer number.");
				e.Cancel = true;
				return;
			}
			// If the folder is missing, Yes creates it and No keeps the form open so another
			// folder can be chosen. A failed creation also keeps the form open.
			if (!System.IO.Directory.Exists(saveFolder.Text)) {
                if (MessageBox.Show("Folder " + saveFolder.Text + " does not exist. Do you want to create it", "Folder creation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
					try {
						System.IO.Directory.CreateDirectory(saveFolder.Text);
					} catch (Exception) {
                        MessageBox.Show("Error: Directory name " + saveFolder.Text + " is invalid.");
						e.Cancel = true;
					}
				} else {
					e.Cancel = true;
				}
			}
		}

		void widthOrHeightRadio_CheckedChanged(object sender, System.EventArgs e) {
			// Each radio handler acts only when its button becomes checked, because unchecking the
			// previous button also raises CheckedChanged.
			if (widthOrHeightRadio.Checked) {
				dimensionLabel.Text = "Width or Height";
                Stream stream = GetType().Assembly.GetManifestResourceStream("DalroFen.Resources.width_or_height.png");
                // The stream stays open: the image reads from it for as long as it lives.
                resizeDimension.Image = Image.FromStream(stream);
            }
		}
		void widthRadio_CheckedChanged(object sender, System.EventArgs e) {
			if (widthRadio.Checked) {
				dimensionLabel.Text = "Width";
                Stream stream = GetType().Assembly.GetManifestResourceStream("DalroFen.Resources.width.png");
                resizeDimension.Image = Image.FromStream(stream);
            }
		}
		void heightRadio_CheckedChanged(object sender, System.EventArgs e) {
			if (heightRadio.Checked) {
				dimensionLabel.Text = "Height";
                Stream stream = GetType().Assembly.GetManifestResourceStream("DalroFen.Resources.height.png");
                resizeDimension.Image = Image.FromStream(stream);
            }
		}
        void dimensionLabel_Click(object sender, EventArgs e)
        {
        }
        void quality_ValueChanged(object sender, EventArgs e)
        {
            // The label mirrors the track bar, for example 85 becomes "85 %".
            qualityLabel.Text = quality.Value.ToString() + " %";
        }
        void button4_Click(object sender, EventArgs e)
        {
            // Shows a fixed list of common picture sizes to help in choosing a length; nothing on
            // the form changes.
            MessageBox.Show("Common picture sizes are:\r\n - 640x460 (0.3 MPix)\r\n - 800x600 (0.5 MPix)\r\n - 1024x768 (0.8 MPix)\r\n - 1280x960 (1.2 MPix)"
                + "\r\n - 1600x1200 (1.9 MPix)\r\n - 2048x1536 (3.1 MPix)\r\n - 2592x1944 (5.0 MPix)\r\n - 3072x2304 (7.1 MPix)", "Picture Size Info");
        }
	}
}
