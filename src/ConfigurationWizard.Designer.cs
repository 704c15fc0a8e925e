using System;
using System.ComponentModel;
using System.Windows.Forms;
using AeroWizard;

namespace KiwiInstaller
{
    partial class ConfigurationWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public AeroWizard.WizardControl wizardControl;
        private System.Windows.Forms.Label label2;
        private WizardPage TEst2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private AeroWizard.WizardPage PaginaInicial;
        public ErrorProvider errorProvider;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationWizard));
            this.wizardControl = new AeroWizard.WizardControl();
            this.InitPage = new AeroWizard.WizardPage();
            this.lblInitPageOutput = new System.Windows.Forms.RichTextBox();
            this.lblIntro = new System.Windows.Forms.Label();
            this.dowloadConnectorsPage = new AeroWizard.WizardPage();
            this.lblErrorDescarga = new System.Windows.Forms.Label();
            this.lblDescargaCompleta = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblDescargaConectores = new System.Windows.Forms.Label();
            this.schedulerTask = new AeroWizard.WizardPage();
            this.cmbAMPM = new System.Windows.Forms.ComboBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblWarningTareaProgramada = new System.Windows.Forms.Label();
            this.lblErrorScheduler = new System.Windows.Forms.Label();
            this.lblConfirmacionScheduler = new System.Windows.Forms.Label();
            this.nudHoras = new System.Windows.Forms.NumericUpDown();
            this.lblHoras = new System.Windows.Forms.Label();
            this.lblSchedulerTask = new System.Windows.Forms.Label();
            this.crearUsuarioKiwi = new AeroWizard.WizardPage();
            this.lbl_UserKiwi = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxPasswordSql = new System.Windows.Forms.TextBox();
            this.textBoxUsuarioSql = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.loginPowerBI = new AeroWizard.WizardPage();
            this.lbl_credentials = new System.Windows.Forms.Label();
            this.lblPasswordPwBI = new System.Windows.Forms.Label();
            this.lblUserPwBI = new System.Windows.Forms.Label();
            this.txtPasswprdPwBI = new System.Windows.Forms.TextBox();
            this.txtUsuarioPwBI = new System.Windows.Forms.TextBox();
            this.lblLoginPowerBI = new System.Windows.Forms.Label();
            this.GetClientID = new AeroWizard.WizardPage();
            this.txtTenantID = new System.Windows.Forms.TextBox();
            this.lblTenantID = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lnkHelpAzure = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.lbl_LinkAzure = new System.Windows.Forms.LinkLabel();
            this.lbl_appcredentials = new System.Windows.Forms.Label();
            this.lblLinkPowerBI = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblHelpPowerBI = new System.Windows.Forms.Label();
            this.txtClientSecret = new System.Windows.Forms.TextBox();
            this.lblClientSecret = new System.Windows.Forms.Label();
            this.lnkHelp = new System.Windows.Forms.LinkLabel();
            this.txtClientID = new System.Windows.Forms.TextBox();
            this.lnkApiPowerBi = new System.Windows.Forms.LinkLabel();
            this.lblClientID = new System.Windows.Forms.Label();
            this.lblInfoClientID = new System.Windows.Forms.Label();
            this.PublicarPowerBI = new AeroWizard.WizardPage();
            this.lblInfoProgresbar = new System.Windows.Forms.Label();
            this.lblInfoPublicarPowerBI = new System.Windows.Forms.Label();
            this.pbrPublicarBI = new System.Windows.Forms.ProgressBar();
            this.Finalizar = new AeroWizard.WizardPage();
            this.prbLanzandoConector = new System.Windows.Forms.ProgressBar();
            this.lblhoraupdate = new System.Windows.Forms.Label();
            this.btnlanzarprimerupdate = new System.Windows.Forms.Button();
            this.lblenhorabuena = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.TEst2 = new AeroWizard.WizardPage();
            this.label1 = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.PaginaInicial = new AeroWizard.WizardPage();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.lblPublicarPageOutput = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.InitPage.SuspendLayout();
            this.dowloadConnectorsPage.SuspendLayout();
            this.schedulerTask.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHoras)).BeginInit();
            this.crearUsuarioKiwi.SuspendLayout();
            this.loginPowerBI.SuspendLayout();
            this.GetClientID.SuspendLayout();
            this.PublicarPowerBI.SuspendLayout();
            this.Finalizar.SuspendLayout();
            this.TEst2.SuspendLayout();
            this.PaginaInicial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.BackColor = System.Drawing.Color.White;
            this.wizardControl.ClassicStyle = AeroWizard.WizardClassicStyle.Automatic;
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.Add(this.InitPage);
            this.wizardControl.Pages.Add(this.dowloadConnectorsPage);
            this.wizardControl.Pages.Add(this.schedulerTask);
            this.wizardControl.Pages.Add(this.crearUsuarioKiwi);
            this.wizardControl.Pages.Add(this.loginPowerBI);
            this.wizardControl.Pages.Add(this.GetClientID);
            this.wizardControl.Pages.Add(this.PublicarPowerBI);
            this.wizardControl.Pages.Add(this.Finalizar);
            this.wizardControl.SelectedPageChanged += new System.EventHandler(this.wizardControl_SelectedPageChanged);
            // 
            // InitPage
            // 
            this.InitPage.AllowBack = false;
            this.InitPage.CausesValidation = false;
            this.InitPage.Controls.Add(this.lblInitPageOutput);
            this.InitPage.Controls.Add(this.lblIntro);
            this.InitPage.Name = "InitPage";
            this.InitPage.NextPage = this.dowloadConnectorsPage;
            resources.ApplyResources(this.InitPage, "InitPage");
            // 
            // lblInitPageOutput
            // 
            this.lblInitPageOutput.BackColor = System.Drawing.Color.White;
            this.lblInitPageOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.lblInitPageOutput, "lblInitPageOutput");
            this.lblInitPageOutput.Name = "lblInitPageOutput";
            this.lblInitPageOutput.ReadOnly = true;
            this.lblInitPageOutput.TabStop = false;
            this.lblInitPageOutput.Enter += new System.EventHandler(this.lblInitPageOutput_Enter);
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.Click += new System.EventHandler(this.lblIntro_Click);
            // 
            // dowloadConnectorsPage
            // 
            this.dowloadConnectorsPage.Controls.Add(this.lblErrorDescarga);
            this.dowloadConnectorsPage.Controls.Add(this.lblDescargaCompleta);
            this.dowloadConnectorsPage.Controls.Add(this.lblInfo);
            this.dowloadConnectorsPage.Controls.Add(this.lblDescargaConectores);
            this.dowloadConnectorsPage.Name = "dowloadConnectorsPage";
            resources.ApplyResources(this.dowloadConnectorsPage, "dowloadConnectorsPage");
            // 
            // lblErrorDescarga
            // 
            resources.ApplyResources(this.lblErrorDescarga, "lblErrorDescarga");
            this.lblErrorDescarga.ForeColor = System.Drawing.Color.Red;
            this.lblErrorDescarga.Name = "lblErrorDescarga";
            // 
            // lblDescargaCompleta
            // 
            resources.ApplyResources(this.lblDescargaCompleta, "lblDescargaCompleta");
            this.lblDescargaCompleta.Name = "lblDescargaCompleta";
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // lblDescargaConectores
            // 
            resources.ApplyResources(this.lblDescargaConectores, "lblDescargaConectores");
            this.lblDescargaConectores.Name = "lblDescargaConectores";
            // 
            // schedulerTask
            // 
            this.schedulerTask.Controls.Add(this.cmbAMPM);
            this.schedulerTask.Controls.Add(this.pictureBox2);
            this.schedulerTask.Controls.Add(this.lblWarningTareaProgramada);
            this.schedulerTask.Controls.Add(this.lblErrorScheduler);
            this.schedulerTask.Controls.Add(this.lblConfirmacionScheduler);
            this.schedulerTask.Controls.Add(this.nudHoras);
            this.schedulerTask.Controls.Add(this.lblHoras);
            this.schedulerTask.Controls.Add(this.lblSchedulerTask);
            this.schedulerTask.Name = "schedulerTask";
            resources.ApplyResources(this.schedulerTask, "schedulerTask");
            // 
            // cmbAMPM
            // 
            this.cmbAMPM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAMPM.FormattingEnabled = true;
            this.cmbAMPM.Items.AddRange(new object[] {
            resources.GetString("cmbAMPM.Items"),
            resources.GetString("cmbAMPM.Items1")});
            resources.ApplyResources(this.cmbAMPM, "cmbAMPM");
            this.cmbAMPM.Name = "cmbAMPM";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // lblWarningTareaProgramada
            // 
            resources.ApplyResources(this.lblWarningTareaProgramada, "lblWarningTareaProgramada");
            this.lblWarningTareaProgramada.Name = "lblWarningTareaProgramada";
            this.lblWarningTareaProgramada.Click += new System.EventHandler(this.label3_Click);
            // 
            // lblErrorScheduler
            // 
            resources.ApplyResources(this.lblErrorScheduler, "lblErrorScheduler");
            this.lblErrorScheduler.ForeColor = System.Drawing.Color.Red;
            this.lblErrorScheduler.Name = "lblErrorScheduler";
            // 
            // lblConfirmacionScheduler
            // 
            resources.ApplyResources(this.lblConfirmacionScheduler, "lblConfirmacionScheduler");
            this.lblConfirmacionScheduler.Name = "lblConfirmacionScheduler";
            // 
            // nudHoras
            // 
            resources.ApplyResources(this.nudHoras, "nudHoras");
            this.nudHoras.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.nudHoras.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudHoras.Name = "nudHoras";
            this.nudHoras.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblHoras
            // 
            resources.ApplyResources(this.lblHoras, "lblHoras");
            this.lblHoras.Name = "lblHoras";
            // 
            // lblSchedulerTask
            // 
            resources.ApplyResources(this.lblSchedulerTask, "lblSchedulerTask");
            this.lblSchedulerTask.Name = "lblSchedulerTask";
            // 
            // crearUsuarioKiwi
            // 
            this.crearUsuarioKiwi.Controls.Add(this.lbl_UserKiwi);
            this.crearUsuarioKiwi.Controls.Add(this.label7);
            this.crearUsuarioKiwi.Controls.Add(this.label8);
            this.crearUsuarioKiwi.Controls.Add(this.textBoxPasswordSql);
            this.crearUsuarioKiwi.Controls.Add(this.textBoxUsuarioSql);
            this.crearUsuarioKiwi.Controls.Add(this.label9);
            this.crearUsuarioKiwi.Name = "crearUsuarioKiwi";
            resources.ApplyResources(this.crearUsuarioKiwi, "crearUsuarioKiwi");
            // 
            // lbl_UserKiwi
            // 
            resources.ApplyResources(this.lbl_UserKiwi, "lbl_UserKiwi");
            this.lbl_UserKiwi.Name = "lbl_UserKiwi";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // textBoxPasswordSql
            // 
            resources.ApplyResources(this.textBoxPasswordSql, "textBoxPasswordSql");
            this.textBoxPasswordSql.Name = "textBoxPasswordSql";
            // 
            // textBoxUsuarioSql
            // 
            resources.ApplyResources(this.textBoxUsuarioSql, "textBoxUsuarioSql");
            this.textBoxUsuarioSql.Name = "textBoxUsuarioSql";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // loginPowerBI
            // 
            this.loginPowerBI.Controls.Add(this.lbl_credentials);
            this.loginPowerBI.Controls.Add(this.lblPasswordPwBI);
            this.loginPowerBI.Controls.Add(this.lblUserPwBI);
            this.loginPowerBI.Controls.Add(this.txtPasswprdPwBI);
            this.loginPowerBI.Controls.Add(this.txtUsuarioPwBI);
            this.loginPowerBI.Controls.Add(this.lblLoginPowerBI);
            this.loginPowerBI.Name = "loginPowerBI";
            resources.ApplyResources(this.loginPowerBI, "loginPowerBI");
            this.loginPowerBI.Commit += new System.EventHandler<AeroWizard.WizardPageConfirmEventArgs>(this.loginPowerBI_Commit);
            // 
            // lbl_credentials
            // 
            resources.ApplyResources(this.lbl_credentials, "lbl_credentials");
            this.lbl_credentials.Name = "lbl_credentials";
            this.lbl_credentials.Click += new System.EventHandler(this.lbl_credentials_Click);
            // 
            // lblPasswordPwBI
            // 
            resources.ApplyResources(this.lblPasswordPwBI, "lblPasswordPwBI");
            this.lblPasswordPwBI.Name = "lblPasswordPwBI";
            // 
            // lblUserPwBI
            // 
            resources.ApplyResources(this.lblUserPwBI, "lblUserPwBI");
            this.lblUserPwBI.Name = "lblUserPwBI";
            // 
            // txtPasswprdPwBI
            // 
            resources.ApplyResources(this.txtPasswprdPwBI, "txtPasswprdPwBI");
            this.txtPasswprdPwBI.Name = "txtPasswprdPwBI";
            // 
            // txtUsuarioPwBI
            // 
            resources.ApplyResources(this.txtUsuarioPwBI, "txtUsuarioPwBI");
            this.txtUsuarioPwBI.Name = "txtUsuarioPwBI";
            // 
            // lblLoginPowerBI
            // 
            resources.ApplyResources(this.lblLoginPowerBI, "lblLoginPowerBI");
            this.lblLoginPowerBI.Name = "lblLoginPowerBI";
            // 
            // GetClientID
            // 
            this.GetClientID.Controls.Add(this.txtTenantID);
            this.GetClientID.Controls.Add(this.lblTenantID);
            this.GetClientID.Controls.Add(this.label4);
            this.GetClientID.Controls.Add(this.lnkHelpAzure);
            this.GetClientID.Controls.Add(this.label3);
            this.GetClientID.Controls.Add(this.lbl_LinkAzure);
            this.GetClientID.Controls.Add(this.lbl_appcredentials);
            this.GetClientID.Controls.Add(this.lblLinkPowerBI);
            this.GetClientID.Controls.Add(this.label5);
            this.GetClientID.Controls.Add(this.lblHelpPowerBI);
            this.GetClientID.Controls.Add(this.txtClientSecret);
            this.GetClientID.Controls.Add(this.lblClientSecret);
            this.GetClientID.Controls.Add(this.lnkHelp);
            this.GetClientID.Controls.Add(this.txtClientID);
            this.GetClientID.Controls.Add(this.lnkApiPowerBi);
            this.GetClientID.Controls.Add(this.lblClientID);
            this.GetClientID.Controls.Add(this.lblInfoClientID);
            this.GetClientID.Name = "GetClientID";
            resources.ApplyResources(this.GetClientID, "GetClientID");
            // 
            // txtTenantID
            // 
            resources.ApplyResources(this.txtTenantID, "txtTenantID");
            this.txtTenantID.Name = "txtTenantID";
            // 
            // lblTenantID
            // 
            resources.ApplyResources(this.lblTenantID, "lblTenantID");
            this.lblTenantID.Name = "lblTenantID";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lnkHelpAzure
            // 
            resources.ApplyResources(this.lnkHelpAzure, "lnkHelpAzure");
            this.lnkHelpAzure.Name = "lnkHelpAzure";
            this.lnkHelpAzure.TabStop = true;
            this.lnkHelpAzure.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHelpAzure_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lbl_LinkAzure
            // 
            resources.ApplyResources(this.lbl_LinkAzure, "lbl_LinkAzure");
            this.lbl_LinkAzure.Name = "lbl_LinkAzure";
            this.lbl_LinkAzure.TabStop = true;
            this.lbl_LinkAzure.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbl_LinkAzure_LinkClicked);
            // 
            // lbl_appcredentials
            // 
            resources.ApplyResources(this.lbl_appcredentials, "lbl_appcredentials");
            this.lbl_appcredentials.Name = "lbl_appcredentials";
            // 
            // lblLinkPowerBI
            // 
            resources.ApplyResources(this.lblLinkPowerBI, "lblLinkPowerBI");
            this.lblLinkPowerBI.Name = "lblLinkPowerBI";
            this.lblLinkPowerBI.Click += new System.EventHandler(this.label6_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lblHelpPowerBI
            // 
            resources.ApplyResources(this.lblHelpPowerBI, "lblHelpPowerBI");
            this.lblHelpPowerBI.Name = "lblHelpPowerBI";
            // 
            // txtClientSecret
            // 
            resources.ApplyResources(this.txtClientSecret, "txtClientSecret");
            this.txtClientSecret.Name = "txtClientSecret";
            // 
            // lblClientSecret
            // 
            resources.ApplyResources(this.lblClientSecret, "lblClientSecret");
            this.lblClientSecret.Name = "lblClientSecret";
            // 
            // lnkHelp
            // 
            resources.ApplyResources(this.lnkHelp, "lnkHelp");
            this.lnkHelp.Name = "lnkHelp";
            this.lnkHelp.TabStop = true;
            this.lnkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // txtClientID
            // 
            resources.ApplyResources(this.txtClientID, "txtClientID");
            this.txtClientID.Name = "txtClientID";
            // 
            // lnkApiPowerBi
            // 
            resources.ApplyResources(this.lnkApiPowerBi, "lnkApiPowerBi");
            this.lnkApiPowerBi.Name = "lnkApiPowerBi";
            this.lnkApiPowerBi.TabStop = true;
            this.lnkApiPowerBi.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkApiPowerBi_LinkClicked);
            // 
            // lblClientID
            // 
            resources.ApplyResources(this.lblClientID, "lblClientID");
            this.lblClientID.Name = "lblClientID";
            this.lblClientID.Click += new System.EventHandler(this.lblClientID_Click);
            // 
            // lblInfoClientID
            // 
            resources.ApplyResources(this.lblInfoClientID, "lblInfoClientID");
            this.lblInfoClientID.Name = "lblInfoClientID";
            this.lblInfoClientID.Click += new System.EventHandler(this.lblInfoClientID_Click);
            // 
            // PublicarPowerBI
            // 
            this.PublicarPowerBI.Controls.Add(this.lblPublicarPageOutput);
            this.PublicarPowerBI.Controls.Add(this.lblInfoProgresbar);
            this.PublicarPowerBI.Controls.Add(this.lblInfoPublicarPowerBI);
            this.PublicarPowerBI.Controls.Add(this.pbrPublicarBI);
            this.PublicarPowerBI.Name = "PublicarPowerBI";
            resources.ApplyResources(this.PublicarPowerBI, "PublicarPowerBI");
            // 
            // lblInfoProgresbar
            // 
            resources.ApplyResources(this.lblInfoProgresbar, "lblInfoProgresbar");
            this.lblInfoProgresbar.Name = "lblInfoProgresbar";
            // 
            // lblInfoPublicarPowerBI
            // 
            resources.ApplyResources(this.lblInfoPublicarPowerBI, "lblInfoPublicarPowerBI");
            this.lblInfoPublicarPowerBI.Name = "lblInfoPublicarPowerBI";
            // 
            // pbrPublicarBI
            // 
            resources.ApplyResources(this.pbrPublicarBI, "pbrPublicarBI");
            this.pbrPublicarBI.Name = "pbrPublicarBI";
            // 
            // Finalizar
            // 
            this.Finalizar.AllowBack = false;
            this.Finalizar.Controls.Add(this.prbLanzandoConector);
            this.Finalizar.Controls.Add(this.lblhoraupdate);
            this.Finalizar.Controls.Add(this.btnlanzarprimerupdate);
            this.Finalizar.Controls.Add(this.lblenhorabuena);
            this.Finalizar.IsFinishPage = true;
            this.Finalizar.Name = "Finalizar";
            resources.ApplyResources(this.Finalizar, "Finalizar");
            // 
            // prbLanzandoConector
            // 
            resources.ApplyResources(this.prbLanzandoConector, "prbLanzandoConector");
            this.prbLanzandoConector.Name = "prbLanzandoConector";
            this.prbLanzandoConector.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // lblhoraupdate
            // 
            resources.ApplyResources(this.lblhoraupdate, "lblhoraupdate");
            this.lblhoraupdate.Name = "lblhoraupdate";
            // 
            // btnlanzarprimerupdate
            // 
            resources.ApplyResources(this.btnlanzarprimerupdate, "btnlanzarprimerupdate");
            this.btnlanzarprimerupdate.Name = "btnlanzarprimerupdate";
            this.btnlanzarprimerupdate.UseVisualStyleBackColor = true;
            // 
            // lblenhorabuena
            // 
            resources.ApplyResources(this.lblenhorabuena, "lblenhorabuena");
            this.lblenhorabuena.Name = "lblenhorabuena";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // TEst2
            // 
            this.TEst2.Controls.Add(this.label2);
            this.TEst2.Name = "TEst2";
            resources.ApplyResources(this.TEst2, "TEst2");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            // 
            // PaginaInicial
            // 
            this.PaginaInicial.Controls.Add(this.richTextBox1);
            this.PaginaInicial.Controls.Add(this.label1);
            this.PaginaInicial.Name = "PaginaInicial";
            resources.ApplyResources(this.PaginaInicial, "PaginaInicial");
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // lblPublicarPageOutput
            // 
            this.lblPublicarPageOutput.BackColor = System.Drawing.Color.White;
            this.lblPublicarPageOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.lblPublicarPageOutput, "lblPublicarPageOutput");
            this.lblPublicarPageOutput.Name = "lblPublicarPageOutput";
            this.lblPublicarPageOutput.ReadOnly = true;
            this.lblPublicarPageOutput.TabStop = false;
            // 
            // ConfigurationWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationWizard";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigurationWizardFormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.InitPage.ResumeLayout(false);
            this.InitPage.PerformLayout();
            this.dowloadConnectorsPage.ResumeLayout(false);
            this.dowloadConnectorsPage.PerformLayout();
            this.schedulerTask.ResumeLayout(false);
            this.schedulerTask.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHoras)).EndInit();
            this.crearUsuarioKiwi.ResumeLayout(false);
            this.crearUsuarioKiwi.PerformLayout();
            this.loginPowerBI.ResumeLayout(false);
            this.loginPowerBI.PerformLayout();
            this.GetClientID.ResumeLayout(false);
            this.GetClientID.PerformLayout();
            this.PublicarPowerBI.ResumeLayout(false);
            this.PublicarPowerBI.PerformLayout();
            this.Finalizar.ResumeLayout(false);
            this.Finalizar.PerformLayout();
            this.TEst2.ResumeLayout(false);
            this.TEst2.PerformLayout();
            this.PaginaInicial.ResumeLayout(false);
            this.PaginaInicial.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    
        public AeroWizard.WizardPage InitPage;
        public System.Windows.Forms.RichTextBox lblInitPageOutput;
        public System.Windows.Forms.Label lblIntro;
        public AeroWizard.WizardPage dowloadConnectorsPage;
        private AeroWizard.WizardPage schedulerTask;
        private System.Windows.Forms.Label lblHoras;
        private System.Windows.Forms.Label lblSchedulerTask;
        public System.Windows.Forms.NumericUpDown nudHoras;
        private System.Windows.Forms.Label lblInfo;
        public System.Windows.Forms.Label lblDescargaCompleta;
        public System.Windows.Forms.Label lblDescargaConectores;
        public System.Windows.Forms.Label lblErrorDescarga;
        public System.Windows.Forms.Label lblErrorScheduler;
        public System.Windows.Forms.Label lblConfirmacionScheduler;
        private WizardPage loginPowerBI;
        private Label lblLoginPowerBI;
        private Label lblPasswordPwBI;
        private Label lblUserPwBI;
        public TextBox txtPasswprdPwBI;
        public TextBox txtUsuarioPwBI;
        private WizardPage GetClientID;
        private Label lblClientID;
        private Label lblInfoClientID;
        public TextBox txtClientID;
        private LinkLabel lnkApiPowerBi;
        private LinkLabel lnkHelp;
        public TextBox txtClientSecret;
        private Label lblClientSecret;
        private WizardPage PublicarPowerBI;
        private WizardPage Finalizar;
        private PictureBox pictureBox1;
        private Label lblWarningTareaProgramada;
        private PictureBox pictureBox2;
        private BindingSource bindingSource1;
        private Label label5;
        private Label lblHelpPowerBI;
        private Label lblLinkPowerBI;
        private Label lblInfoPublicarPowerBI;
        public ProgressBar pbrPublicarBI;
        public Label lblInfoProgresbar;
        public ComboBox cmbAMPM;
        private Label lblenhorabuena;
        private Button button1;
        public Button btnlanzarprimerupdate;
        public Label lbl_credentials;
        public Label lbl_appcredentials;
        private LinkLabel lbl_LinkAzure;
        public Label lblhoraupdate;
        private LinkLabel lnkHelpAzure;
        private Label label3;
        private Label label4;
   
        public ProgressBar prbLanzandoConector;
        public System.ComponentModel.BackgroundWorker backgroundWorker1;
        private WizardPage crearUsuarioKiwi;
        public Label lbl_UserKiwi;
        private Label label7;
        private Label label8;
        public TextBox textBoxPasswordSql;
        public TextBox textBoxUsuarioSql;
        private Label label9;
        public TextBox txtTenantID;
        private Label lblTenantID;
        public System.Windows.Forms.RichTextBox lblPublicarPageOutput;
    }
}
