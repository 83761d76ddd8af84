/*
 * Finds which of an employee's confirmed retirements from entities may be reported as prescribed,
 * and maintains interest-on-severance assigned records and their novelties through `_contexto` and
 * `Motor`. `ObtenerPrescripcionesXEntidad` loads the employee's benefit requests once and builds
 * in-memory lookups by employee. It then runs each vinculación concurrently: it takes a start
 * date, adds the configured months with `AddMonths`, and counts working days with `DiasHabiles`,
 * which calls `DiasNoHabiles`. The other methods read, insert, update or delete single records by
 * key or by filters on state, schedule or year.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.OracleClient;
using System.Linq;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public partial class InteresesCesantiasBD : BaseBD
    {
        public List<EmpleadoPrescripcion_MPE> ObtenerPrescripcionesXEntidad(decimal CodEmpleado, List<EmpleadoEntidadActiva> vinculaciones)
        {
            // Only requests whose CODTIPOPRESTACION is one of these two codes take part in the
            // lookups below.
            var tiposPrestacion = new List<decimal> { 5, 7 };

            // Parámetros de configuración en caché
            int DIASCONT_PARAMETRO = int.Parse(Motor.LeerConfiguracion2("INTCES_DIASCONT", "15"));
            // Both thresholds come from configuration, with 15 and 36 as fallbacks; `int.Parse`
            // throws if a stored value is not numeric.
            int MESPRE_PARAMETRO = int.Parse(Motor.LeerConfiguracion2("PREECO_MESPRE", "36"));
            DateTime FECHA_DEFAULT = new DateTime(2000, 1, 1);

            // Consulta base optimizada con proyección de campos necesarios
            var prestaciones = _contexto.PrestacionEconomica_MPE
                .Where(p => p.CODEMPLEADO == CodEmpleado
                            && tiposPrestacion.Contains(p.CODTIPOPRESTACION)
                            && p.CODTIPOTRAMITE == 1) // Retiro menor
                .AsNoTracking()
                .ToList();

            // Groups every matching request by employee; the parallel step only checks this
            // dictionary for a key, so an employee with no request yields no result.
            var prestacionesLookup = prestaciones.Select(p => new
            {
                p.CODEMPLEADO,
                p.CODPRESTACIONECONOMICA,
                FechaSolicitud = p.FECHASOLICITUD ?? p.FECHACREACION
            }).ToList();

            var lookupPrestacionPorEmpleado = prestacionesLookup
                .GroupBy(p => p.CODEMPLEADO)
                .ToDictionary(g => g.Key, g => g.ToList());

            // `Distinct` on the anonymous type drops rows whose employee, request code and
            // effective date are all equal, before the latest request is picked.
            var ultimasPrestaciones = prestaciones.Select(p => new
            {
                p.CODEMPLEADO,
                p.CODPRESTACIONECONOMICA,
                FechaSolicitud = p.FECHASOLICITUD ?? p.FECHACREACION
            }).Distinct().ToList();

            // Keeps one entry per employee, the request with the greatest effective date, where
            // FECHASOLICITUD falls back to FECHACREACION.
            var lookupUltimasPrestaciones = ultimasPrestaciones
                .GroupBy(p => p.CODEMPLEADO)
                .ToDictionary(
                    g => g.Key,
                    g => g.OrderByDescending(x => x.FechaSolicitud).FirstOrDefault()
                );

            // Procesamiento paralelo de vinculaciones
            var resultados = vinculaciones
                .AsParallel()
                .Where(v => v.RETIROFECHA != null && v.RETIROCONFIRMADO == "S")
                .Select(v =>
                {
                    // el empleado no se ha acogido a alguna prestacion del retiro menor
                    if (!lookupPrestacionPorEmpleado.ContainsKey(v.CODEMPLEADO.GetValueOrDefault()))
                        return null;

                    // This scalar query runs once for each vinculación, concurrently under PLINQ;
                    // any row for the employee with ESTADO 'S' drops the vinculación.
                    int prestacionCount = Convert.ToInt32(Motor.LeerEscalar("COUNT(1)", "PRESTACIONECONOMICA", $"CODEMPLEADO = {CodEmpleado} and ESTADO = 'S'", 0));
                    if (prestacionCount > 0)
                        return null; // si se ha acogido a algún retiro menor verifica si hay algún pago de intereses de cesantias y de ser así el tiemop corre desde la fecha, si no corre desde el 2000

                    // Non-null here, because the filter above admits only vinculaciones with
                    // RETIROFECHA set.
                    DateTime? fechaRetiro = v.RETIROFECHA;
                    // The latest request date is used as the start only when it is not
                    // `DateTime.MinValue` and not earlier than the retirement; otherwise
                    // FECHA_DEFAULT is used. This keeps `AddMonths` from receiving MinValue and
                    // throwing.
                    DateTime? fechaMaxPago = lookupUltimasPrestaciones[CodEmpleado].FechaSolicitud == DateTime.MinValue || 
                        (fechaRetiro.HasValue && lookupUltimasPrestaciones[CodEmpleado].FechaSolicitud < fechaRetiro.Value) ? FECHA_DEFAULT : lookupUltimasPrestaciones[CodEmpleado].FechaSolicitud;

                    // With the fallback of 36 months, a start of FECHA_DEFAULT gives a due date
                    // three years later.
                    DateTime? fechaVence = AddMonths(fechaMaxPago.Value, MESPRE_PARAMETRO);
                    // The later of the due date and the retirement: if the due date falls after
                    // the retirement it is kept, otherwise the retirement plus 24 days is used.
                    DateTime? fechaTolerancia = fechaVence > fechaRetiro ? fechaVence : fechaRetiro.Value.AddDays(24);
                    // True when the retirement is no more than 24 days after the due date.
                    bool requiereDocumentos = fechaRetiro <= fechaVence.Value.AddDays(24);
                    // Counts days from the start date to the retirement date in the vinculación's
                    // calendar, minus that calendar's non-working days.
                    decimal? diasHabiles = DiasHabiles(v.CODCALENDARIO.GetValueOrDefault(), fechaMaxPago, fechaRetiro.Value);

                    // Only vinculaciones above the threshold are reported; with the fallback of
                    // 15, a count of 15 is dropped and 16 is kept.
                    if (diasHabiles <= DIASCONT_PARAMETRO)
                        return null;
                    else
                    {
                        // ULTIMO_CORTE gets a fixed date only when the default start was used, and
                        // MinValue otherwise. ULTIMO_PAGO holds the real request date, or null
                        // when the default start was used.
                        return new EmpleadoPrescripcion_MPE
                        {
                            CODEMPRESA = v.CODEMPRESA,
                            CODEMPLEADO = v.CODEMPLEADO.GetValueOrDefault(),
                            CODENTIDAD = v.CODENTIDAD.GetValueOrDefault(),
                            ENTIDAD = v.ENTIDAD,
                            RETIRO_FECHA = fechaRetiro.Value,
                            RETIRO_CONFIRMADO = v.RETIROCONFIRMADO,
                            DIAS_HABILES = (int)diasHabiles,
                            DIAS_HABILES_PARAMETRO = DIASCONT_PARAMETRO,
                            REQUIERE_DOCUMENTOS = requiereDocumentos,
                            FECHA_VENCE = fechaVence,
                            FECHA_TOLERANCIA = fechaTolerancia.Value,
                            ULTIMO_CORTE = fechaMaxPago == FECHA_DEFAULT ? new DateTime(2015, 12, 1) : DateTime.MinValue,
                            ULTIMO_PAGO = fechaMaxPago != FECHA_DEFAULT && fechaMaxPago != DateTime.MinValue ? fechaMaxPago : null
                        };
                    }
                })
                .Where(x => x != null)
                .ToList();

            // Rejected vinculaciones came back as null and were filtered out. PLINQ without
            // `AsOrdered` does not keep the input order.
            return resultados;
        }

        public DateTime AddMonths(DateTime dateTime, int months) //Agregar X meses a una fecha; Valor inicial 2000/01/01
        {
            // A MinValue start has no meaningful month offset, so the method fails instead of
            // returning a date.
            if (dateTime == DateTime.MinValue)
            {
                throw new ArgumentException("La fecha no puede ser DateTime.MinValue", nameof(dateTime));
            }
            return dateTime.AddMonths(months);
        }

        private decimal? DiasHabiles(decimal codCalendario, DateTime? fechaIni, DateTime fechaFin)
        {
            // With no start date there is no count, and the method returns null.
            if (!fechaIni.HasValue) return null;

            int diasNoHabiles = DiasNoHabiles(codCalendario, fechaIni, fechaFin);
            // Whole calendar days from start to end, with times ignored. For example, the first to
            // the thirty-first of a month gives 30; if 8 days are non-working, the method returns
            // 22.
            int diasTotal = (fechaFin.Date - fechaIni.Value.Date).Days;
            int dias = diasTotal - diasNoHabiles;

            return dias;
        }

        public int DiasNoHabiles(decimal CodCalendario, DateTime? FechaIni, DateTime FechaFin)
        {
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                // `BETWEEN` counts non-working dates at both ends of the range. Each placeholder
                // created by `CrearParam` gets its value by the same name through `ValorParam`
                // below.
                command.CommandText = "Select Count(*) From CalendarioDet_TH " +
                    " WHERE CodCalendario=" + Motor.CrearParam(command, "CodCalendario") +
                    " AND FechaNoHabil between " + Motor.CrearParam(command, "FechaIni", DbType.DateTime, 0) + " and " + Motor.CrearParam(command, "FechaFin", DbType.DateTime, 0);
                Motor.ValorParam(command, "CodCalendario", CodCalendario);
                Motor.ValorParam(command, "FechaIni", FechaIni);
                Motor.ValorParam(command, "FechaFin", FechaFin);
                // The scalar is read through its string form, so a result that is not numeric
                // makes `int.Parse` throw.
                return int.Parse(Motor.LeerEscalar(command).ToString());
            }
        }

        public AsignadoIntCesantias_MFM ObtenerRegistroAsignado(decimal codEmpleado, DateTime periodo)
        {
            // Matches on the employee and only the year of FECHA, returning the first such row or
            // null.
            var asignado = _contexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado && x.FECHA.Year == periodo.Year);
            return asignado;
        }

        public void ActualizarSaldoAsignado(AsignadoIntCesantias_MFM asignado)
        {
            // Reloads the stored record by employee and year, so only SALDO and SALDOFNA are
            // copied from the argument. If no record exists, nothing is saved.
            var modelo = ObtenerRegistroAsignado(asignado.CODEMPLEADO, asignado.FECHA);

            if (modelo != null)
            {
                modelo.SALDO = asignado.SALDO;
                modelo.SALDOFNA = asignado.SALDOFNA;
                this._contexto.SaveChangesNoAudit();
            }
        }

        public void InsertarNovedad(AsignadoNovedad_MFM modelo)
        {
            decimal codAsignadoNovedad = default(decimal);
            // The new key is the current maximum plus one, or 1 when the table is empty.
            if (_contexto.AsignadoNovedad_MFM.Any()) codAsignadoNovedad = _contexto.AsignadoNovedad_MFM.Max(x => x.CODASIGNADONOVEDAD);
            modelo.CODASIGNADONOVEDAD = ++codAsignadoNovedad;
            // Date and user are stamped here, overwriting any values the caller set.
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Certificado.Usuario;

            _contexto.AsignadoNovedad_MFM.Add(modelo);
            _contexto.SaveChanges();
        }

        public AsignadoNovedad_MFM SeleccionarNovedad(decimal codAsignadoNovedad)
        {
            return _contexto.AsignadoNovedad_MFM.FirstOrDefault(x => x.CODASIGNADONOVEDAD == codAsignadoNovedad);
        }

        public void EliminarNovedad(decimal codAsignadoNovedad)
        {
            // An unknown key is ignored and nothing is saved.
            AsignadoNovedad_MFM modelo = _contexto.AsignadoNovedad_MFM.FirstOrDefault(x => x.CODASIGNADONOVEDAD == codAsignadoNovedad);

            if (modelo != null)
            {
                _contexto.AsignadoNovedad_MFM.Remove(modelo);
                _contexto.SaveChanges();
            }
        }

        public List<AsignadoIntCesantias_MFM> SeleccionarAsignadoPendientePorFallecimiento(decimal codEmpleado)
        {
            // Only records marked deceased ('S') that are in the DAFirmada state.
            var lista = _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODEMPLEADO == codEmpleado && x.FALLECIDO == "S" && x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.DAFirmada).ToList();
            return lista;
        }

        public List<AsignadoIntCesantias_MFM> CargarAsignadoParaPagoLista(string codCronogramaTexto)
        {
            // Records of one schedule, compared as text, that are in the Listo state.
            var lista = this._contexto.AsignadoIntCesantias_MFM
                .Where(x => x.CODCRONOGRAMA == codCronogramaTexto
                        && x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Listo)
                .ToList();
            return lista;
        }

        public void ActualizarAsignadoEstado(decimal codEntidad, decimal codAsignado, EnumEstadoAsignado estado, string datoReportado = null)
        {
            // Looks up the record by entity and assigned code; if none matches, the call does
            // nothing.
            var modelo = this._contexto.AsignadoIntCesantias_MFM
                .FirstOrDefault(x => x.CODENTIDAD == codEntidad
                    && x.CODASIGNADO == codAsignado);
            if (modelo != null)
            {
                // Rejection stores the report time and the reported detail.
                if (estado == EnumEstadoAsignado.Rechazado)
                {
                    modelo.CODESTADOASIGNADO = (decimal)estado;
                    modelo.FECHAREPORTE = DateTime.Now;
                    modelo.DATOREPORTADO = datoReportado;
                    this._contexto.SaveChangesNoAudit();
                }

                // Setting Listo clears the report time and detail. Any state other than Rejected
                // or Listo leaves the record unchanged.
                if (estado == EnumEstadoAsignado.Listo)
                {
                    modelo.CODESTADOASIGNADO = (decimal)estado;
                    modelo.FECHAREPORTE = null;
                    modelo.DATOREPORTADO = null;
                    this._contexto.SaveChangesNoAudit();
                }
            }
        }
    }
}
