/*
 * Computes the days and weeks an employee has contributed from the consolidated payroll history,
 * and keeps the private-fund history of a pension benefit. That history is maintained by saving
 * and deleting periods, trimming periods that overlap, and deciding the cuota parte flag. Saving a
 * fund period stores it, then runs GuardarDiasDivididos, recomputes the flag through EsCuotaParte
 * and ActualizarPrestacionPensionCuotaParte and, on request, RecalcularFechaStatus.
 * EliminarPrestacionPensionFondoPrivado follows the same tail after deleting. Fund codes from
 * CodigosFondoColpensiones are handled apart: their periods carry weeks instead of date-derived
 * days, and the normalizing methods trim other periods around them or around periods already
 * accepted.
 */
#region Librerias
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
#endregion

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase para manejar la logica del nego de las prestacionespension, debe ser publica
    /// </summary>
    public partial class PrestacionPensionPrc: EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Counts contributed days as a sum over each normalized payroll period flagged
        /// ESNOVEDADVINCULACION "S": the day difference from its start to its end (today when
        /// open), minus its DIASAUSENCIAS. The cut-off given to CargarHistoriaLabNormalizada is the
        /// FECHACREACION of the last certification in the order SeleccionarXEmpleado returns, or
        /// null when the employee has none.
        /// </summary>
        public decimal CalcularDiasCotizados(decimal codEmpleado)
        {
            var suma = 0;
            using (var planillaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                using (var certificacionPrc = new CertificacionPrc(Motor))
                {
                    var certificacionesMPP = certificacionPrc.SeleccionarXEmpleado(codEmpleado);
                    var fechaCertificacion = certificacionesMPP.LastOrDefault()?.FECHACREACION;

                    var listaPlanilla = planillaPrc.SeleccionarListaXEmpleado(codEmpleado).FindAll(x => x.ESNOVEDADVINCULACION == "S");
                    var listaPlanillaElegibles = planillaPrc.CargarHistoriaLabNormalizada(listaPlanilla, fechaCertificacion);
                    // Example: a period of 400 days by DiferenciaDias with 10 absence days adds
                    // 390, and a null DIASAUSENCIAS counts as 0.
                    foreach (var itemPlanilla in listaPlanillaElegibles)
                        suma = suma + (Fecha.DiferenciaDias(itemPlanilla.FECHAINI, itemPlanilla.FECHAFIN ?? DateTime.Today) - (Convert.ToInt32(itemPlanilla.DIASAUSENCIAS ?? 0)));
                }
            }
            return suma;
        }

        /// <summary>
        /// Same sum as CalcularDiasCotizados, but cut off at fechaFinPrestacion instead of the
        /// certification date and without subtracting absences.
        /// </summary>
        public decimal CalcularDiasCotizadosSinAusencias(decimal codEmpleado, DateTime fechaFinPrestacion)
        {
            var suma = 0;
            using (var planillaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var listaPlanilla = planillaPrc.SeleccionarListaXEmpleado(codEmpleado).FindAll(x => x.ESNOVEDADVINCULACION == "S");
                var listaPlanillaElegibles = planillaPrc.CargarHistoriaLabNormalizada(listaPlanilla, fechaFinPrestacion);
                foreach (var itemPlanilla in listaPlanillaElegibles)
                    suma = suma + (Fecha.DiferenciaDias(itemPlanilla.FECHAINI, itemPlanilla.FECHAFIN ?? DateTime.Today));
            }
            return suma;
        }

        /// <summary>
        /// Same day sum as CalcularDiasCotizadosSinAusencias, turned into weeks.
        /// </summary>
        public decimal CalcularSemanasCotizadosSinAusencias(decimal codEmpleado, DateTime fechaFinPrestacion)
        {
            var suma = 0;
            using (var planillaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var listaPlanilla = planillaPrc.SeleccionarListaXEmpleado(codEmpleado).FindAll(x => x.ESNOVEDADVINCULACION == "S");
                var listaPlanillaElegibles = planillaPrc.CargarHistoriaLabNormalizada(listaPlanilla, fechaFinPrestacion);
                foreach (var itemPlanilla in listaPlanillaElegibles)
                    suma = suma + (Fecha.DiferenciaDias(itemPlanilla.FECHAINI, itemPlanilla.FECHAFIN ?? DateTime.Today));
            }
            // Dividing by 7m makes the division decimal rather than integer; 45 days gives
            // 6.428571..., rounded to 6.43. decimal.Round with two arguments rounds a midpoint to
            // the even digit.
            var semanas = decimal.Round(suma / 7m,2);
            return semanas;
        }

        /// <summary>
        /// Age in whole years: the year difference drops by one when the month and day of hoy come
        /// before those of the birth date. Born on day 15 of month 6 and checked on day 14 of month
        /// 6, 24 years later, gives 24 - 1 = 23.
        /// </summary>
        private int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            var edad = hoy.Year - fechaNacimiento.Year;
            if (hoy.Month < fechaNacimiento.Month || (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
                edad--;
            return edad;
        }

        public void GuardarHistoriaFondoPrivado(HistoriaFondoPrivado_M modeloEntrada, DateTime fechaCorte, decimal codTipoPension, bool recalcularFechaStatus = false)
        {
            // Equal start and end dates pass; only an inverted range is refused.
            if (modeloEntrada.FechaIni > modeloEntrada.FechaFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final");

            var pensionFondoPrivado = new PensionFondoPrivado_MPE()
            {
                CODPRESTACION = modeloEntrada.CodPrestacion,
                CODFONDOPRIVADO = modeloEntrada.CodFondoPrivado,
                FECHAINI = modeloEntrada.FechaIni,
                FECHAFIN = modeloEntrada.FechaFin
            };

            var codFondoColpensionesLista = CodigosFondoColpensiones(Motor);
            // For the codes from CodigosFondoColpensiones the days come from the weeks typed in,
            // not from the dates; 10 weeks stores SEMANAS 10 and DIAS 70.
            if (codFondoColpensionesLista.Contains(modeloEntrada.CodFondoPrivado))
            {
                if (!Validar.EsNumero(modeloEntrada.SemanasStr))
                    throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");
                else
                {
                    var semanas = Convert.ToDecimal(modeloEntrada.SemanasStr); // Semanas del modelo se deriva de Dias
                    pensionFondoPrivado.SEMANAS = semanas;
                    pensionFondoPrivado.DIAS = DiferenciaSemanas(semanas);
                }
            }
            else
            {
                // Other funds take their days from the date range alone, and SEMANAS is left
                // unset.
                pensionFondoPrivado.DIAS = Fecha.DiferenciaDias(modeloEntrada.FechaIni, modeloEntrada.FechaFin);
            }
            // EsCuotaParte reads the fund history back through _prestacionPensionBD after this
            // save, so the new period takes part in the flag.
            _prestacionPensionBD.GuardarPensionFondoPrivado(pensionFondoPrivado);
            GuardarDiasDivididos(modeloEntrada.CodPrestacion, fechaCorte, codTipoPension);

            var esCuotaParte = EsCuotaParte(modeloEntrada.CodPrestacion);
            ActualizarPrestacionPensionCuotaParte(modeloEntrada.CodPrestacion, esCuotaParte);

            // RecalcularFechaStatus catches and logs its own errors, so a failure there does not
            // throw back to this method.
            if (recalcularFechaStatus)
                RecalcularFechaStatus(modeloEntrada.CodPrestacion);
        }

        /// <summary>
        /// Recomputes three dates in a chain and stores them together. The status date comes from
        /// the pension type, employee, and dictamen, death and structuring dates; the effective
        /// date comes from that status date; the prescription date comes from the effective date.
        /// When a prescription date comes back it replaces the effective date, so both stored
        /// values are equal.
        /// </summary>
        public void RecalcularFechaStatus(decimal codPrestacion)
        {
            try
            {
                // This starting value is replaced by ObtenerFechaStatus before anything is stored.
                var fechaStatus = System.DateTime.Now;
                DateTime? fechaPrescripcion = null;
                DateTime? fechaEfectividad = null;

                PrestacionPension_MPE modeloPrestacionPension = SeleccionarPrestacionPension(codPrestacion);
                PrestacionInfo_MPE modeloPrestacionEmpleado = SeleccionarPrestacionInfo(codPrestacion);
                using (var solicitudPrestacionPensionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    fechaStatus = solicitudPrestacionPensionPrc.ObtenerFechaStatus(modeloPrestacionPension.CODTIPOPENSION, modeloPrestacionEmpleado.CODEMPLEADO, modeloPrestacionPension.CODPRESTACION, modeloPrestacionPension.FECHADICTAMEN, modeloPrestacionPension.FECHADECESO, modeloPrestacionPension.FECHAESTRUCTURACION);

                    fechaEfectividad = solicitudPrestacionPensionPrc.ObtenerFechaEfictividad(modeloPrestacionPension.CODPRESTACION, modeloPrestacionPension.CODTIPOPENSION, fechaStatus);
                    // With no effective date the prescription stays null and both are stored as
                    // null.
                    if (fechaEfectividad.HasValue)
                    {
                        fechaPrescripcion = solicitudPrestacionPensionPrc.ObtenerFechaPrescripcion(modeloPrestacionEmpleado.CODEMPLEADO, fechaEfectividad.Value);
                        fechaEfectividad = fechaPrescripcion ?? fechaEfectividad;
                    }
                }

                _prestacionPensionBD.ActualizarFechaStatus(codPrestacion, fechaStatus, fechaEfectividad, fechaPrescripcion);
            }
            catch (Exception ex)
            {
                // Any failure is written as a benefit error under the name RecalcularFechaStatus
                // instead of being thrown, so callers such as GuardarHistoriaFondoPrivado carry on
                // normally.
                string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                    prestacionPrc.InsertarPrestacionError(codPrestacion, "RecalcularFechaStatus", mensaje);
            }
        }

        /// <summary>
        /// Converts weeks to days; fractional weeks keep their fraction, so 2.5 gives 17.5.
        /// </summary>
        private decimal DiferenciaSemanas(decimal semanas)
        {
            return semanas * 7;
        }

        /// <summary>
        /// Deletes only the row; unlike EliminarPrestacionPensionFondoPrivado it leaves the cuota
        /// parte flag and the status dates as they were.
        /// </summary>
        public void EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            _prestacionPensionBD.EliminarPensionFondoPrivado(codPensionFondoPrivado);
        }

        public void EliminarPrestacionPensionFondoPrivado(decimal codPensionFondoPrivado)
        {
            // The data layer returns the deleted row, whose CODPRESTACION drives the flag update
            // and the date recalculation that follow.
            PensionFondoPrivado_MPE modeloPensionFondoPrivado = _prestacionPensionBD.EliminarPrestacionPensionFondoPrivado(codPensionFondoPrivado);
            var esCuotaParte = EsCuotaParte(modeloPensionFondoPrivado.CODPRESTACION);
            ActualizarPrestacionPensionCuotaParte(modeloPensionFondoPrivado.CODPRESTACION, esCuotaParte);
            RecalcularFechaStatus(modeloPensionFondoPrivado.CODPRESTACION);
        }

        /// <summary>
        /// Returns "S" when at least one period in the benefit's fund history belongs to a fund
        /// that is in neither the codes from CodigosFondoColpensiones nor the CODFONPRIVADO array.
        /// An empty history, or one made only of those funds, gives "N".
        /// </summary>
        public string EsCuotaParte(decimal codPrestacion)
        {
            var codFondoColpensionesLista = CodigosFondoColpensiones(Motor);
            var fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");
            var listaFondos = CargarHistoriaFondosPrivados(codPrestacion);
            listaFondos = listaFondos.FindAll(x => !codFondoColpensionesLista.Contains(x.CodFondoPrivado) && !fondosprivados.Contains(x.CodFondoPrivado));
            return listaFondos.Any() ? "S" : "N";
        }

        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // A null fechaDesde is passed on to the data layer as it is.
            var lista = _prestacionPensionBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);

            return lista;
        }

        public List<PensionFondoPrivado_MPE> CargarPensionFondosPrivados(decimal codPrestacion)
        {
            var lista = _prestacionPensionBD.CargarPensionFondosPrivados(codPrestacion);

            return lista;
        }

        /// <summary>
        /// Walks the periods by start date and, for each, keeps the part not already covered by
        /// periods accepted before it, with every end clipped to fechaCorte. A period that overlaps
        /// nothing is kept whole with its stored Dias. A trimmed piece gets its Dias recomputed
        /// from the new dates, except for the CodigosFondoColpensiones codes, whose stored Dias
        /// come from weeks and are kept. A piece whose start passes its end after trimming is
        /// dropped.
        /// </summary>
        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosNormalizadas(List<HistoriaFondoPrivado_M> lista, DateTime fechaCorte)
        {
            var listaResultado = new List<HistoriaFondoPrivado_M>();
            var listaOrden = lista.OrderBy(x => x.FechaIni);
            foreach (HistoriaFondoPrivado_M registro in listaOrden)
            {
                var fechaIni = registro.FechaIni;
                var fechaFin = registro.FechaFin < fechaCorte ? registro.FechaFin : fechaCorte;

                // Two closed ranges overlap when each starts on or before the other's end.
                var listaItemPlanillaReslutado = listaResultado.Where(x => x.FechaIni <= fechaFin && x.FechaFin >= fechaIni).ToList();
                if (listaItemPlanillaReslutado != null && listaItemPlanillaReslutado.Any())
                {
                    foreach (HistoriaFondoPrivado_M itemResultado in listaItemPlanillaReslutado)
                    {
                        // A period that starts before the accepted one keeps its start; otherwise
                        // the start moves to the day after the accepted one ends. The end moves
                        // the same way. With accepted days 1–90 and a new period of days 75–180,
                        // the piece kept is days 91–180. The trimmed dates carry over to the next
                        // overlapping period, and the piece is kept once, after the last one.
                        fechaIni = fechaIni < itemResultado.FechaIni ? fechaIni : itemResultado.FechaFin.AddDays(1);
                        fechaFin = fechaFin > itemResultado.FechaFin ? fechaFin : itemResultado.FechaIni.AddDays(-1);
                    }

                    // When accepted periods cover the whole range, for example accepted days 1–90
                    // and a new period of days 10–60, the start becomes 91 and the end day 0, and
                    // nothing is added.
                    if (fechaIni <= fechaFin)
                    {
                        var modelo = new HistoriaFondoPrivado_M()
                        {
                            CodPensionFondoPrivado = registro.CodFondoPrivado,
                            CodPrestacion = registro.CodPrestacion,
                            CodFondoPrivado = registro.CodFondoPrivado,
                            FechaIni = fechaIni,
                            FechaFin = fechaFin,
                            FondoPrivado = registro.FondoPrivado
                        };

                        var codFondoColpensionesLista = CodigosFondoColpensiones(Motor);
                        if (codFondoColpensionesLista.Contains(modelo.CodFondoPrivado))
                        {
                            modelo.Dias = registro.Dias; // los días guardados son las semanas por siete (GuardarHistoriaFondoPrivado); Semanas se deriva de Dias
                        }
                        else
                        {
                            // Days follow the trimmed dates so the overlapping days are not
                            // counted twice.
                            modelo.Dias = Fecha.DiferenciaDias(fechaIni, fechaFin);
                        }                             
                         listaResultado.Add(modelo);
                    }
                }
                else
                {
                    listaResultado.Add(new HistoriaFondoPrivado_M()
                    {
                        CodPensionFondoPrivado = registro.CodFondoPrivado,
                        CodPrestacion = registro.CodPrestacion,
                        CodFondoPrivado = registro.CodFondoPrivado,
                        FechaIni = fechaIni,
                        FechaFin = fechaFin,
                        FondoPrivado = registro.FondoPrivado,
                        Dias = registro.Dias
                    });
                }
            }

            return listaResultado;
        }

        /// <summary>
        /// Trims the periods of other funds so they stop overlapping the periods of the
        /// CodigosFondoColpensiones funds, which stay untouched. The new dates are written onto the
        /// record objects of the input list, and those same objects come back in start order. When
        /// the setting PRE_CAHILANO_COLPE is not "S", or there are no such fund codes, the list
        /// comes back unchanged.
        /// </summary>
        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosNormalizadasColpensiones(List<HistoriaFondoPrivado_M> lista, DateTime? fechaFinPrestacion = null)
        {
            var CAHILANO_COL = Motor.LeerConfiguracion2("PRE_CAHILANO_COLPE", "S");
            if (CAHILANO_COL == "S")
            {
                var codFondoColpensionesLista = CodigosFondoColpensiones(Motor);
                if (!codFondoColpensionesLista.Any())
                    return lista;

                var listaOrden = lista.OrderBy(x => x.FechaIni).ToList();
                var listaColpensiones = listaOrden.Where(x => codFondoColpensionesLista.Contains(x.CodFondoPrivado)).ToList();
                foreach (HistoriaFondoPrivado_M registro in listaOrden)
                {
                    var fechaIni = registro.FechaIni;
                    var fechaFin = registro.FechaFin;

                    // The clip to fechaFinPrestacion reaches the record only when an overlap is
                    // then trimmed; a record with no overlap keeps its stored end.
                    if (fechaFinPrestacion != null && fechaFin > fechaFinPrestacion)
                        fechaFin = fechaFinPrestacion.Value;

                    // Records of the CodigosFondoColpensiones funds are the reference periods and
                    // are never trimmed.
                    if (listaColpensiones.Any(x => x.CodFondoPrivado == registro.CodFondoPrivado))
                    {
                        continue;
                    }

                    var listaItemPlanillaReslutado = listaColpensiones.Where(x => x.FechaIni <= fechaFin && x.FechaFin >= fechaIni).ToList();
                    if (listaItemPlanillaReslutado != null && listaItemPlanillaReslutado.Any())
                    {
                        foreach (HistoriaFondoPrivado_M itemResultado in listaItemPlanillaReslutado)
                        {
                            fechaIni = fechaIni < itemResultado.FechaIni ? fechaIni : itemResultado.FechaFin.AddDays(1);
                            fechaFin = fechaFin > itemResultado.FechaFin ? fechaFin : itemResultado.FechaIni.AddDays(-1);

                            // Each step writes only while the range is still valid. Once the start
                            // passes the end, the record keeps the last valid dates, though later
                            // steps still work from the moved values. Dias is not recomputed here.
                            if (fechaIni <= fechaFin)
                            {
                                registro.FechaIni = fechaIni;
                                registro.FechaFin = fechaFin;
                            }
                        }
                    }
                }
                return listaOrden;
            }
            else
                return lista;
        }

        /// <summary>
        /// Todos los registros de la prestacion
        /// </summary>
        /// <param name="numVinculacion">numero de vinculacion</param>
        /// <returns>Lista de Vinculacion</returns>
        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            return _prestacionPensionBD.SeleccionarVinculacion(numVinculacion);
        }
    }
}
