// Stand-in for AeroWizard's WizardControl: shows one page at a time under its title, with the
// Back, Next and Cancel buttons that move through the pages.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AeroWizard
{
    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Label titulo = new Label { Dock = DockStyle.Top, Height = 40, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f), Padding = new Padding(12, 8, 0, 0) };
        private readonly Panel contenido = new Panel { Dock = DockStyle.Fill };
        private readonly Panel pie = new Panel { Dock = DockStyle.Bottom, Height = 44 };
        private readonly Button atras = new Button { Text = "Atrás", Size = new Size(90, 26) };
        private readonly Button siguiente = new Button { Text = "Siguiente", Size = new Size(90, 26) };
        private readonly Button cancelar = new Button { Text = "Cancelar", Size = new Size(90, 26) };
        private readonly Stack<WizardPage> anteriores = new Stack<WizardPage>();
        private WizardPage actual;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            pie.Controls.AddRange(new Control[] { atras, siguiente, cancelar });
            pie.Resize += (s, e) =>
            {
                cancelar.Location = new Point(pie.Width - 102, 9);
                siguiente.Location = new Point(pie.Width - 200, 9);
                atras.Location = new Point(pie.Width - 298, 9);
            };
            Controls.Add(contenido);
            Controls.Add(pie);
            Controls.Add(titulo);
            atras.Click += (s, e) => Mostrar(anteriores.Pop());
            siguiente.Click += (s, e) => Siguiente();
            cancelar.Click += (s, e) => FindForm()?.Close();
        }

        /// <summary>
        /// Only stored in this stub, with nothing on screen depending on it, whereas in AeroWizard
        /// this property chooses the style the wizard is drawn in.
        /// </summary>
        public WizardClassicStyle ClassicStyle { get; set; }

        public WizardPageCollection Pages { get; }

        public event EventHandler SelectedPageChanged;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            if (Pages.Count > 0)
                Mostrar(Pages[0]);
        }

        private void Siguiente()
        {
            var pagina = actual;
            if (!pagina.RaiseCommit() || actual != pagina)
                return;
            if (pagina.IsFinishPage)
            {
                FindForm()?.Close();
                return;
            }
            var destino = pagina.NextPage;
            for (int i = Pages.IndexOf(pagina) + 1; destino == null && i < Pages.Count; i++)
            {
                if (!Pages[i].Suppress)
                    destino = Pages[i];
            }
            if (destino == null)
                return;
            anteriores.Push(pagina);
            Mostrar(destino);
        }

        private void Mostrar(WizardPage pagina)
        {
            if (actual != null)
                actual.Visible = false;
            actual = pagina;
            titulo.Text = pagina.Text;
            pagina.Visible = true;
            ActualizarBotones();
            pagina.RaiseEnter();
            SelectedPageChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void ActualizarBotones()
        {
            if (actual == null)
                return;
            atras.Enabled = actual.AllowBack && anteriores.Count > 0;
            siguiente.Enabled = actual.AllowNext;
            siguiente.Visible = actual.ShowNext;
            siguiente.Text = actual.IsFinishPage ? "Finalizar" : "Siguiente";
            cancelar.Enabled = actual.AllowCancel;
            cancelar.Visible = actual.ShowCancel;
        }

        public class WizardPageCollection : Collection<WizardPage>
        {
            private readonly WizardControl owner;

            internal WizardPageCollection(WizardControl owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, WizardPage item)
            {
                base.InsertItem(index, item);
                item.Owner = owner;
                owner.contenido.Controls.Add(item);
            }
        }
    }
}
