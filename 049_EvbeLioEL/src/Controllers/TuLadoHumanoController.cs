/*
 * Runs an employee salary donation flow in an MVC controller. The GET Index computes one day of
 * the signed-in employee's salary together with the available and already donated amounts, loads
 * the form texts, and may send the employee straight to the thank-you page. The POST Index records
 * the donation and redirects to Agradecimiento, passing a flag and the amount through TempData.
 * Agradecimiento renders only when that flag is present and fills its texts with the employee's
 * name and the amount as currency. CargarTextos caches most label texts in Session and sets the
 * configuration flag that GET Index checks.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;
using System;
using System.Globalization;
using System.Web.Mvc;

namespace EvbeLio.EL.Controllers
{
    public class TuLadoHumanoController : BaseController
    {
        public ActionResult Index()
        {
            EmpleadoDonacionDto modelo = new EmpleadoDonacionDto();
            // Starts at one day of salary; the value ObtenerValorDiasSalario returns for those
            // days is put in both valor and valorxdia.
            modelo.diassalario = 1;
            // The employee code is the certificate user converted to decimal.
            modelo.codempleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            decimal valorSalario, valorSalarioDisponible, valorSalarioDonado;

            valorSalario = 0;
            valorSalarioDisponible = 0;
            valorSalarioDonado = 0;

            using (var prc = new DonacionEmpleadoPrc(this.Motor))
                modelo.valor = modelo.valorxdia = prc.ObtenerValorDiasSalario(modelo.codempleado, modelo.diassalario, out valorSalario, out valorSalarioDisponible, out valorSalarioDonado);
            modelo.valorsalario = valorSalario;
            modelo.salariodisponible = valorSalarioDisponible;
            modelo.salariodonado = valorSalarioDonado;
            // Must run after the amounts are set, because the informative note embeds
            // salariodonado and salariodisponible, and before the check below, because it sets
            // ViewBag.ControlarSoloDonar1Dia.
            CargarTextos(modelo);

            // A case-insensitive match on "S" plus any amount already donated skips the form and
            // shows the thank-you page with the donated total instead.
            if (string.Compare(this.ViewBag.ControlarSoloDonar1Dia as string, "S", true) == 0 && modelo.salariodonado > 0)
            {
                TempData["EL_EMPLEADO_DONO_CORRECTAMENTE"] = true;
                TempData["DONACION_VALOR"] = modelo.salariodonado;
                return Redirect($"{Url.Content("~")}TuLadoHumano/Agradecimiento");
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Index(EmpleadoDonacionDto modelo)
        {
            ActionResult resultado;

            try
            {
                // Texts are loaded first so the form can be shown again with its labels if the
                // insert throws.
                CargarTextos(modelo);

                // These two TempData entries are what Agradecimiento reads after the redirect.
                TempData["EL_EMPLEADO_DONO_CORRECTAMENTE"] = true;
                TempData["DONACION_VALOR"] = modelo.valor;
                using (var prc = new DonacionEmpleadoPrc(this.Motor))
                    prc.Insertar(Convert.ToDecimal(Motor.Certificado.Usuario), modelo.valor, modelo.diassalario, modelo.esvalorlibre);
                resultado = Redirect($"{Url.Content("~")}TuLadoHumano/Agradecimiento");
            }
            catch (ExcepcionGeneral exepcion)
            {
                // Known business errors are shown as messages and the form is returned with the
                // posted values.
                MostrarMensajes(exepcion);
                resultado = View(modelo);
            }
            catch (Exception excepcion)
            {
                // Any other exception is passed to UtilHGPrc.EventoCatch with the "EL" and
                // "TuLadoHumano" tags and wrapped in an ExcepcionGeneral, so MostrarMensajes shows
                // it the same way.
                var general = new ExcepcionGeneral();
                general.Agregar(UtilHGPrc.EventoCatch(this.Motor, excepcion, "EL", "TuLadoHumano"), null, ExcepcionTipo.Excepcion);
                MostrarMensajes(general);
                resultado = View(modelo);
            }

            return resultado;
        }

        public ActionResult Agradecimiento()
        {
            ActionResult resultado;

            // With no flag in TempData the page redirects to Default.aspx instead of showing the
            // thank-you text.
            if (TempData["EL_EMPLEADO_DONO_CORRECTAMENTE"] == null)
                resultado = Redirect($"{Url.Content("~")}Default.aspx");
            else
            {
                string empleadoNombre = string.Empty;
                // The stored amount is formatted as currency in the current culture.
                string valor = Convert.ToDecimal(TempData["DONACION_VALOR"].ToString()).ToString("C");
                using (EmpleadoBD nomina = new EmpleadoBD(this.Motor))
                {
                    // esConsultaHumanoEL is set before Seleccionar runs.
                    nomina.esConsultaHumanoEL = true;
                    nomina.Seleccionar(Convert.ToDecimal(Motor.Certificado.Usuario));
                    if (nomina.DataSource.Rows.Count > 0)
                    {
                        var empleado = (EmpleadoDs.Empleado_TPPRow)nomina.DataSource.Rows[0];
                        empleadoNombre = empleado.Nombre1;
                        // The second name and second surname are optional; for example "JUAN",
                        // null, "PEREZ", "GOMEZ" gives "JUAN PEREZ GOMEZ".
                        empleadoNombre += empleado.IsNombre2Null() ? string.Empty : $" {empleado.Nombre2}";
                        empleadoNombre += $" {empleado.Apellido1}";
                        empleadoNombre += empleado.IsApellido2Null() ? string.Empty : $" {empleado.Apellido2}";
                    }
                }
                // Lowercasing first lets ToTitleCase turn "JUAN PEREZ GOMEZ" into "Juan Perez
                // Gomez"; if no row is found the name stays empty.
                empleadoNombre = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(empleadoNombre.ToLower());

                // These labels are read on every call rather than from Session, because @NOMBRE
                // and @VALOR differ for each request.
                ViewBag.FormularioTitulo = ((string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioFinTitulo")}", string.Empty))
                                                .Replace("@NOMBRE", empleadoNombre)
                                                .Replace("@VALOR", valor);
                ViewBag.FormularioMensaje = ((string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioFinMensaje")}", string.Empty))
                                                .Replace("@NOMBRE", empleadoNombre)
                                                .Replace("@VALOR", valor);

                resultado = View();
            }

            return resultado;
        }

        #region metodo privado
        private void CargarTextos(EmpleadoDonacionDto modelo)
        {
            // Each label is read from Session; on first use it is read from ETIQUETA_TH by
            // CODETIQUETA and stored, and the assignment expression also supplies the ViewBag
            // value.
            ViewBag.FormularioTitulo = Session["ELDonacion_FormularioTitulo"] != null ? Session["ELDonacion_FormularioTitulo"].ToString() : Session["ELDonacion_FormularioTitulo"] = (string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioTitulo")}", string.Empty);

            ViewBag.FormularioMensaje = Session["ELDonacion_FormularioMensaje"] != null ? Session["ELDonacion_FormularioMensaje"].ToString() : Session["ELDonacion_FormularioMensaje"] = (string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioMensaje")}", string.Empty);

            ViewBag.FormularioMensajeValor = Session["ELDonacion_FormularioMensajeValor"] != null ? Session["ELDonacion_FormularioMensajeValor"].ToString() : Session["ELDonacion_FormularioMensajeValor"] = (string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioMensajeValor")}", string.Empty);

            ViewBag.FormularioMensajeValorManual = Session["ELDonacion_FormularioMensajeValorManual"] != null ? Session["ELDonacion_FormularioMensajeValorManual"].ToString() : Session["ELDonacion_FormularioMensajeValorManual"] = (string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioMensajeValorManual")}", string.Empty);

            // Not cached, because it embeds the current donated and available amounts, each shown
            // as " COP " followed by the culture's currency format.
            ViewBag.FormularioNotaInformativa = ((string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioNotaInformativa")}", string.Empty))
                                                .Replace("@VALORDONADO", $" {"COP"} {modelo.salariodonado.ToString("C")}")
                                                .Replace("@VALORDISPONIBLE", $" {"COP"} {modelo.salariodisponible.ToString("C")}");

            // Unlike the other labels, this read passes a confirmation question as the fallback
            // text instead of an empty string.
            ViewBag.ELDonacion_FormularioMensajeConfirmacion = Session["ELDonacion_FormularioMensajeConfirmacion"] != null ? Session["ELDonacion_FormularioMensajeConfirmacion"].ToString() : Session["ELDonacion_FormularioMensajeConfirmacion"] = (string)Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", $"{"CODETIQUETA"}={Motor.Sql.Cadena("ELDonacion_FormularioMensajeConfirmacion")}", "¿Está seguro y desea continuar?");

            // Read on every call, with "S" passed as the fallback, and never stored in Session.
            ViewBag.ControlarSoloDonar1Dia = Motor.LeerConfiguracion(6246, "S");
        }
        #endregion
    }
}
