// Stand-in for AeroWizard's WizardPage: one page of the wizard, with the flags that drive the
// wizard's buttons and the Commit and Enter events the installer's pages handle.
using System;
using System.Windows.Forms;

namespace AeroWizard
{
    public class WizardPage : Panel
    {
        private bool allowBack = true, allowNext = true, allowCancel = true, showNext = true, showCancel = true;

        internal WizardControl Owner { get; set; }

        public bool AllowBack { get => allowBack; set { allowBack = value; Owner?.ActualizarBotones(); } }
        public bool AllowNext { get => allowNext; set { allowNext = value; Owner?.ActualizarBotones(); } }
        public bool AllowCancel { get => allowCancel; set { allowCancel = value; Owner?.ActualizarBotones(); } }
        public bool ShowNext { get => showNext; set { showNext = value; Owner?.ActualizarBotones(); } }
        public bool ShowCancel { get => showCancel; set { showCancel = value; Owner?.ActualizarBotones(); } }
        public bool IsFinishPage { get; set; }

        /// <summary>
        /// A suppressed page is skipped when the wizard moves on from the page before it.
        /// </summary>
        public bool Suppress { get; set; }

        /// <summary>
        /// The page that Next leads to; when null, the next page in the wizard's order.
        /// </summary>
        public WizardPage NextPage { get; set; }

        public event EventHandler<WizardPageConfirmEventArgs> Commit;

        /// <summary>
        /// Raised each time the wizard shows this page, not when the focus enters it.
        /// </summary>
        public new event EventHandler Enter;

        public WizardPage()
        {
            Dock = DockStyle.Fill;
            Visible = false;
        }

        internal bool RaiseCommit()
        {
            var args = new WizardPageConfirmEventArgs();
            Commit?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void RaiseEnter() => Enter?.Invoke(this, EventArgs.Empty);
    }

    public class WizardPageConfirmEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public enum WizardClassicStyle
    {
        Automatic
    }
}
