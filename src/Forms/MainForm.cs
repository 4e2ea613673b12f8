/*
 * Main window that gathers picture files into the list from the file dialog or from drag and drop,
 * and loads each new batch on its own PictureLoader. The loader reports progress on its own
 * thread, and those reports come back to the status label through BeginInvoke. Process Pictures
 * hands the listed filenames to ShrinkSelectionForm, saves the dialog's values in Settings and
 * passes the dialog to PictureResizer.Shrink. Ads start loading in the constructor, and a 500 ms
 * timer polls for them until both can be shown. Closing stops the newest loader and the ad loader,
 * then writes the settings.
 */
using DalroFen.Controls;
using DalroFen.Pictures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DalroFen.Forms
{
    /// <summary>
    /// Main window: the picture list, its buttons and the ad area.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private DalroFen.Controls.PictureListBox pictureListBox;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button loadButton;
        private System.Windows.Forms.Button processButton;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Panel adPanel;
        private System.Windows.Forms.PictureBox ad1Picture;
        private System.Windows.Forms.Label ad1Label;
        private System.Windows.Forms.PictureBox ad2Picture;
        private System.Windows.Forms.Label ad2Label;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Timer adTimer;

        /// <summary>
        /// Loader of the last batch; each batch gets its own, because a loader fixes toBeLoaded
        /// when it starts.
        /// </summary>
        private PictureLoader pictureLoader;
        private AdLoader adLoader = new AdLoader();

        public MainForm()
        {
            // Must run first: adTimer and every control are created here, so starting the timer
            // before this call would fail.
            InitializeComponent();
            adLoader.StartLoading(Properties.Settings.Default.AdFileUrl);
            adTimer.Start();
        }

        /// <summary>
        /// Adds every file the list does not hold yet and loads them on a new PictureLoader.
        /// </summary>
        public PictureLoader LoadPictures(string[] filenames)
        {
            // A fresh loader per call, and only this newest one is kept in pictureLoader, so
            // FormClosing stops that one.
            PictureLoader loader = new PictureLoader();
            foreach (string filename in filenames)
            {
                // Duplicates are skipped by filename, so dropping the same file again yields a
                // loader with an empty pictures list while the list count stays as it was.
                if (!pictureListBox.ContainsPicture(filename))
                {
                    Picture picture = new Picture(filename, pictureListBox.Font);
                    pictureListBox.Add(picture);
                    loader.pictures.Add(picture);
                }
            }
            // Subscribed before Start, so no progress report from the loader's thread can arrive
            // before a handler is attached.
            loader.PictureLoaded += new PictureLoader.PictureLoaderEventHandler(pictureLoader_PictureLoaded);
            pictureLoader = loader;
            loader.Start();
            return loader;
        }

        private void pictureLoader_PictureLoaded(object source)
        {
            // Raised on the loader's thread.
            if (InvokeRequired)
            {
                // Posts the same call to the UI thread without blocking the loader's thread, then
                // returns so the label is only touched on the UI thread.
                BeginInvoke(new PictureLoader.PictureLoaderEventHandler(pictureLoader_PictureLoaded), source);
                return;
            }
            PictureLoader loader = (PictureLoader)source;
            // The count comes from the list, while loaded counts every file the loader handled.
            // With first.png, notes.txt and second.jpg the label reads "2 pictures, 3 of 3
            // loaded", because the text file does not stay in the list.
            statusLabel.Text = pictureListBox.Count() + " pictures, " + loader.loaded + " of " + loader.toBeLoaded + " loaded";
        }

        private void pictureListBox_CountChanged(object source, int count)
        {
            // Replaces any progress text with the bare count, so after Clear the label reads "0
            // pictures".
            statusLabel.Text = count + " pictures";
        }

        private void loadButton_Click(object sender, EventArgs e)
        {
            openFileDialog.InitialDirectory = Settings.GetInstance().LoadDirectory;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Only on OK. FileName is the first selected file, and its folder becomes the
                // start folder the next time the dialog opens.
                Settings.GetInstance().LoadDirectory = Path.GetDirectoryName(openFileDialog.FileName);
                LoadPictures(openFileDialog.FileNames);
            }
        }

        private void processButton_Click(object sender, EventArgs e)
        {
            // An empty list ends here with a hint, so the dialog never opens without files.
            if (pictureListBox.Count() == 0)
            {
                MessageBox.Show("Load pictures first: drag and drop picture files on the list or press Load Pictures.");
                return;
            }
            ShrinkSelectionForm form = new ShrinkSelectionForm();
            form.sourceFilenames = pictureListBox.GetFilenames();
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The dialog's values go into Settings before resizing. They are written to disk
                // on close and preset the dialog the next time it opens.
                Settings settings = Settings.GetInstance();
                settings.SaveDirectory = form.GetTargetPath();
                settings.Length = form.GetTargetSize();
                settings.Quality = form.GetQuality();
                settings.Dimension = form.GetDimension();
                // Returns the paths that failed, in input order; the written files go to the
                // chosen target folder.
                List<string> failed = PictureResizer.Shrink(form);
                if (failed.Count > 0)
                {
                    MessageBox.Show("Error: These pictures could not be processed:\r\n" + String.Join("\r\n", failed.ToArray()));
                }
            }
            // Reached on both OK and cancel, because ShowDialog leaves the form undisposed.
            form.Dispose();
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            pictureListBox.Clear();
        }

        private void pictureListBox_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect; other data shows the no-drop cursor, and
            // DragDrop is not raised for it.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Internal so tests can call it with a built DataObject instead of a real drag.
        /// </summary>
        internal void pictureListBox_DragDrop(object sender, DragEventArgs e)
        {
            LoadPictures((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        private void adTimer_Tick(object sender, EventArgs e)
        {
            // AdLoader raises no event: its flag is polled until both ads are there.
            if (adLoader.adsLoaded)
            {
                // Stopped before the assignments, so the ads are set once and the polling ends.
                adTimer.Stop();
                ad1Picture.Image = adLoader.ad1image;
                ad1Label.Text = adLoader.ad1text;
                ad2Picture.Image = adLoader.ad2image;
                ad2Label.Text = adLoader.ad2text;
            }
        }

        /// <summary>
        /// Stops the latest loader and the ad loader before saving, so the directory and dialog
        /// values chosen in this session reach the settings file.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (pictureLoader != null)
                pictureLoader.Stop();
            adLoader.StopLoading();
            Settings.GetInstance().SaveAppSettings();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns adTimer, so disposing it also releases the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Controls are added fill-first: WinForms docks in reverse order, so adPanel and
        /// buttonPanel take their edges and pictureListBox fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureListBox = new DalroFen.Controls.PictureListBox();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.loadButton = new System.Windows.Forms.Button();
            this.processButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.adPanel = new System.Windows.Forms.Panel();
            this.ad1Picture = new System.Windows.Forms.PictureBox();
            this.ad1Label = new System.Windows.Forms.Label();
            this.ad2Picture = new System.Windows.Forms.PictureBox();
            this.ad2Label = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.adTimer = new System.Windows.Forms.Timer(this.components);
            this.buttonPanel.SuspendLayout();
            this.adPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ad1Picture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ad2Picture)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureListBox
            // 
            this.pictureListBox.AllowDrop = true;
            this.pictureListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureListBox.Name = "pictureListBox";
            this.pictureListBox.TabIndex = 0;
            this.pictureListBox.CountChanged += new DalroFen.Controls.PictureListBox.PictureListBoxHandler(this.pictureListBox_CountChanged);
            this.pictureListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.pictureListBox_DragEnter);
            this.pictureListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.pictureListBox_DragDrop);
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.loadButton);
            this.buttonPanel.Controls.Add(this.processButton);
            this.buttonPanel.Controls.Add(this.clearButton);
            this.buttonPanel.Controls.Add(this.statusLabel);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(640, 40);
            this.buttonPanel.TabIndex = 1;
            // 
            // loadButton
            // 
            this.loadButton.Location = new System.Drawing.Point(6, 8);
            this.loadButton.Name = "loadButton";
            this.loadButton.Size = new System.Drawing.Size(100, 23);
            this.loadButton.TabIndex = 0;
            this.loadButton.Text = "Load Pictures";
            this.loadButton.UseVisualStyleBackColor = true;
            this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // processButton
            // 
            this.processButton.Location = new System.Drawing.Point(112, 8);
            this.processButton.Name = "processButton";
            this.processButton.Size = new System.Drawing.Size(110, 23);
            this.processButton.TabIndex = 1;
            this.processButton.Text = "Process Pictures";
            this.processButton.UseVisualStyleBackColor = true;
            this.processButton.Click += new System.EventHandler(this.processButton_Click);
            // 
            // clearButton
            // 
            this.clearButton.Location = new System.Drawing.Point(228, 8);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(75, 23);
            this.clearButton.TabIndex = 2;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(315, 13);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.TabIndex = 3;
            this.statusLabel.Text = "0 pictures";
            // 
            // adPanel
            // 
            this.adPanel.Controls.Add(this.ad1Picture);
            this.adPanel.Controls.Add(this.ad1Label);
            this.adPanel.Controls.Add(this.ad2Picture);
            this.adPanel.Controls.Add(this.ad2Label);
            this.adPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.adPanel.Name = "adPanel";
            this.adPanel.Size = new System.Drawing.Size(640, 72);
            this.adPanel.TabIndex = 2;
            // 
            // ad1Picture
            // 
            this.ad1Picture.Location = new System.Drawing.Point(6, 6);
            this.ad1Picture.Name = "ad1Picture";
            this.ad1Picture.Size = new System.Drawing.Size(120, 60);
            this.ad1Picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.ad1Picture.TabStop = false;
            // 
            // ad1Label
            // 
            this.ad1Label.Location = new System.Drawing.Point(132, 6);
            this.ad1Label.Name = "ad1Label";
            this.ad1Label.Size = new System.Drawing.Size(180, 60);
            // 
            // ad2Picture
            // 
            this.ad2Picture.Location = new System.Drawing.Point(320, 6);
            this.ad2Picture.Name = "ad2Picture";
            this.ad2Picture.Size = new System.Drawing.Size(120, 60);
            this.ad2Picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.ad2Picture.TabStop = false;
            // 
            // ad2Label
            // 
            this.ad2Label.Location = new System.Drawing.Point(446, 6);
            this.ad2Label.Name = "ad2Label";
            this.ad2Label.Size = new System.Drawing.Size(180, 60);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Load Pictures";
            // 
            // adTimer
            // 
            this.adTimer.Interval = 500;
            this.adTimer.Tick += new System.EventHandler(this.adTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.pictureListBox);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.adPanel);
            this.Name = "MainForm";
            this.Text = "DalroFen";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.adPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ad1Picture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ad2Picture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
