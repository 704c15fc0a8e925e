/*
 * Tests the page that creates the Kiwi SQL login with an administrator's credentials. It covers
 * success with the areas readable, a single login after a second run, a warning that reopens the
 * fields on wrong credentials, and no success when a login without rights is given. PublicarTests
 * reuses Crear.
 */
using System;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class UsuarioKiwiTests
    {
        public UsuarioKiwiTests()
        {
            Servicios.Ajustes();
            // Two areas, which must be read back after the login is created.
            Servicios.TablasSage("Ventas", "Almacen");
        }

        /// <summary>
        /// Opens the page, types the SQL user and password, and presses Next.
        /// </summary>
        internal static void Crear(Asistente asistente, string usuario, string clave)
        {
            asistente.IrA("crearUsuarioKiwi");
            asistente.Wizard.textBoxUsuarioSql.Text = usuario;
            asistente.Wizard.textBoxPasswordSql.Text = clave;
            asistente.Siguiente();
        }

        [Fact]
        public void ConElAdministradorSeCreaUnSoloLoginKiwiQueLeeLasAreas()
        {
            using (var asistente = new Asistente())
            {
                Crear(asistente, Servicios.Administrador.UserID, Servicios.Administrador.Password);
                Assert.Empty(asistente.Mensajes);
                Assert.True(asistente.Wizard.lbl_UserKiwi.Visible);
                // The areas read through DataAccess.Kiwi must match the constructor's rows, in the
                // order they were inserted.
                Assert.Equal(new object[] { "Ventas", "Almacen" }, new DataAccess.Kiwi().SQL1Col("select sysPowerBIArea from lsysPowerBIAreas"));

                // Running the creation again must not add a second Kiwi principal, as the count on
                // the server shows.
                Crear(asistente, Servicios.Administrador.UserID, Servicios.Administrador.Password);
                Assert.Equal(1, Convert.ToInt32(Servicios.Sql("SELECT COUNT(*) FROM sys.server_principals WHERE name = @nombre", ("@nombre", "Kiwi"))));
            }
        }

        [Fact]
        public void ConCredencialesErroneasSeAvisaYLosCamposSeAbrenDeNuevo()
        {
            using (var asistente = new Asistente())
            {
                Crear(asistente, Servicios.Administrador.UserID, "no es la clave");
                Assert.Equal(new[] { "Por favor, asegúrese de poner correctamente los credenciales del administrador de SQL." }, asistente.Mensajes);
                Assert.True(asistente.Wizard.textBoxPasswordSql.Enabled && !asistente.Wizard.textBoxPasswordSql.ReadOnly);
                Assert.False(asistente.Wizard.lbl_UserKiwi.Visible);
                Assert.Same(asistente.Pagina("crearUsuarioKiwi"), asistente.PaginaVisible);
                Assert.True(asistente.Boton("Cancelar").Enabled);

                // With the right password, the same page goes on to success.
                asistente.Wizard.textBoxPasswordSql.Text = Servicios.Administrador.Password;
                asistente.Siguiente();
                Assert.True(asistente.Wizard.lbl_UserKiwi.Visible);
            }
        }

        [Fact]
        public void UnLoginSinPermisosTrasElAdministradorNoDaElUsuarioPorCreado()
        {
            using (var asistente = new Asistente())
            {
                Crear(asistente, Servicios.Administrador.UserID, Servicios.Administrador.Password);
                Assert.True(asistente.Boton("Siguiente").Visible);

                // Using the Kiwi login itself, with a new random password, must fail: Next stays
                // hidden, Cancel stays enabled and the page does not change.
                Crear(asistente, "Kiwi", Clases.Utils.GenerarContraseña());
                Assert.False(asistente.Boton("Siguiente").Visible);
                Assert.True(asistente.Boton("Cancelar").Enabled);
                Assert.Same(asistente.Pagina("crearUsuarioKiwi"), asistente.PaginaVisible);
            }
        }
    }
}
