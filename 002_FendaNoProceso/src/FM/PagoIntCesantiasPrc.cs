/*
 * Turns user selections into queued background jobs for the interest stage of a schedule:
 * assigning records to it, removing them, settling them, paying, consulting and settling a single
 * employee's balance. Most entry points first check a role through UsuarioBD, then dispatch on
 * tipo, where "PER" means hyphen-separated person records and "ENT" means numeric entity codes.
 * Person paths validate every record before calling CronogramaPrc, which marks the selection
 * directly (for removal, that call is the whole action). Each job is a ProcesoFM, naming a
 * processing class plus positional typed parameters, serialized to JSON and stored through
 * ProcesoPrc.InsertarPFM.
 */
using Dapper;
using FendaNo.BD;
using FendaNo.Proceso.AH;
using Newtonsoft.Json;
using FendaNo.BD.AH;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ClosedXML.Excel;
using System.Data.Common;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Public methods that take tipo reject any value other than "PER" or "ENT", and the comparison
    /// is case-sensitive, so "per" is refused.
    /// </summary>
    public class PagoIntCesantiasPrc : BasePrc
    {
        private readonly AH.ProcesoPrc _procesoPrc;
        private readonly CronogramaPrc _cronogramaPrc;
        /// <summary>
        /// Each person record must split into exactly this many parts: index 0 is CodAsignado, 1 is
        /// the numeric state, 2 is an employee identifier used only in error messages, and 3 is
        /// CodEntidad. For example, "120-&lt;estado&gt;-&lt;empleado&gt;-45" yields CodAsignado 120
        /// and CodEntidad 45.
        /// </summary>
        private readonly int _cantidadCamposIntCesantias;
        private readonly UsuarioBD _usuarioBD;

        /// <summary>
        /// All three helpers receive the same Motor, which also supplies Motor.Usuario for the role
        /// checks.
        /// </summary>
        public PagoIntCesantiasPrc(Motor motor) : base(motor)
        {
            _procesoPrc = new AH.ProcesoPrc(motor);
            _cronogramaPrc = new CronogramaPrc(motor);
            _usuarioBD = new UsuarioBD(motor);
            _cantidadCamposIntCesantias = 4;
        }

        #region Intereses de Cesantias

        /// <summary>
        /// The role check runs before the tipo is examined, so a user without the role gets the
        /// permission error even when tipo is invalid.
        /// </summary>
        public async Task AsignarIntCesantias(string codCronogramaTexto, IEnumerable<string> lista, string tipo, decimal periodo)
        {
            bool tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "AsignarCronogramaIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = AsignarCronogramaIntCesan");
            if (tipo == "PER")
                await AsignarIntCesantiasPersona(codCronogramaTexto, lista, periodo);
            else if (tipo == "ENT")
                await AsignarIntCesantiasEntidad(codCronogramaTexto, lista, periodo);
            else
                throw new ApplicationException("Tipo desconocido. Valor: " + tipo);
        }

        /// <summary>
        /// Validates and converts the whole list before any call to CronogramaPrc, so one bad
        /// record throws before anything is marked or queued.
        /// </summary>
        private async Task AsignarIntCesantiasPersona(string codCronogramaTexto, IEnumerable<string> lista, decimal periodo)
        {
            List<IntCesantiasSeleccionado> listaSeleccionados = new List<IntCesantiasSeleccionado>();
            string[] datos;
            foreach (var item in lista)
            {
                // Splitting on every hyphen means a field that itself contains a hyphen, such as a
                // negative number, produces extra parts and fails the count check.
                datos = item.Split("-");
                if (datos.Length != _cantidadCamposIntCesantias)
                    throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios");
                // Only the Liquidado and Pendiente states may be assigned. A non-numeric state
                // makes Convert.ToDecimal throw a FormatException before this message can be
                // built.
                if (Convert.ToDecimal(datos[1]) != (decimal)EnumEstadoAsignado.Liquidado && Convert.ToDecimal(datos[1]) != (decimal)EnumEstadoAsignado.Pendiente)
                    throw new ApplicationException($"Error al procesar el registro del empleado {datos[2]}: No tiene un estado que le permita ser asignado a un cronograma. Estado actual: {(EnumEstadoAsignado)Convert.ToDecimal(datos[1])}");
                listaSeleccionados.Add(new IntCesantiasSeleccionado
                {
                    CodEntidad = Convert.ToDecimal(datos[3]),
                    CodAsignado = Convert.ToDecimal(datos[0])
                });
            }
            // The selected records are marked on the schedule first; the queued job below carries
            // no record list, only the tipo, schedule code and period.
            await _cronogramaPrc.MarcarParaAsignarIntCesantiasAPIAsync(codCronogramaTexto,listaSeleccionados);

            // Parameter layout for assignment: 0 is the tipo, 1 is the schedule code, 2 is the
            // period, 3 is the entity list. The list is left empty for persons and filled by the
            // entity path.
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "PER" });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = codCronogramaTexto });
            // The "#0" format prints a whole number, rounding any fraction; a periodo of 2023.6
            // becomes "2024".
            parametros.Add(new ProcesoFMParametro { Posicion = 2, Tipo = "N", Valor = periodo.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 3, Tipo = "C", Valor = "" });
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "AsignarIntCesantiasPrc" };
            // PROCESO gets a readable label with the arguments. PARAMXML receives the JSON text
            // produced by JsonConvert, which holds Clase and the parameters.
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"AsignarIntCesantiasPersona({codCronogramaTexto}, {periodo})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Entity assignment does no marking. The codes travel only inside the job, so ["12","7"]
        /// becomes parameter 3 "12,7".
        /// </summary>
        private async Task AsignarIntCesantiasEntidad(string codCronogramaTexto, IEnumerable<string> lista, decimal periodo)
        {
            List<decimal> listaEntidades = new List<decimal>();
            foreach (var item in lista)
            {
                // Each item must pass Util.ValidarNumero before conversion; the first failure
                // throws and nothing is queued.
                if (!Util.ValidarNumero(item))
                    throw new ApplicationException("Error al procesar el registro " + item + ": El código de la entidad no es válido");
                listaEntidades.Add(Convert.ToDecimal(item));
            }
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "ENT" });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = codCronogramaTexto });
            parametros.Add(new ProcesoFMParametro { Posicion = 2, Tipo = "N", Valor = periodo.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 3, Tipo = "C", Valor = String.Join(",", listaEntidades)});
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "AsignarIntCesantiasPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"AsignarIntCesantiasEntidad({codCronogramaTexto}, {periodo}, Entidades: {String.Join(",", listaEntidades)})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }        

        /// <summary>
        /// Removal uses the same role as assignment. The person path ignores periodo, while the
        /// entity path passes it into the job.
        /// </summary>
        public async Task RemoverIntCesantias(IEnumerable<string> lista, string tipo, decimal periodo)
        {
            bool tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "AsignarCronogramaIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = AsignarCronogramaIntCesan");
            if (tipo == "PER")
                await RemoverIntCesantiasPersona(lista);
            else if (tipo == "ENT")
                await RemoverIntCesantiasEntidad(lista, periodo);
            else
                throw new ApplicationException("Tipo desconocido. Valor: " + tipo);
        }

        /// <summary>
        /// Public and without its own role check, so callers that invoke it directly skip the
        /// permission test. Unlike assignment, it does not check the state field (index 1); only
        /// the part count is validated.
        /// </summary>
        public async Task RemoverIntCesantiasPersona(IEnumerable<string> lista)
        {
         var listaSeleccionados = new List<IntCesantiasSeleccionado>();
            foreach (var item in lista)
            {
                var datos = item.Split("-");
                if (datos.Length != _cantidadCamposIntCesantias)
                    throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios");
                listaSeleccionados.Add(new IntCesantiasSeleccionado
                {
                    CodEntidad = Convert.ToDecimal(datos[3]),
                    CodAsignado = Convert.ToDecimal(datos[0])
                });
            }
            // Removal for persons goes straight through CronogramaPrc; no background job is
            // inserted.
            await _cronogramaPrc.RemoverCronogramaIntCesantiasAPIAsync(listaSeleccionados);
        }

        private async Task RemoverIntCesantiasEntidad(IEnumerable<string> lista, decimal periodo)
        {
            List<decimal> listaEntidades = new List<decimal>();
            foreach (var item in lista)
            {
                if (!Util.ValidarNumero(item))
                    throw new ApplicationException("Error al procesar el registro " + item + ": El código de la entidad no es válido");
                listaEntidades.Add(Convert.ToDecimal(item));
            }
            // This layout differs from the other jobs: there is no tipo, position 0 is the period
            // and position 1 is the comma-joined entity codes.
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "N", Valor = periodo.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = String.Join(",", listaEntidades) });
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "RemoverIntCesantiasPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"RemoverIntCesantiasEntidad({periodo}, Entidades: {String.Join(",", listaEntidades)})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Settling requires the SustanciarIntCesan role rather than the assignment role.
        /// </summary>
        public async Task LiquidarIntCesantias(IEnumerable<string> lista, string tipo, decimal periodo)
        {
            bool tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");
            if (tipo == "PER")
                await LiquidarIntCesantiasPersona(lista, periodo);
            else if (tipo == "ENT")
                await LiquidarIntCesantiasEntidad(lista, periodo);
            else
                throw new ApplicationException("Tipo desconocido. Valor: " + tipo);
        }

        /// <summary>
        /// Public and without its own role check. It follows the assignment pattern: validate every
        /// record, mark it, then queue one job.
        /// </summary>
        public async Task LiquidarIntCesantiasPersona(IEnumerable<string> lista, decimal periodo)
        {
            List<IntCesantiasSeleccionado> listaSeleccionados = new List<IntCesantiasSeleccionado>();
            string[] datos;
            foreach (var item in lista)
            {
                datos = item.Split("-");
                if (datos.Length != _cantidadCamposIntCesantias)
                    throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios");
                // Asignado and Liquidado are accepted, so records already in Liquidado can be
                // selected again for settling.
                if (Convert.ToDecimal(datos[1]) != (decimal)EnumEstadoAsignado.Asignado && Convert.ToDecimal(datos[1]) != (decimal)EnumEstadoAsignado.Liquidado)
                    throw new ApplicationException($"Error al procesar el registro del empleado {datos[2]}: No tiene un estado que le permita ser liquidado. Estado actual: {(EnumEstadoAsignado)Convert.ToDecimal(datos[1])}");
                listaSeleccionados.Add(new IntCesantiasSeleccionado
                {
                    CodEntidad = Convert.ToDecimal(datos[3]),
                    CodAsignado = Convert.ToDecimal(datos[0])
                });
            }

            await _cronogramaPrc.MarcarParaLiquidarIntCesantiasAsync(listaSeleccionados);
                        
            // Settlement jobs carry no schedule code: 0 is the tipo, 1 is the period, 2 is the
            // entity list (empty for persons).
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "PER" });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "N", Valor = periodo.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 2, Tipo = "C", Valor = "" });
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "LiquidarIntCesantiasPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"LiquidarIntCesantiasPersona({periodo})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }

        private async Task LiquidarIntCesantiasEntidad(IEnumerable<string> lista, decimal periodo)
        {
            List<decimal> listaEntidades = new List<decimal>();
            foreach (var item in lista)
            {
                if (!Util.ValidarNumero(item))
                    throw new ApplicationException("Error al procesar el registro " + item + ": El código de la entidad no es válido");
                listaEntidades.Add(Convert.ToDecimal(item));
            }
            // Same three-position layout as the person settlement, with position 2 holding the
            // comma-joined codes, for example "12,7".
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "ENT" });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "N", Valor = periodo.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 2, Tipo = "C", Valor = String.Join(",", listaEntidades)});
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "LiquidarIntCesantiasPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"LiquidarIntCesantiasEntidad({periodo}, Entidades: {String.Join(",", listaEntidades)})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// There is no role check and no validation of the schedule code. The job carries that code
        /// as its single parameter, under Clase "PagoPrestacionPrc".
        /// </summary>
        public async Task PagoIntCesantias(PagoViewModel pago)
        {

            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoPrestacionPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = "PagoPrestacion(" + pago.CodCronogramaTexto + ")",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Reads the schedule synchronously and refuses to queue a consultation unless it has a
        /// report date.
        /// </summary>
        public async Task ConsultarIntCesantias(PagoViewModel pago)
        {
            var cronograma = _cronogramaPrc.ObtenerCronograma(pago.CodCronogramaTexto);

            if (!cronograma.FECHAREPORTADO.HasValue)
                throw new ApplicationException("No puede consultar un cronograma que no tiene asociada una fecha de reporte");
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
            // Type "F" marks a date parameter, written as eight digits in year, month, day order
            // using the "yyyyMMdd" pattern.
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "F", Valor = cronograma.FECHAREPORTADO.Value.ToString("yyyyMMdd") });
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "ConsultarPagoPrestacionPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = "ConsultarPagoPrestacion(" + pago.CodCronogramaTexto + ")",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Queues the balance settlement for one employee and entity, under the SustanciarIntCesan
        /// role.
        /// </summary>
        public async Task CalcularSaldoyLiquidar(decimal codEmpleado, decimal codEntidad, DateTime periodo, bool fallecido)
        {
            bool tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");

            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");

            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();

            // Only the year of periodo is used; month, day and time are discarded.
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "N", Valor = periodo.Year.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "N", Valor = codEntidad.ToString("#0") });
            // codEmpleado is formatted with "#0", so a fractional value would be rounded to a
            // whole number in the job.
            parametros.Add(new ProcesoFMParametro { Posicion = 2, Tipo = "N", Valor = codEmpleado.ToString("#0") });
            // bool.ToString writes "True" or "False", and this text goes into the job as a
            // character parameter.
            parametros.Add(new ProcesoFMParametro { Posicion = 3, Tipo = "C", Valor = fallecido.ToString() });


            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "LiquidarSaldoIntCesantiaPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"LiquidarSaldoIntCesantiaPrc({codEmpleado})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            await _procesoPrc.InsertarPFM(proceso);

        }

        #endregion

    }
}
