/*
 * Reads and updates work-order benefit data: it trims fund-history periods around a configured set
 * of fund codes, counts days worked up to a cut date, checks and stores beneficiary and
 * capacity-loss percentages, builds filter and assignment lists, and moves a benefit into or out
 * of the payment schedule. Most public methods check a permission or read a configuration value
 * through Motor, then hand the work to _prestacionOTBD. Configured state lists come from
 * ConfiguracionOtrosTramites and ObtenerListaDecimal, which turn a comma-separated alias value
 * into decimals. ObtenerCantidadDias writes its trace to the shared _sw writer, and the payment
 * methods check the benefit and beneficiary states before MoverASiguientePasoPagoOT runs.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.PE;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using HistoriaSalarialOTListas = EvbeLio.PE.Modelo.HistoriaSalarialOTListas;
using PEFiltroReparto = EvbeLio.PE.Modelo.PEFiltroReparto;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Permite actualizar la historia segun listado de codigos de fondo de colpensiones
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        public List<HistoriaOTFondoPrivado_M> CargarHistoriaFondosNormalizadasColpensiones(List<HistoriaOTFondoPrivado_M> lista, DateTime? fechaFinPrestacion = null)
        {
            // The trimming runs only when this setting is "S", which is also its default; any
            // other value returns the input list untouched, in its original order.
            var ParametroCahilanoEnColpensiones = Motor.LeerConfiguracion2("PREOT_CAHILANO_COLPE", "S");
            if (ParametroCahilanoEnColpensiones == "S")
            {
                // With no configured fund codes there is nothing to trim around, so the caller's
                // list comes back as given and is not sorted.
                var codFondoColpensionesLista = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);

                if (!codFondoColpensionesLista.Any())
                {
                    return lista;
                }

                // Only the list built here is returned sorted by start date; the early returns
                // keep the caller's order.
                var listaOrdenada = lista
                    .OrderBy(x => x.FechaIni)
                    .ToList();


                // Periods whose fund code is in the configured set are the reference periods;
                // every other period is cut back so that it does not overlap them.
                var listaFondoCaja = listaOrdenada
                    .Where(x => codFondoColpensionesLista.Contains(x.CodFondoPrivado))
                    .ToList();

                foreach (var fondoPrivado in listaOrdenada)
                {
                    var FECHAINI = fondoPrivado.FechaIni;
                    var FECHAFIN = fondoPrivado.FechaFin;

                    // The cap to fechaFinPrestacion only feeds the trimming below; it is written
                    // back to the period only when an overlap is found and the trimmed range is
                    // still valid.
                    if (fechaFinPrestacion.HasValue && FECHAFIN > fechaFinPrestacion)
                    {
                        FECHAFIN = fechaFinPrestacion.Value;
                    }

                    // A period whose own code matches a reference period's code is never trimmed,
                    // so the reference periods themselves keep their dates.
                    var existeFondoColpensiones = listaFondoCaja
                        .Any(x => x.CodFondoPrivado == fondoPrivado.CodFondoPrivado);

                    if (!existeFondoColpensiones)
                    {
                        //se reemplazan las fechas - se debe consultar con el codigo del fondo de colpensiones
                        var listaFondoColpen = listaFondoCaja
                           .Where(x => x.FechaIni <= FECHAFIN && x.FechaFin >= FECHAINI)
                           .ToList();

                        // Overlap is inclusive at both ends, so a period that ends on the day a
                        // reference period starts still counts as overlapping.
                        if (listaFondoColpen != null && listaFondoColpen.Any())
                        {

                            // Each overlapping reference pushes the start past its end or pulls
                            // the end before its start. Example with day numbers: a period from
                            // day 1 to day 45 and a reference from day 31 to day 60 keeps start
                            // day 1, because it is before day 31. Its end of day 45 is not after
                            // day 60, so it becomes day 30, giving day 1 to day 30.
                            foreach (var fondoCaja in listaFondoColpen)
                            {
                                //las nuevas fechas no se deben cruzar
                                FECHAINI = FECHAINI < fondoCaja.FechaIni ? FECHAINI : fondoCaja.FechaFin.AddDays(1);
                                // A period that reaches past both ends of a reference (day 1 to
                                // day 90 against day 31 to day 60) keeps both of its dates,
                                // because each comparison keeps the original value.
                                FECHAFIN = FECHAFIN > fondoCaja.FechaFin ? FECHAFIN : fondoCaja.FechaIni.AddDays(-1);

                                // When the period lies wholly inside a reference (day 40 to day 50
                                // against day 31 to day 60), the start becomes day 61 and the end
                                // day 30, so the period keeps its old dates. The changed local
                                // values still carry over to the next reference in the loop.
                                if (FECHAINI <= FECHAFIN)
                                {
                                    fondoPrivado.FechaIni = FECHAINI;
                                    fondoPrivado.FechaFin = FECHAFIN;
                                }
                            }
                        }
                    }
                }

                return listaOrdenada;
            }
            else
                return lista;


        }
        /// <summary>
        /// Turns fund-history rows into consolidated labor rows flagged as private-fund periods and
        /// keeps Semanas, which ObtenerCantidadDias uses for the configured fund codes. A null list
        /// gives null.
        /// </summary>
        private List<HistoriaLabConsolidada_MPP> HistoriaFondoAHistoriaLab(List<HistoriaFondoPrivado_M> listaFondoPrivado)
        {

            return listaFondoPrivado?
                 .Select(x =>
                     new HistoriaLabConsolidada_MPP
                     {
                         FECHAINI = x.FechaIni,
                         FECHAFIN = x.FechaFin,
                         EsFondoPrivado = true,
                         CodFondoPrivado = x.CodFondoPrivado,
                         CodPensionFondoPrivado = x.CodPensionFondoPrivado,
                         Semanas = x.Semanas
                     })?.ToList();
        }

        /// <summary>
        /// Adds up the days of each period, sorted by start and limited to fechaCorte, and returns
        /// the whole-number total as a decimal. When generarLog is set, it writes a header, one
        /// detail line per period and a total line to _sw.
        /// </summary>
        public decimal ObtenerCantidadDias(string nombreLista, IEnumerable<HistoriaLabConsolidada_MPP> historiaLista, DateTime fechaCorte, bool generarLog)
        {
            DateTime FECHAFIN;
            int dias;
            var totalDias = 0;

            if (generarLog)
            {
                _sw.WriteLine();
                _sw.WriteLine($"----- {nombreLista} - FechaCorte {fechaCorte:yyyy-MM-dd} -----");
                _sw.WriteLine();
            }


            // A null or empty history returns 0; only the header is logged.
            if (historiaLista != null && historiaLista.Count() > 0)
            {
                var codFondoColpensionesLista = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);

                foreach (var fechaLaboral in historiaLista.OrderBy(x => x.FECHAINI))
                {

                    // An open period (no FECHAFIN) runs to the cut date, and any later end is
                    // pulled back to it.
                    FECHAFIN = fechaLaboral.FECHAFIN ?? fechaCorte;
                    FECHAFIN = FECHAFIN > fechaCorte ? fechaCorte : FECHAFIN;

                    // For a configured fund code the days come from Semanas times 7, with no use
                    // of the dates or absences; Convert.ToInt32 rounds any fraction. Other periods
                    // use the date difference minus the absence days.
                    if (fechaLaboral.CodFondoPrivado.HasValue && codFondoColpensionesLista.Contains(fechaLaboral.CodFondoPrivado.Value))
                        dias = Convert.ToInt32(fechaLaboral.Semanas.GetValueOrDefault(0) * 7);
                    else
                        dias = Fecha.DiferenciaDias(fechaLaboral.FECHAINI, FECHAFIN) -
                                Convert.ToInt32(fechaLaboral.DIASAUSENCIAS ?? 0);



                    // A period that starts after the cut date counts 0, even when it is counted in
                    // weeks, and a negative result from absences is raised to 0. Example: a 30-day
                    // difference with 40 absence days counts 0.
                    dias = fechaLaboral.FECHAINI > fechaCorte
                        ? 0
                        : dias > 0 ? dias : 0;

                    totalDias += dias;

                    if (generarLog)
                        _sw.WriteLine($"DETALLE - FECHAINI: {fechaLaboral.FECHAINI:yyyy-MM-dd}, FECHAFIN: {FECHAFIN: yyyy-MM-dd}, DIAS: {dias}");

                }

                // These extremes feed only the total log line; the maximum end here is not capped
                // to the cut date.
                var FechaIniMinima = historiaLista.Min(x => x.FECHAINI);
                var FechaFinMaxima = historiaLista.Max(x => x.FECHAFIN ?? fechaCorte);
                var totalAusencias = historiaLista.Sum(x => Convert.ToInt32(x.DIASAUSENCIAS ?? 0));

                if (generarLog)
                    _sw.WriteLine($"TOTAL - FECHAINI: {FechaIniMinima:yyyy-MM-dd}, FECHAFIN: {FechaFinMaxima: yyyy-MM-dd}, DIAS: {totalDias}");
            }

            return Convert.ToDecimal(totalDias);
        }

        /// <summary>
        /// Metodo para Actualizar el porcentaje de Pension CPL
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="porcentaje"></param>
        public void ActualizarPensionPCL(decimal codPrestacion, decimal porcentaje)
        {
            // The minimum accepted percentage comes from configuration and defaults to 50.
            decimal valminimo = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPEN_%_CAPLAB", "50"));

            // The value must be above 0 and below 101 and then at least the minimum. With a
            // minimum of 50, the value 45 fails the second check and 100.5 passes both.
            if (porcentaje <= 0 | porcentaje >= 101)
            {
                throw new ApplicationException("El Porcentaje esta fuera de rango, por favor intente nuevamente");
            }
            else
            {
                if (porcentaje < valminimo)
                {
                    throw new ApplicationException(string.Format("El Porcentaje debe superar el {0} %", valminimo));
                }
            }

            _prestacionOTBD.ActualizarPensionPCL(codPrestacion, porcentaje);
        }

        /// <summary>
        /// Metodo para cargar la lista del filtro de prestaciones para Validación Documental
        /// </summary>
        /// <param name="filtro">Filtro de Prestaciones</param>
        public void CargarFiltro(PrestacionOTFiltroViewModel filtro)
        {
            //Valida que el usuario tengo los permisos para el filtro de Orden de pago
            PrestacionPrc.ValidarPermiso(Motor, "ValidarOTDoc", "S");

            //Valido si el usuario tiene el privilegio de Filtro para mostrar lista sin los filtros 
            //Si el usuario tiene algún Permiso, Se activa el filtro
            bool opcionFiltrar;
            // Permiso throws when the user lacks "FiltroOTValDoc". Holding it turns filtering off;
            // lacking it turns filtering on.
            try
            {
                Motor.Seguridad.Permiso("FiltroOTValDoc", "S");
                opcionFiltrar = false;
            }
            catch
            {
                opcionFiltrar = true;
            }

            // Both state lists are comma-separated configured codes that default to "0".
            var estGestionadaTotal = ObtenerListaDecimal(this.Motor, "ESTGES", "0");
            var estCondicionadaTotal = ObtenerListaDecimal(this.Motor, "ESTCON", "0");

            var estadosGestionadas = new List<decimal>();
            // "G" uses the managed states, "C" the conditioned ones and "T" both; any other
            // TipoConsulta passes an empty state list.
            if (filtro.TipoConsulta == "G")
                estadosGestionadas = estGestionadaTotal;
            else if (filtro.TipoConsulta == "C")
                estadosGestionadas = estCondicionadaTotal;
            else if (filtro.TipoConsulta == "T")
            {
                // For "T", the conditioned states are appended to the managed list loaded just
                // above for this call.
                estadosGestionadas = estGestionadaTotal;
                estadosGestionadas.AddRange(estCondicionadaTotal);
            }

            filtro.FiltroLista = _prestacionOTBD.CargarFiltro(filtro, opcionFiltrar, estadosGestionadas);
        }


        /// <summary>
        /// Metodo para obtener el numero de radicado de la orden de trabajo
        /// </summary>
        /// <param name="codPrestacion">Código de la Pestacion</param>
        /// <param name="fecha">Fecha de Pago del Trabajador</param>
        /// <returns></returns>
        public string ObtenerNumeroRadicado(decimal codPrestacion, DateTime fecha)
        {
            // The file number joins the entity's SIGLA, the given date as yyyyMMdd, the procedure
            // type's LETRA and the benefit code with no decimals. Example: SIGLA "XY", LETRA "R"
            // and code 1234 give "XY", then eight date digits, then "R1234".
            using (var prestacionPrc = new PrestacionPrc(this.Motor))
            {
                //Seleccionar la Prestacion
                var prestacion = prestacionPrc.Seleccionar(codPrestacion);

                //Seleccionar la Prestacion OT
                var prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);


                //Seleccionar entidad
                var entidad = _prestacionOTBD.SeleccionarEntidad(prestacion.CODENTIDAD);

                //Seleccionar Tipo de Tramite
                var tipoTramite = _prestacionOTBD.SeleccionarTipoTramite(prestacionOT.CODTIPOTRAMITE);

                //Construir el radicado
                string radicado = entidad.SIGLA + fecha.ToString("yyyyMMdd") + tipoTramite.LETRA;
                // The "#0" format drops the decimal part of the code, so the suffix is digits
                // only.
                radicado += codPrestacion.ToString("#0");

                return radicado;
            }
        }

        /// <summary>
        /// Returns today when it is a business day for calendar 1; otherwise it returns the next
        /// business day that UtilHGBD reports after today.
        /// </summary>
        private DateTime ObtenerFechaRadicado()
        {
            var bdu = new UtilHGBD(this.Motor);
            DateTime fecha;
            //Preguntar si la fecha actual es habil 
            fecha = new DateTime();
            if (bdu.EsNoHabil(1, DateTime.Today))
                //Seleccionar la fecha Habil Siguiente de la fecha actual
                fecha = (new UtilHGBD(this.Motor)).FechaHabilSiguiente(1, DateTime.Today);
            else
                fecha = DateTime.Today;

            return fecha;
        }

        /// <summary>
        /// Metodo para Cargar los Beneficiarios de una orden de trabajo
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<PrestacionOTBeneficiario_M> CargarBeneficiarios(decimal codPrestacion)
        {
            // Each item wraps a PrestacionOTBeneficiario; ValidarBeneficiarioPorcentaje sums their
            // PORCENTAJEPAGO values.
            var listaBeneficiarios = _prestacionOTBD.CargarBeneficiarios(codPrestacion);

            return listaBeneficiarios;
        }

        /// <summary>
        /// Metodo para Guardar los Datos del Beneficiario - Reclamante
        /// </summary>
        /// <param name="beneficiario">Datos del Beneficiario</param>
        public void GuardarBeneficiario(PrestacionOTBeneficiario beneficiario, string tipo = "")
        {
            //Validar Datos del Beneficiario
            ValidarBeneficiario(beneficiario);

            //Validar Permiso del Usuario
            PrestacionPrc.ValidarPermiso(Motor, "OTBeniciario", "I");

            // For tipo "CES" the full names are stored exactly as they were supplied; otherwise
            // they are rebuilt from their parts before the insert.
            if (tipo != "CES")
            {
                // Blank middle names and second surnames are skipped, so parts N1, blank, A1, A2
                // give "N1 A1 A2" with single spaces.
                beneficiario.NOMBRECOMPLETO = beneficiario.NOMBRE1;
                beneficiario.NOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.NOMBRE2) ? string.Empty : " " + beneficiario.NOMBRE2;
                beneficiario.NOMBRECOMPLETO = beneficiario.NOMBRECOMPLETO + " " + beneficiario.APELLIDO1;
                beneficiario.NOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.APELLIDO2) ? string.Empty : " " + beneficiario.APELLIDO2;
                // The representative's full name is built only when RPTENOMBRE1 is not "NA"; with
                // "NA" the stored RPTENOMBRECOMPLETO is left as received.
                if (beneficiario.RPTENOMBRE1 != "NA")
                {
                    beneficiario.RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRE1;
                    beneficiario.RPTENOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.RPTENOMBRE2) ? string.Empty : " " + beneficiario.RPTENOMBRE2;
                    beneficiario.RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRECOMPLETO + " " + beneficiario.RPTEAPELLIDO1;
                    beneficiario.RPTENOMBRECOMPLETO +=
                        string.IsNullOrWhiteSpace(beneficiario.RPTEAPELLIDO2)
                            ? string.Empty
                            : " " + beneficiario.RPTEAPELLIDO2;
                }
            }
            _prestacionOTBD.InsertarBeneficiario(beneficiario);

        }

        /// <summary>
        /// Metodo para Validar los Datos del Beneficiario - Reclamante
        /// </summary>
        /// <param name="beneficiario">Datos del beneficiario</param>
        private void ValidarBeneficiario(PrestacionOTBeneficiario beneficiario)
        {
        }

        /// <summary>
        /// Metodo para Seleccionar un beneficiario
        /// </summary>
        /// <param name="codBeneficiario">Código del Beneficiario</param>
        /// <returns></returns>
        public PrestacionOTBeneficiario SeleccionarBeneficiario(decimal codBeneficiario)
        {
            return _prestacionOTBD.SeleccionarBeneficiario(codBeneficiario);
        }

        /// <summary>
        /// Metodo para Eliminar un beneficiario
        /// </summary>
        /// <param name="codBeneficiario"></param>
        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            _prestacionOTBD.EliminarBeneficiario(codBeneficiario);
        }

        /// <summary>
        /// Metodo para actualizar el porcentaje de pago a un beneficiario
        /// </summary>
        /// <param name="codBeneficiario">Código del Beneficiario</param>
        /// <param name="porcentaje">Porcentaje de Pago</param>
        public void ActualizarPorcentaje(decimal codBeneficiario, string porcentaje)
        {
            // If the beneficiary is not found, nothing happens; a blank percentage clears the
            // stored value to null.
            var beneficiario = _prestacionOTBD.SeleccionarBeneficiario(codBeneficiario);
            if (beneficiario != null)
            {
                if (!string.IsNullOrWhiteSpace(porcentaje))
                {
                    // The text is parsed first, then checked against the configured limits;
                    // esFallo is true when the benefit's procedure type is 1.
                    var porcentajeValor = ObtenerPorcentajeValido(porcentaje);
                    var prestacion = SeleccionarPrestacionOT(beneficiario.CODPRESTACION);
                    var esFallo = prestacion.CODTIPOTRAMITE == 1;
                    ValidarBeneficiarioPorcentaje(beneficiario, porcentajeValor, esFallo);

                    _prestacionOTBD.ActualizarPorcentaje(codBeneficiario, porcentajeValor);
                }
                else
                    _prestacionOTBD.ActualizarPorcentaje(codBeneficiario, null);
            }
                
        }

        private decimal ObtenerPorcentajeValido(string valor)
        {
            try
            {
                // The first conversion uses the current culture only so that non-numeric text
                // falls into the catch. The next two read the text with every dot turned into a
                // comma and every comma into a dot.
                var prueba = Convert.ToDecimal(valor);
                var exisitiaComa = Convert.ToDecimal(valor.Replace(".", ","));
                var existiaPunto = Convert.ToDecimal(valor.Replace(",", "."));

                // Returning the smaller value lets either separator act as the decimal point.
                // Under a culture with a comma decimal and a dot group separator, "12,5" gives
                // 12.5 and 125, and "12.5" gives 12.5 and 125, so both return 12.5. The range is
                // checked later, in ValidarBeneficiarioPorcentaje.
                return exisitiaComa < existiaPunto ? exisitiaComa : existiaPunto;
            }
            catch
            {
                throw new ApplicationException("El valor debe ser númerico y estar entre 1 y 100");
            }
        }

        /// <summary>
        /// Metodo para Validar el Porcentaje del Beneficiario
        /// </summary>
        /// <param name="beneficiario"></param>
        /// <param name="porcentaje"></param>
        private void ValidarBeneficiarioPorcentaje(PrestacionOTBeneficiario beneficiario, decimal porcentaje, bool esFallo = false)
        {
            //Valido si el usuario tiene el privilegio de Filtro para mostrar lista sin los filtros 
            //Si el usuario tiene algún Permiso, Se activa el filtro
            bool opcionFiltrar = false;

            // Only for a procedure of type 1 can a user holding "FiltroOTValDoc" skip both
            // percentage checks; here holding the permission sets opcionFiltrar to true.
            if (esFallo)
            {
                try
                {
                    Motor.Seguridad.Permiso("FiltroOTValDoc", "S");
                    opcionFiltrar = true;
                }
                catch
                {
                    opcionFiltrar = false;
                }
            }

            if (!opcionFiltrar)
            {
                // The ceiling comes from configuration and defaults to 100; it limits both the
                // single value and the sum over the benefit.
                var porcentajeMaximo = Convert.ToDecimal(Motor.LeerConfiguracion2("PREOT_BENPORSUS", "100"));
                //Valido el porcentaje actual del beneficiario del 100%
                if (porcentaje > porcentajeMaximo)
                {
                    // The error text is read from MENSAJE_TPE by its configured code, so the user
                    // sees a message managed in the database.
                    var mensaje = Motor.LeerEscalar(
                        "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PREOT_MSJP_BEN"),
                        "Configurar mensaje porcentaje beneficiarios = PREOT_MSJP_BEN").ToString();
                    throw new ApplicationException(mensaje);
                }

                //Seleccionar la lista de beneficiarios
                var beneficiarios = CargarBeneficiarios(beneficiario.CODPRESTACION);
                // The new total swaps this beneficiary's stored share for the new one, and null
                // shares count as 0. Example: stored shares of 30 (this beneficiary) and 50, with
                // a new value of 60, give 80 − 30 + 60 = 110, which fails a ceiling of 100.
                var porcentajeTotal = beneficiarios.Sum(x => x.PrestacionOTBeneficiario.PORCENTAJEPAGO.GetValueOrDefault()) -
                    beneficiario.PORCENTAJEPAGO.GetValueOrDefault() + porcentaje;
                if (porcentajeTotal > porcentajeMaximo)
                {
                    var mensaje = Motor.LeerEscalar(
                        "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PREOT_MSJP_LBEN"),
                        "Configurar mensaje porcentaje lista beneficiarios = PREOT_MSJP_LBEN").ToString();
                    throw new ApplicationException(mensaje);
                }
            }
        }

        /// <summary>
        /// Metodo para actualizar el estado de beneficiario
        /// </summary>
        /// <param name="codBeneficiario">Código del Beneficiario</param>
        /// <param name="suspendido">Estado del Beneficiario</param>
        public void ActualizarSuspendido(decimal codBeneficiario, string suspendido)
        {
            _prestacionOTBD.ActualizarSuspendido(codBeneficiario, suspendido);
        }

        /// <summary>
        /// Metodo para cargar lista del reparto en Orden de Trabajo
        /// </summary>
        /// <param name="filtro">Filtro de Reparto</param>
        public void CargarFiltroReparto(PEFiltroReparto filtro)
        {
            //Verifica si el usuario tiene privilegio de reparto
            PrestacionPrc.ValidarPermiso(Motor, "PreOTReparto", "S");

            //Estados de la lista del Reparto
            var estados = ObtenerListaDecimal(this.Motor, "PREOTLIFIESRE", "0");
            //Estados de la lista del reparto que permite mostrar el usuario que valido el documento
            var estadosValDoc = ObtenerListaDecimal(this.Motor, "ESTVALDOC", "2");
            //Estados de la Sustancial de OT que permite mostrar los usuarios asignados en firma mecanica, por medio del usuario validador
            var estadosSustanciales = ObtenerListaDecimal(this.Motor, "ESTSUSTAN", "3");

            // The configured states, defaulting to "0", limit which benefits the data layer
            // returns.
            filtro.ListaEstadoReparto = estados.ToList();
            var retorno = _prestacionOTBD.CargarFiltroReparto(filtro);
            retorno.ForEach(x =>
            {
                // Rows in a document-validation state show the user who validated the document,
                // and whether that user is inactive, as the assigned user.
                if (estadosValDoc.Contains(x.CodEstadoPrestacion))
                {
                    //Asigno el usuario que valido el documento
                    x.UsuarioAsignado = x.UsuarioValDoc;
                    x.UsuarioAsignadoInactivo = x.UsuarioValDocInactivo;
                }
            });
            //Se retorna el filtro al controlador
            filtro.FiltroLista = retorno;
        }

        /// <summary>
        /// Metodo para guardar los asignados del reparto
        /// </summary>
        /// <param name="prestaciones">Ids de las Prestaciones</param>
        /// <param name="usuarioAsig">Usuario Asignado</param>
        public void AsignarMasivo(List<decimal> prestaciones, string usuarioAsig)
        {
            // Assigning needs the "U" level of the same permission that CargarFiltroReparto checks
            // at "S".
            PrestacionPrc.ValidarPermiso(Motor, "PreOTReparto", "U");

            // With no configured value this list is {0}, while CargarFiltroReparto falls back to
            // {2} for the same key.
            var estadosValDoc = ObtenerListaDecimal(this.Motor, "ESTVALDOC", "0");

            foreach (var codigoPrestacion in prestaciones)
            {
                var obj = SeleccionarPrestacionOT(codigoPrestacion);

                decimal codTipoProceso;
                // Process type 1 is the document-validation assignment and 2 is every other state,
                // so each benefit has one assignment row per process type.
                if (estadosValDoc.Contains(obj.CODESTADOPRESTACION))
                    codTipoProceso = 1;
                else
                    codTipoProceso = 2;

                // An assignment row is inserted when none exists and updated otherwise;
                // Motor.Certificado.Usuario is sent with it as the user making the change.
                var asigDet = _prestacionOTBD.SeleccionarAsignaDte(codigoPrestacion, codTipoProceso);
                if (asigDet == null)
                {
                    _prestacionOTBD.InsertarAsignacionDte(codigoPrestacion, codTipoProceso, usuarioAsig, Motor.Certificado.Usuario);
                }
                else
                {
                    _prestacionOTBD.ActualizarAsignacionDte(codigoPrestacion, codTipoProceso, usuarioAsig, Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// Obtener Grilla de Liquidación OT
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public HistoriaSalarialOTListas ObtenerLiquidacion(decimal codPrestacion)
        {
            // SeleccionarHistoriaSalarialOT fills the new container, which is returned whole.
            var listaSalarial = new HistoriaSalarialOTListas();
            SeleccionarHistoriaSalarialOT(codPrestacion, listaSalarial);
            return listaSalarial;
        }

        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarLiquidacionDet(codPrestacion);
        }

        /// <summary>
        /// Metodo para Mover Siguiente Paso al remover del cronograma de pago o asignar/cambiar el pago del cronograma de pago.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="actualizarValorPago"></param>
        public void AsignarPagoOT(decimal codPrestacion, decimal codBeneficiarioOT, string codCronogramaTexto, string usuarioPagoGALBEDEX, bool actualizarValorPago = false)
        {
            // The benefit must exist and be in state 24 before it can enter a payment schedule.
            var prest = SeleccionarPrestacionOT(codPrestacion);
            if (prest == null)
                throw new ApplicationException(string.Format("No fue posible cargar la prestación {0}", codPrestacion));
            // solo una prestación liquidada se puede asignar al cronograma
            if (prest.CODESTADOPRESTACION != 24) //14 Terminada, 24 Liquidada, 25 Por validar, 26 Asignada a cronograma
                throw new ApplicationException(string.Format("No se puede asignar una prestación en estado {0}", prest.CODESTADOPRESTACION));

            // A beneficiary code of -1 skips the beneficiary checks; any other code must exist,
            // and its payment state must be empty or 26.
            if (codBeneficiarioOT != -1)
            {
                var ben = SeleccionarBeneficiario(codBeneficiarioOT);
                if (ben == null)
                    throw new ApplicationException(string.Format("No fue posible cargar al beneficiario {0}", codBeneficiarioOT));
                if (ben.CODESTADOPAGO != null && ben.CODESTADOPAGO != 26)
                    throw new ApplicationException(string.Format("No se puede asignar a un beneficiario con estado {0}", ben.CODESTADOPAGO));
            }

            string codFactorPago;
            decimal valorPago;
            var listaLd = SeleccionarLiquidacionDet(codPrestacion);
            // The payment amount is the liquidation detail value whose factor code matches the
            // LIQOT_FACPAG setting; a blank setting stops here.
            codFactorPago = Motor.LeerConfiguracion2EF("LIQOT_FACPAG", "");
            if (string.IsNullOrWhiteSpace(codFactorPago))
                throw new ApplicationException("No fue posible cargar el código del factor de pago. Configuración: LIQOT_FACPAG");
            // A missing detail list or factor row gives 0, which the check below rejects together
            // with negative values.
            valorPago = (listaLd?.FirstOrDefault(x => x.CODFACTOR == codFactorPago)?.VALOR).GetValueOrDefault(0);
            if (valorPago <= 0)
                throw new ApplicationException(string.Format("No se puede asignar a cronograma una prestación con valor {0}", valorPago));

            // Only after every check passes is the benefit moved to the schedule-assignment step,
            // with the schedule text, amount, beneficiary and payment user passed on.
            MoverASiguientePasoPagoOT(
                codPrestacion,
                EnumEstadoPaso.AsignacionCronogramaPago,
                true,
                true,
                cronograma: codCronogramaTexto,
                valorPago: valorPago,
                codBeneficiarioOT: codBeneficiarioOT,
                usuarioPagoGALBEDEX: usuarioPagoGALBEDEX,
                actualizarValorPago: actualizarValorPago);
        }

        public void ActualizarMensajePago(decimal codPrestacion, string mensaje)
        {
            _prestacionOTBD.ActualizarMensajePago(codPrestacion, mensaje);
        }

        public void RemoverPagoOT(decimal codPrestacion, decimal codBeneficiarioOT)
        {
            // Removal accepts a benefit in state 24 or 25.
            var prest = SeleccionarPrestacionOT(codPrestacion);
            if (prest == null)
                throw new ApplicationException(string.Format("No fue posible cargar la prestación {0}", codPrestacion));
            // si no está asignada o liquidada no se remueve
            if (prest.CODESTADOPRESTACION != 25 && prest.CODESTADOPRESTACION != 24) //14 Terminada, 24 Liquidada, 25 Por validar, 26 Asignada a cronograma
                throw new ApplicationException(string.Format("No se puede asignar una prestación en estado {0}", prest.CODESTADOPRESTACION));

            // A specific beneficiary (any code but -1) must have payment state exactly 25; a null
            // state is rejected.
            if (codBeneficiarioOT != -1)
            {
                var ben = SeleccionarBeneficiario(codBeneficiarioOT);
                if (ben == null)
                    throw new ApplicationException(string.Format("No fue posible cargar al beneficiario {0}", codBeneficiarioOT));
                if (ben.CODESTADOPAGO == null || ben.CODESTADOPAGO != 25)
                    throw new ApplicationException(string.Format("No se puede asignar a un beneficiario con estado {0}", ben.CODESTADOPAGO));
            }
            // The benefit then moves to the schedule-exit step, with the beneficiary code passed
            // on.
            MoverASiguientePasoPagoOT(codPrestacion, EnumEstadoPaso.SalidaCronogramaPago, true, true, codBeneficiarioOT: codBeneficiarioOT);

        }


        //Actualizar la tabla PrestacionEstado, dependiendo de la configuración
        public void ActualizarPrestacionEstado(decimal codPrestacion, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esResponderCronograma = false)
        {
            // The state table changes only while the GESPREEST setting is "S", its default; the
            // four flags go to the data layer unchanged.
            bool esGestionPrestacion = ConfiguracionOtrosTramites(this.Motor, "GESPREEST", "S") == "S";
            if (esGestionPrestacion)
            {
                _prestacionOTBD.ActualizarPrestacionEstado(codPrestacion, esAsignarCronograma, esRemoverCronograma, esReportarCronograma, esResponderCronograma);
            }
        }

        public void RemoverPrestacionEstado(decimal codPrestacionEconomica, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esResponderCronograma = false)
        {
            // This uses the same GESPREEST switch as ActualizarPrestacionEstado, so turning it off
            // stops both updates and removals.
            bool esGestionPrestacion = ConfiguracionOtrosTramites(this.Motor, "GESPREEST", "S") == "S";
            if (esGestionPrestacion)
            {
                _prestacionOTBD.RemoverPrestacionEstado(codPrestacionEconomica, esAsignarCronograma, esRemoverCronograma, esReportarCronograma, esResponderCronograma);
            }
        }

        public PagoPrestacionOTItem SeleccionarPagoOT(decimal codPrestacion, bool cargarBancoLista)
        {
            return _prestacionOTBD.SeleccionarPagoOT(codPrestacion, cargarBancoLista);
        }

        /// <summary>
        /// Reads the value stored under group "PREOTCONF" for the given key, opening and disposing
        /// a PrestacionBD on each call. A missing alias or a blank CODSALIDA returns valorDefecto.
        /// </summary>
        public static string ConfiguracionOtrosTramites(Motor motor, string configuracion, string valorDefecto)
        {
            using (var bd = new EvbeLio.PE.BD.PrestacionBD(motor))
            {
                var valor = bd.SeleccionarAlias("PREOTCONF", configuracion);
                if (valor != null && !string.IsNullOrWhiteSpace(valor.CODSALIDA))
                {
                    return valor.CODSALIDA;
                }
                return valorDefecto;
            }
        }

        /// <summary>
        /// Turns the configured text into decimals: "24,25" gives [24, 25]. Only an empty result
        /// gives an empty list, and any non-numeric item makes decimal.Parse throw.
        /// </summary>
        public static List<decimal> ObtenerListaDecimal(Motor motor, string valor, string valorDefecto)
        {
            var listaStr = ConfiguracionOtrosTramites(motor, valor, valorDefecto);
            if (string.IsNullOrEmpty(listaStr)) return new List<decimal>();
            return listaStr.Split(',').Select(decimal.Parse).ToList();
        }
    }
}
