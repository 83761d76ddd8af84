/*
 * Builds a side-by-side view of affiliation data for the SED, PEN and BOG schemes and stores it in
 * the model passed to ValidarAfiliacion. After a permission check and loading the CAMPOSAFILIACION
 * configuration, it always collects per-scheme statistics and, only when an affiliate code is
 * given, that affiliate's field values per scheme. EjecutarAccion decides for each scheme whether
 * the work runs locally through a delegate, against Motor or another Motor from PensionadoPrc, or
 * goes to a remote API through ClienteApiGALBEDEX. The ValidacionGeneralBD field is released in
 * Dispose.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    public class ValidacionAfiliacionPrc : BasePrc
    {
        #region "Constructores"

        /// <summary>
        /// Created in the constructor and used only to load the CAMPOSAFILIACION configuration; the
        /// per-scheme queries open their own instances.
        /// </summary>
        private ValidacionGeneralBD _validacionGeneralBD;

        public ValidacionAfiliacionPrc(Motor MotorBD) : base(MotorBD)
        {
            _validacionGeneralBD = new ValidacionGeneralBD(Motor);
        }

        /// <summary>
        /// Realiza los procesamientos necesarios para liberar los recursos utilizados por los objetos *BaseBD
        /// </summary>
        /// <param name="disposing">Indica si se puede acceder y liberar objetos administrados distintos de <see cref="ValidacionGeneralBD"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _validacionGeneralBD.Dispose();
            }

            _validacionGeneralBD = null;
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// The configuration list must be loaded before ComparacionAfiliacion runs, because that
        /// method reads the CAMPOSAFILIACION entry from modelo.ValidacionGeneralItemLista and
        /// throws if it is absent.
        /// </summary>
        public void ValidarAfiliacion(ValidarAfiliacion_M modelo)
        {
            Motor.Seguridad.Permiso("ValidacionGeneral", "E");
            var lista = new List<string> { "CAMPOSAFILIACION" };
            modelo.ValidacionGeneralItemLista = _validacionGeneralBD.CargarValidacionGeneralItemLista(lista, null);
            // This array sets the insertion order of both result dictionaries and which scheme
            // keys the model gets.
            var esquemas = new string[] { "SED", "PEN", "BOG" };

            EstadisticasAfiliacion(modelo, esquemas);

            if (modelo.CodAfiliado.HasValue)
            {
                ComparacionAfiliacion(modelo, esquemas);
            }
        }

        private void EstadisticasAfiliacion(ValidarAfiliacion_M modelo, string[] esquemas)
        {
            string apiAction = "api/Util/V1/ValidarAfiliacionEstadisticas";
            // The request is empty because the statistics action ignores it.
            var response = EjecutarAccion(Motor, SeleccionarEstadisticasAfiliacion, new ValidarAfiliacionRequest_M(), apiAction);

            modelo.EstadisticaDic = new Dictionary<string, Tuple<string, string>>();

            foreach (var esquema in esquemas)
            {
                // A scheme missing from the response, such as BOG when no API connection exists,
                // gets an empty pair, so the model always holds one entry per scheme.
                if (response.ContainsKey(esquema))
                {
                    // The "N" format uses the current culture's group separator and decimal
                    // digits, so 1234 may appear as "1,234.00".
                    var afiliadosCantidad = response[esquema].AfiliadosCantidad.ToString("N");

                    var afiliadosUltimos = "";
                    if (response[esquema].UltimosAfiliados != null)
                    {
                        // Each affiliate becomes one line of the form "code: (document) first-name
                        // last-name", joined with CRLF; "#0" drops decimals, so a code of 15 shows
                        // as "15".
                        afiliadosUltimos = String.Join("\r\n", response[esquema].UltimosAfiliados.Select(x => x.CODAFILIADO.ToString("#0") + ": (" + x.NUMERODOCUMENTO + ") " + x.NOMBRE1 + " " + x.APELLIDO1));
                    }


                    modelo.EstadisticaDic.Add(esquema, Tuple.Create(afiliadosCantidad, afiliadosUltimos));
                }
                else
                {
                    modelo.EstadisticaDic.Add(esquema, Tuple.Create("", ""));
                }
            }
        }

        private void ComparacionAfiliacion(ValidarAfiliacion_M modelo, string[] esquemas)
        {
            // Identificador holds comma-separated property names of Afiliado_MFM; Split does not
            // trim, so each name must match a property exactly.
            var camposAfiliacion = modelo.ValidacionGeneralItemLista.FirstOrDefault(x => x.Tipo == "CAMPOSAFILIACION")?.Identificador?.Split(',').ToList();
            if (camposAfiliacion == null || camposAfiliacion.Count == 0) throw new ApplicationException("No se encontró la configuración de los campos de afiliación");
            string apiAction = "api/Util/V1/ValidarAfiliacionComparar";
            var request = new ValidarAfiliacionRequest_M() { CodAfiliado = modelo.CodAfiliado.Value };
            var response = EjecutarAccion(Motor, SeleccionarAfiliacion, request, apiAction);


            // The "TIT" row holds the field names, in the same order as the value rows, since both
            // filter the same property list of Afiliado_MFM.
            modelo.AfiliadoDic = new Dictionary<string, List<string>>
            {
                { "TIT", ObtenerTitulosAfiliado(camposAfiliacion, new Afiliado_MFM()) },
            };

            foreach (var esquema in esquemas)
            {
                if (response.ContainsKey(esquema))
                {
                    // A null Afiliado is replaced by a new instance so the scheme still gets a row
                    // of the same length.
                    modelo.AfiliadoDic.Add(esquema, ObtenerValoresAfiliado(camposAfiliacion, response[esquema].Afiliado ?? new Afiliado_MFM()));
                }
                else
                {
                    modelo.AfiliadoDic.Add(esquema, ObtenerValoresAfiliado(camposAfiliacion, new Afiliado_MFM()));
                }
            }
        }

        /// <summary>
        /// Only the type is used; the instance's values are ignored.
        /// </summary>
        private List<string> ObtenerTitulosAfiliado(List<string> camposAfiliacion, Afiliado_MFM afiliado)
        {
            var tipo = afiliado.GetType();
            return tipo.GetProperties().Where(x => camposAfiliacion.Contains(x.Name)).Select(x => x.Name).ToList();
        }
        private List<string> ObtenerValoresAfiliado(List<string> camposAfiliacion, Afiliado_MFM afiliado)
        {
            var tipo = afiliado.GetType();
            var tipoPropiedaes = tipo.GetProperties().Where(x => camposAfiliacion.Contains(x.Name));
            List<string> respuesta = new List<string>();
            foreach (PropertyInfo propiedad in tipoPropiedaes)
            {
                // An affiliate with CODAFILIADO 0 is treated as not found, so every selected field
                // becomes blank and the row still lines up with the titles.
                if (afiliado.CODAFILIADO == 0)
                {
                    respuesta.Add("");
                }
                else
                {
                    var valor = propiedad.GetValue(afiliado);
                    // Types are matched by full name, so nullable decimals and dates match too;
                    // 1500.75 becomes "1501" and a date becomes "2020-03-01"-style text.
                    if (valor == null) respuesta.Add("");
                    else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DECIMAL"))
                        respuesta.Add(Convert.ToDecimal(valor).ToString("#0"));
                    else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DATETIME")) respuesta.Add(Convert.ToDateTime(valor).ToString("yyyy-MM-dd"));
                    else respuesta.Add(valor.ToString());
                }
            }
            return respuesta;
        }

        public ValidarAfiliacionResponse_M SeleccionarEstadisticasAfiliacion(ValidarAfiliacionRequest_M request, Motor motorPensionados)
        {
            // A null motor falls back to this instance's Motor; the request is not used, and the
            // three most recent affiliates are fetched.
            using (var validacionGeneralBD = new ValidacionGeneralBD(motorPensionados ?? Motor))
            {
                int afiliadosCantidad = validacionGeneralBD.SeleccionarAfiliadosCantidad();
                var ultimosAfiliados = validacionGeneralBD.SeleccionarUltimosAfiliados(3);
                return new ValidarAfiliacionResponse_M() { AfiliadosCantidad = afiliadosCantidad, UltimosAfiliados = ultimosAfiliados };
            }
        }
        public ValidarAfiliacionResponse_M SeleccionarAfiliacion(ValidarAfiliacionRequest_M request, Motor motorPensionados)
        {
            // Same fallback as the statistics action; here request.CodAfiliado selects the
            // affiliate.
            using (var validacionGeneralBD = new ValidacionGeneralBD(motorPensionados ?? Motor))
            {
                Afiliado_MFM afiliado = validacionGeneralBD.SeleccionarAfiliado(request.CodAfiliado);
                return new ValidarAfiliacionResponse_M() { Afiliado = afiliado };
            }
        }

        /// <summary>
        /// Ejecuta segùn las reglas de esquema de pensionados debe seleccionar el esquema y en base al valor un request diferente
        /// </summary>
        private Dictionary<string, ValidarAfiliacionResponse_M> EjecutarAccion(Motor motor, Func<ValidarAfiliacionRequest_M, Motor, ValidarAfiliacionResponse_M> accion, ValidarAfiliacionRequest_M request, string apiAction)
        {
            // For the pensioner scheme, PEN runs locally, SED runs against the external GALBEDEX
            // motor and BOG is fetched from the API only when a connection exists. When UsaBDFOMAG
            // is "S", SED runs locally, PEN runs against the pensioner motor and BOG again needs a
            // connection. Otherwise BOG runs locally, and SED and PEN both come from the API.
            var esquemaPensionado = PensionadoPrc.EsEsquemaPensionado(motor);
            var usaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            Conexion_MH conexion = ClienteApiGALBEDEX.ConexionApi(motor);

            var dic = new Dictionary<string, ValidarAfiliacionResponse_M>();
            if (esquemaPensionado)
            {
                dic.Add("PEN", accion.Invoke(request, null));
                var motorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEXExterno(motor);
                dic.Add("SED", accion.Invoke(request, motorGALBEDEX));
                // The request object is shared and mutated, so the caller's instance keeps this
                // flag value after the call.
                request.UsarMotorPensionados = false;

                if (conexion != null) dic.Add("BOG", ConsumirApi(motor, conexion, request, apiAction));
            }
            else if (usaBDFOMAG == "S")
            {
                dic.Add("SED", accion.Invoke(request, null));
                var motorPensionados = PensionadoPrc.ObtenerMotorPensionados(motor);
                dic.Add("PEN", accion.Invoke(request, motorPensionados));
                request.UsarMotorPensionados = false;

                if (conexion != null) dic.Add("BOG", ConsumirApi(motor, conexion, request, apiAction));
            }
            else
            {
                dic.Add("BOG", accion.Invoke(request, null));

                request.UsarMotorPensionados = false;
                // The flag is switched to true after the SED call, so the PEN call differs from it
                // only in UsarMotorPensionados.
                dic.Add("SED", ConsumirApi(motor, conexion, request, apiAction)); request.UsarMotorPensionados = true;
                dic.Add("PEN", ConsumirApi(motor, conexion, request, apiAction));
            }
            return dic;
        }

        /// <summary>
        /// The async API call runs on a thread-pool thread and the caller blocks until it finishes;
        /// GetResult rethrows any failure from the call, and a null result is returned as is.
        /// </summary>
        private ValidarAfiliacionResponse_M ConsumirApi(Motor motor, Conexion_MH conexion, ValidarAfiliacionRequest_M modelo, string apiAction)
        {
            string apiDorlenexUrl = ConfigurationManager.AppSettings["ApiFMUrl"];

            ValidarAfiliacionResponse_M response = null;
            Task.Run(async () =>
            {
                response = await ClienteApiGALBEDEX.ConsumirApiFM<ValidarAfiliacionResponse_M, ValidarAfiliacionRequest_M>(motor, conexion, MetodosHttpEnum.Post, modelo, apiDorlenexUrl, apiAction, null, "");
            }).GetAwaiter().GetResult();
            return response;
        }
    }
}
