/*
 * Hosts a remote desktop session under a toolbar holding the card button, the card text and the
 * scale weight. The view model's Enable flag gates the toolbar and becomes true when the session
 * reports it is connected, and its Title becomes the caption. The card reader and the scale are
 * opened at Load, and the session settings come from sysPubValue. The weight handler is unhooked
 * when the form closes.
 */
using System;
using System.Windows.Forms;
using TelveLia.Toolkits;
using TelveLia.ViewModel;

namespace TelveLia
{
    /// <summary>
    /// 主窗体：打开远程桌面会话，读取身份证并上传，显示称重。Touches no WPF type.
    /// </summary>
    public class frmMain : Form
    {
        MainViewModel viewModel = new MainViewModel();
        AxMSTSCLib.AxMsRdpClient rdpClient = new AxMSTSCLib.AxMsRdpClient();
        Panel toolPanel = new Panel();
        Button btnReadCard = new Button();
        Label lblCard = new Label();
        Label lblWeight = new Label();
        CardHelper cardHelper;
        WeightHelper weightHelper = new WeightHelper();

        public frmMain()
        {
            Width = 800;
            Height = 600;
            rdpClient.Dock = DockStyle.Fill;
            toolPanel.Dock = DockStyle.Top;
            toolPanel.Height = 60;
            btnReadCard.Text = "读取身份证";
            btnReadCard.SetBounds(8, 8, 100, 30);
            btnReadCard.Click += btnReadCard_Click;
            lblCard.SetBounds(116, 8, 480, 48);
            lblWeight.SetBounds(600, 8, 180, 48);
            toolPanel.Controls.AddRange(new Control[] { btnReadCard, lblCard, lblWeight });
            Controls.Add(rdpClient);
            // Docking runs from the last added control to the first, so toolPanel takes the top 60
            // pixels and rdpClient fills what remains.
            Controls.Add(toolPanel);

            // The view follows the view model's change notifications.
            viewModel.PropertyChanged += (sender, e) =>
            {
                Text = viewModel.Title;
                toolPanel.Enabled = viewModel.Enable;
            };
            // Read once here because the handler above runs only on later change notifications.
            toolPanel.Enabled = viewModel.Enable;
            viewModel.Title = sysPubValue.CompanyName;
            Load += frmMain_Load;
            // Unhooking at closing stops further weight readings from reaching BeginInvoke on a
            // form that is going away.
            FormClosing += (sender, e) => weightHelper.WeightChange -= weightHelper_WeightChange;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            cardHelper = new CardHelper();
            weightHelper.WeightChange += weightHelper_WeightChange;
            weightHelper.BeginReader();

            rdpClient.Server = sysPubValue.ServerIP;
            rdpClient.Port = sysPubValue.ServerPort;
            rdpClient.Domain = sysPubValue.ServerDomain;
            rdpClient.UserName = sysPubValue.ServerName;
            rdpClient.Password = sysPubValue.ServerPass;
            rdpClient.StartProgram = sysPubValue.ExePath;
            // drive: the local printers are redirected into the session; thinprint prints through
            // the session's own printer.
            rdpClient.RedirectPrinters = sysPubValue.PrintModel == MessageModel.PrintModel.drive;
            // Enable reaches toolPanel.Enabled through the constructor's handler, so the card
            // button works only once the session reports it is connected.
            rdpClient.OnConnected += (s, args) => viewModel.Enable = true;
            rdpClient.Connect();
        }

        private void btnReadCard_Click(object sender, EventArgs e)
        {
            Card2.PERSONINFOW person = cardHelper.GetPersonMsg();
            // An empty birthday is taken as a failed read, and the reader's message is shown in
            // place of the person.
            if (string.IsNullOrEmpty(person.birthday))
            {
                lblCard.Text = cardHelper.ResultMessage;
                return;
            }
            lblCard.Text = person.name + " " + person.sex + " " + person.nation + " " + person.birthday + " " + person.cardId
                + "\r\n" + person.address + " " + person.police + " " + person.validStart + " 至 " + person.validEnd;
        }

        private void weightHelper_WeightChange(ReaderWeightArgs args)
        {
            // The event may arrive off the UI thread; BeginInvoke queues the label update on the
            // form's thread without making the caller wait.
            BeginInvoke((Action)(() => lblWeight.Text = "重量：" + args.NewWeight + "\r\n上次：" + args.OldWeight));
        }
    }
}
