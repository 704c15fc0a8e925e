/*
 * Test helper that opens the configuration wizard on a Windows Forms synchronization context and
 * reaches its private pages, controls and methods through reflection. After each action it pumps
 * the message loop, so handlers run before the test checks the result. A 50 ms timer answers every
 * open message box with Respuesta and keeps the box's text in Mensajes. Tests run one at a time,
 * as the assembly attribute sets, because the open forms and the static _finalPage flag are
 * shared. Dispose stops the timer, sets the flag back and closes the wizard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AeroWizard;
using KiwiInstaller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KiwiInstaller.Tests
{
    /// <summary>
    /// Drives the wizard as a user does: opens it as Program.Main does after its OS check, shows a
    /// page, clicks its buttons and answers the message boxes, keeping their texts.
    /// </summary>
    internal sealed class Asistente : IDisposable
    {
        public ConfigurationWizard Wizard { get; }
        public List<string> Mensajes { get; } = new List<string>();
        public DialogResult Respuesta { get; set; } = DialogResult.Yes;
        /// <summary>
        /// A Windows Forms timer ticks on this thread only while messages are pumped. That happens
        /// in Procesar or inside a message box's own modal loop, which is how a box shown by a
        /// handler gets closed.
        /// </summary>
        private readonly System.Windows.Forms.Timer cerrador = new System.Windows.Forms.Timer { Interval = 50 };

        public Asistente()
        {
            ConfigurationWizard._finalPage = false;
            // Installed before the wizard is built, so that continuations its handlers post run on
            // this thread when Procesar pumps.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Wizard = new ConfigurationWizard();
            cerrador.Tick += (s, e) =>
            {
                foreach (var caja in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The text is read from a private field of the box's form. Setting
                    // DialogResult afterwards closes the modal box.
                    Mensajes.Add((string)caja.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caja));
                    caja.DialogResult = Respuesta;
                }
            };
            cerrador.Start();
            Wizard.Show();
            Procesar();
        }

        public WizardPage Pagina(string nombre) => Campo<WizardPage>(Wizard, nombre);

        public T Control<T>(string nombre) => Campo<T>(Wizard, nombre);

        /// <summary>
        /// The page class that the wizard joined to the page, found through its Commit handler.
        /// </summary>
        public T Logica<T>(string pagina) =>
            ((Delegate)typeof(WizardPage).GetField("Commit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Pagina(pagina)))
                .GetInvocationList().Select(d => d.Target).OfType<T>().Single();

        public void Poner(object objeto, string campo, object valor) =>
            objeto.GetType().GetField(campo, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(objeto, valor);

        public void Llamar(object objeto, string metodo, params object[] argumentos)
        {
            objeto.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objeto, argumentos);
            Procesar();
        }

        public static T Campo<T>(object objeto, string nombre) =>
            (T)objeto.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(objeto);

        /// <summary>
        /// Shows the page as the wizard shows it when Next leads to it.
        /// </summary>
        public void IrA(string pagina)
        {
            typeof(WizardControl).GetMethod("Mostrar", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Wizard.wizardControl, new object[] { Pagina(pagina) });
            Procesar();
        }

        public WizardPage PaginaVisible => Wizard.wizardControl.Pages.Single(p => p.Visible);

        public Button Boton(string texto) => Todos(Wizard.wizardControl).OfType<Button>().Single(b => b.Text == texto);

        /// <summary>
        /// Clicks Next (Siguiente or Finalizar) and lets the page's step run to its end.
        /// </summary>
        public void Siguiente()
        {
            Todos(Wizard.wizardControl).OfType<Button>().Single(b => b.Text == "Siguiente" || b.Text == "Finalizar").PerformClick();
            Procesar();
        }

        /// <summary>
        /// Always pumps at least 10 rounds of about 10 ms. With a condition it keeps going until
        /// that condition holds or the time runs out, which returns without error, so callers must
        /// check again.
        /// </summary>
        public void Procesar(Func<bool> hasta = null, int milisegundos = 20000)
        {
            var fin = DateTime.Now.AddMilliseconds(milisegundos);
            for (int i = 0; i < 10 || (hasta != null && !hasta() && DateTime.Now < fin); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static IEnumerable<Control> Todos(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Todos(c)));

        public void Dispose()
        {
            cerrador.Stop();
            ConfigurationWizard._finalPage = true;
            // Close runs only if the wizard is still open, and the final Procesar lets the
            // messages queued by closing run.
            if (!Wizard.IsDisposed)
                Wizard.Close();
            Wizard.Dispose();
            Procesar();
        }
    }
}
