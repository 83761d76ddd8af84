/*
 * Reads and writes the process, periodic-payroll and lookup records of novelties through one
 * injected EF Core context. The writing methods change tracked entities and then save them on that
 * same context, so a save also writes any other pending changes the context tracks. New process
 * records get their key from the current maximum plus one. Two queries run raw SQL over date
 * windows and return at most 200 rows. Whether today is on or before the 5th decides how the
 * create and close methods end or start a periodic entry.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.Particular.FM
{
    /// <summary>
    /// Owns the context given to it: disposing this object also disposes that context, so callers
    /// must not keep using the context afterwards.
    /// </summary>
    public class NovedadPBD : BaseBD, IDisposable
    {
        private bool _disposed = false;
        /// <summary>
        /// Shared by every method; an entity loaded by one call stays tracked, so its later edits
        /// are written by whichever save runs next.
        /// </summary>
        private FMParticularContexto _contexto;

        public NovedadPBD(Motor motor, FMParticularContexto contexto) : base(motor)
        {
            _contexto = contexto;
        }

        /// <summary>
        /// The finalizer passes false so the context, a managed object that may already be
        /// finalized, is not touched.
        /// </summary>
        ~NovedadPBD()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns at once because of the flag, so the context is disposed at most
        /// once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
                _contexto.Dispose();

            _disposed = true;
        }
        /// <summary>
        /// Seleccionar ProcesoNovedad_MFM
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        public async Task<ProcesoNovedad_MFM> SeleccionarProcesoNovedadAsync(decimal codProcesoNovedad)
        {
            // Yields null when no row has that key.
            return await _contexto.ProcesoNovedad_MFM.FirstOrDefaultAsync(x => x.CODPROCESONOVEDAD == codProcesoNovedad);
        }
        /// <summary>
        /// Actualizar el estado del proceso de una novedad
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="codEstadoPaso"></param>
        /// <param name="usuario"></param>
        /// <returns></returns>
        public async Task<decimal> ActualizarEstadoProcesoNovedadAsync(decimal codProcesoNovedad, decimal codEstadoPaso, string usuario)
        {     
            // The entity comes back tracked, so the three assignments below are detected by
            // SaveChangesAsync without an explicit Update; the returned count covers every row
            // written in that save.
            var procesoNovedad = await SeleccionarProcesoNovedadAsync(codProcesoNovedad);
            procesoNovedad.CODESTADOPASO = codEstadoPaso;
            procesoNovedad.FECHAMODIFICACION = DateTime.Now;
            procesoNovedad.USUARIOMODIFICACION = usuario;
            var filasAfectadas = await _contexto.SaveChangesAsync();
            return filasAfectadas;
        }
        /// <summary>
        /// Seleccionar ProcesoNovedad_MFM Lista
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public async Task<List<ProcesoNovedad_MFM>> SeleccionarProcesoNovedadListaAsync(decimal codNovedad)
        {
            // Returns an empty list, not null, when the novelty has no process rows.
            return await _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToListAsync();
        }
        /// <summary>
        /// Seleccionar ProcesoAccion_MFM
        /// </summary>
        /// <param name="codProcesoPaso"></param>
        /// <param name="codEstadoPaso"></param>
        /// <returns></returns>
        public async Task<ProcesoAccion_MFM> SeleccionarProcesoAccionAsync(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            // With no ordering, if several rows share both keys the one returned is whichever the
            // database yields first.
            return await _contexto.ProcesoAccion_MFM.FirstOrDefaultAsync(x => x.CODPROCESOPASO == codProcesoPaso && x.CODESTADOPASO == codEstadoPaso);
        }
        /// <summary>
        /// Seleccionar ProcesoAccion_MFM
        /// </summary>
        /// <param name="codProcesoPaso"></param>
        /// <param name="codEstadoNovedad"></param>
        /// <param name="codEstadoPaso"></param>
        /// <returns></returns>
        public async Task<ProcesoAccion_MFM> SeleccionarProcesoAccionPCAsync(decimal codProcesoPaso, decimal codEstadoNovedad, decimal codEstadoPaso)
        {
            // The arguments are compared positionally: codProcesoPaso against CODPROCESOACCION,
            // codEstadoNovedad against CODPROCESOPASO and codEstadoPaso against CODESTADOPASO.
            return await _contexto.ProcesoAccion_MFM.FirstOrDefaultAsync(x => x.CODPROCESOACCION == codProcesoPaso && x.CODPROCESOPASO == codEstadoNovedad && x.CODESTADOPASO == codEstadoPaso);
        }
        /// <summary>
        /// Consecutivo de la novedad FM 
        /// </summary>
        /// <returns>consecutivo</returns>
        public async Task<decimal> ConsecutivoProcesoNovedadAsync()
        {
            decimal consecutivo = 0;
            // MaxAsync over an empty set of non-nullable decimals throws, so emptiness is checked
            // first and the count then starts from 0.
            if (await _contexto.ProcesoNovedad_MFM.AnyAsync())
            {
                consecutivo = await _contexto.ProcesoNovedad_MFM.MaxAsync(x => x.CODPROCESONOVEDAD);
            }
            // Example: existing keys 3, 7 and 12 give 13; an empty table gives 0 + 1 = 1.
            consecutivo++;
            return consecutivo;
        }
        /// <summary>
        /// Insertar proceso novedad
        /// </summary>
        /// <param name="procesoNovedad"></param>
        /// <returns></returns>
        public async Task<decimal> InsertarProcesoNovedad(ProcesoNovedad_MFM procesoNovedad, string usuario)
        {
            // The key, FECHA and USUARIO are always overwritten here, whatever the caller put in
            // them.
            procesoNovedad.CODPROCESONOVEDAD = await ConsecutivoProcesoNovedadAsync();
            procesoNovedad.FECHA = DateTime.Now;
            procesoNovedad.USUARIO = usuario;
            // Only for step state 23 are the modification user and date filled at creation; for
            // other states they keep the caller's values.
            if (procesoNovedad.CODESTADOPASO == 23)
            {
                procesoNovedad.USUARIOMODIFICACION = usuario;
                procesoNovedad.FECHAMODIFICACION = DateTime.Now;
            }
            await _contexto.ProcesoNovedad_MFM.AddAsync(procesoNovedad);
            var filasAfectadas = await _contexto.SaveChangesAsync();
            return filasAfectadas;
        }
        /// <summary>
        /// Seleccionar la lista de cotizante novedad FM
        /// </summary>
        /// <returns></returns>
        public async Task<List<NovCotizante_MFM>> ConsultaNovedadesIXDEDOR(DateTime fechaIni, DateTime fechaFin, DateTime fechaFinCreacion, decimal codEntidad, decimal codNovedad, decimal codEmpleado)
        {
            // Dates are sent as yyyyMMdd text and read back with TO_DATE, so any time part of the
            // arguments is dropped.
            var fechaIniParam = fechaIni.ToString("yyyyMMdd"); 
            var fechaFinParam = fechaFin.ToString("yyyyMMdd");
            var fechaFinCreacionParam = fechaFinCreacion.ToString("yyyyMMdd");

            // FromSqlInterpolated sends each interpolated hole as a database parameter instead of
            // pasting text. A value of 0 for codNovedad or codEmpleado disables that filter, so
            // codNovedad 0 with codEmpleado 5 returns every novelty of employee 5. The subquery
            // keeps the latest detail row of the link that starts by fechaFin and has not ended
            // before fechaIni. A novelty qualifies by effective date in range, by an earlier
            // effective date with creation between fechaIni and fechaFinCreacion, or by monitoring
            // date in that span. ROWNUM numbers the sorted rows from 1 as SECUENCIA.
            FormattableString query = $@"SELECT TO_NUMBER(ROWNUM) SECUENCIA, T.* FROM (
                SELECT
                EN.NOMBRECORTE ENTIDAD,
                CEP.CODDEPARTAMENTO CODDEPARTAMENTO,
                TO_NUMBER(SUBSTR(CEP.CODCIUDAD,-3)) CODCIUDAD,
                E.NUMDOCUMENTO,
                E.EMPLEADO,
                NF.CODNOVEDAD,
                NF.NOVEDAD,
                FN.EFECTOSFISCALESFECHA FECHAINI,
                CASE WHEN FN.CODNOVEDAD IN (7, 13, 4) AND FN.NUMERODIAS IS NULL THEN TO_NUMBER(0) ELSE FN.NUMERODIAS END NUMERODIAS,
                FN.ACTOADMINISTRATIVOFECHA,
                FN.ACTOADMINISTRATIVONUMERO
                FROM
                VINCULACIONDET_TPP VD,
                VINCULACION_TPP V,
                EMPLEADO_VIPP E,
                EMPRESA_TPP EP,
                CIUDAD_TH CEP,
                FNPSMNOVEDADES_VRPP FN
                INNER JOIN NOVEDADFNPSM_TFM NF ON NF.CODNOVEDAD = FN.CODNOVEDAD
                INNER JOIN ENTIDAD_TH EN ON EN.CODENTIDAD = {codEntidad}
                WHERE
                E.CODEMPLEADO=V.CODEMPLEADO
                AND CEP.CODCIUDAD = VD.CODCIUDADUBICACIONLABORAL
                AND V.NUMVINCULACION=FN.NUMVINCULACION
                AND VD.NUMVINCULACION=V.NUMVINCULACION
                AND ALIASNUMERO_FRH('IXDEDOR_DESQU', CAST(VD.CODESQUEMA AS VARCHAR2(3))) = '1'
                AND EP.CODEMPRESA=1
                AND VD.TIPOREG IN (1, 2)
                AND (FN.ORIGEN NOT IN (6) OR FN.ORIGEN IS NULL)
                AND (NF.CODNOVEDAD = {codNovedad} OR {codNovedad} = 0)
                AND (E.CODEMPLEADO = {codEmpleado} OR {codEmpleado} = 0)
                AND VD.FECHAINI IS NOT NULL
                AND VD.FECHAINI=(
                 SELECT MAX(VDE.FECHAINI) FROM VINCULACIONDET_TPP VDE
                 WHERE VDE.NUMVINCULACION=VD.NUMVINCULACION
                 AND VDE.TIPOREG IN (1, 2)
                 AND VDE.FECHAINI IS NOT NULL
                 AND VDE.FECHAINI <= TO_DATE({fechaFinParam}, 'YYYYMMDD')
                 AND (VDE.FECHAFIN >= TO_DATE({fechaIniParam}, 'YYYYMMDD') OR VDE.FECHAFIN IS NULL)
                )
                AND (
                 (FN.EFECTOSFISCALESFECHA BETWEEN TO_DATE({fechaIniParam}, 'YYYYMMDD') AND TO_DATE({fechaFinParam}, 'YYYYMMDD'))
                  OR (FN.EFECTOSFISCALESFECHA < TO_DATE({fechaIniParam}, 'YYYYMMDD') AND FN.FECHACREACION BETWEEN TO_DATE({fechaIniParam}, 'YYYYMMDD') AND TO_DATE({fechaFinCreacionParam}, 'YYYYMMDD'))
                  OR (FN.NOVEDADFECHAMONITOREO BETWEEN TO_DATE({fechaIniParam}, 'YYYYMMDD') AND TO_DATE({fechaFinCreacionParam}, 'YYYYMMDD'))
                )
                ORDER BY CODNOVEDAD,APELLIDO1,APELLIDO2,NOMBRE1,NOMBRE2) T";

            // Take composes over the raw SELECT, so the row limit is applied in the database and
            // at most 200 rows come back.
            return await _contexto.NovCotizante_MFM.FromSqlInterpolated(query).Take(200).ToListAsync();
        }

        /// <summary>
        /// Consultar novedades FM
        /// </summary>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <param name="fechaFinCreacion"></param>
        /// <param name="codNovedad"></param>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public async Task<List<NovedadCotizanteIXDEDOR_MFM>> ConsultaNovedadesCotizanteIXDEDOR(DateTime fechaIni, DateTime fechaFin, DateTime fechaFinCreacion, decimal codEntidad, decimal codNovedad, decimal codEmpleado)
        {
            var fechaIniParam = fechaIni.ToString("yyyyMMdd");
            var fechaFinParam = fechaFin.ToString("yyyyMMdd");
            var fechaFinCreacionParam = fechaFinCreacion.ToString("yyyyMMdd");

            // Same 0-means-all filters and latest-detail subquery, but read from a view whose own
            // FECHAINI must equal that latest start. The creation bound is fechaFinCreacion plus
            // one day, so with inclusive BETWEEN, a row created at any hour of fechaFinCreacion
            // still counts. There is no monitoring-date branch and no SECUENCIA column here.
            FormattableString query = $@"SELECT * FROM NOVCOTIZANTEFNPSM_VFM T WHERE 
                (CODEMPLEADO = {codEmpleado} OR {codEmpleado} = 0)
                AND (CODNOVEDAD = {codNovedad} OR {codNovedad} = 0)
                AND FECHAINI = (
                 SELECT MAX(VDE.FECHAINI) FROM VINCULACIONDET_TPP VDE
                 WHERE
                 VDE.NUMVINCULACION = T.NUMVINCULACION
                 AND VDE.FECHAINI IS NOT NULL
                 AND VDE.TIPOREG IN (1, 2)
                 AND VDE.FECHAINI <=  TO_DATE({fechaFinParam}, 'yyyyMMdd')
                 AND (VDE.FECHAFIN >=  TO_DATE({fechaIniParam}, 'yyyyMMdd') OR VDE.FECHAFIN IS NULL)
                )
                AND (
                 (EFECTOSFISCALESFECHA BETWEEN TO_DATE({fechaIniParam}, 'yyyyMMdd') AND TO_DATE({fechaFinParam}, 'yyyyMMdd'))
                 OR (EFECTOSFISCALESFECHA < TO_DATE({fechaIniParam}, 'yyyyMMdd') AND FECHACREACION BETWEEN TO_DATE({fechaIniParam}, 'yyyyMMdd') AND  (TO_DATE({fechaFinCreacionParam}, 'yyyyMMdd')+1) )
                )
                ORDER BY CODNOVEDAD, APELLIDO1, APELLIDO2, NOMBRE1, NOMBRE2";
            // At most 200 rows, in the order given by the ORDER BY.
            return await _contexto.NovedadCotizanteIXDEDOR_MFM.FromSqlInterpolated(query).Take(200).ToListAsync();
        }

        /// <summary>
        /// Seleccionar Ciudad
        /// </summary>
        /// <param name="codCiudad"></param>
        /// <returns></returns>
        public async Task<Ciudad_MH> SeleccionarCiudadAsync(decimal codCiudad)
        {
            // Null when the city code does not exist.
            return await _contexto.Ciudad_MH.FirstOrDefaultAsync(x => x.CODCIUDAD == codCiudad);
        }

        /// <summary>
        /// Seleccionar Juzgados
        /// </summary>
        /// <param name="codJuzgado"></param>
        /// <returns></returns>
        public async Task<Terceros_MFM> SeleccionarJuzgadoAsync(decimal codJuzgado)
        {
            // Matches the tercero only when ESJUZGADO contains "S"; otherwise the result is null
            // even if the code exists.
            return await _contexto.Terceros_MCL.FirstOrDefaultAsync(x => x.CODTERCERO == codJuzgado && x.ESJUZGADO.Contains("S"));
        }

        /// <summary>
        /// Seleccionar Mensaje
        /// </summary>
        /// <param name="codMensaje"></param>
        /// <returns></returns>
        public async Task<Mensaje_MPE> SeleccionarMensaje(string codMensaje)
        {
            // Null when no message has that code.
            return await _contexto.Mensaje_MPE.FirstOrDefaultAsync(x => x.CODMENSAJE == codMensaje);
        }

        /// <summary>
        /// Seleccionar empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public async Task<Empleado_MPP> SeleccionarEmpleado(decimal codEmpleado)
        {
            // Null when no employee has that code.
            return await _contexto.Empleado_MPP.FirstOrDefaultAsync(x => x.CODEMPLEADO == codEmpleado);
        }
        /// <summary>
        /// Crear una novedad periodica de Moa mensualidad Pago
        /// </summary>
        /// <param name="novedadPeriodica"></param>
        /// <param name="novedad"></param>
        /// <returns></returns>
        public async Task CrearNovedadPeriodicaMensualidadPago(NovPeriodica_MCL novedadPeriodica, PadreCotizanteViewModel novedad)
        {
            // Takes the entry with the highest sequence for the same link whose concept contains
            // "PADRESUPC"; it stays tracked, so its FECHAFIN change is saved below.
            var novedadPeriodicaMpp = await _contexto.NovPeriodica_MCL.Where(x => x.NUMVINCULACION == novedadPeriodica.NUMVINCULACION && x.CODCONCEPTO.Contains("PADRESUPC")).OrderByDescending(x => x.SECUENCIANOVPERIODICA).FirstOrDefaultAsync();

            // First day of the current month, the base for every date below.
            var fechaNomina = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var fechaFin = fechaNomina.AddMonths(1).AddDays(-1);
            // Example: in a 31-day month that follows a 28-day month, fechaFin is this month's
            // 31st and fechaNominaAnterior is the previous month's 28th. fechaNominaActual
            // below comes out the same as fechaFin.
            var fechaNominaAnterior = fechaNomina.AddDays(-1);
            var fechaNominaActual = fechaNomina.AddMonths(1).AddDays(-1);
            if (novedadPeriodicaMpp != null)
            {
                // Example: called on the 3rd, the previous entry ends on the last day of last
                // month and the new one starts on the 1st of this month; called on the 10th, the
                // previous entry ends on this month's last day and the new one starts on the 1st
                // of next month.
                if (DateTime.Now.Day <= 5)
                {
                    novedadPeriodicaMpp.FECHAFIN = fechaNominaAnterior;
                    novedadPeriodica.FECHAINI = fechaNomina;
                }
                else
                {
                    novedadPeriodicaMpp.FECHAFIN = fechaNominaActual;
                    novedadPeriodica.FECHAINI = fechaNomina.AddMonths(1);
                }
            }
            else
            {
                // With no previous entry, the new one starts on the 1st of the current month
                // whatever the day.
                novedadPeriodica.FECHAINI = fechaNomina;
            }
            // The sequence is taken over every entry of the link, not only "PADRESUPC" ones, and
            // these calls run synchronously.
            var novedadMax = _contexto.NovPeriodica_MCL.Where(x => x.NUMVINCULACION == novedadPeriodica.NUMVINCULACION);
            // Next sequence is the maximum plus one; with no rows the value stays 1, so the new
            // entry gets 2.
            decimal consecutivoSP = 1;
            if (novedadMax.Any()) consecutivoSP = novedadMax.Max(x => x.SECUENCIANOVPERIODICA);
            novedadPeriodica.SECUENCIANOVPERIODICA = consecutivoSP + 1;
            _contexto.NovPeriodica_MCL.Add(novedadPeriodica);
            // If the parent record exists, its VALORUPC takes the new entry's VALOR.
            var novedadPadre = _contexto.NovedadPadreCotizante_MFM.Where(x => x.CODNOVEDAD == novedad.NovedadPadreCotizante.CODNOVEDAD).FirstOrDefault();
            if (novedadPadre != null) novedadPadre.VALORUPC = novedadPeriodica.VALOR;
            // A single SaveChanges writes the closed previous entry, the new entry and the
            // VALORUPC change together.
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Cerrar una novedad periodica de Moa mensualidad Pago
        /// </summary>
        /// <param name="novedadPeriodica"></param>
        /// <param name="novedad"></param>
        /// <returns></returns>
        public async Task CerrarNovedadPeriodicaMensualidadPago(NovPeriodica_MCL novedadPeriodica, PadreCotizanteViewModel novedad)
        {
            // Same lookup as when creating; here nothing is added, and the argument only supplies
            // NUMVINCULACION.
            var novedadPeriodicaMpp = await _contexto.NovPeriodica_MCL.Where(x => x.NUMVINCULACION == novedadPeriodica.NUMVINCULACION && x.CODCONCEPTO.Contains("PADRESUPC")).OrderByDescending(x => x.SECUENCIANOVPERIODICA).FirstOrDefaultAsync();
            var fechaNomina = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var fechaFin = fechaNomina.AddMonths(1).AddDays(-1);
            var fechaNominaAnterior = fechaNomina.AddDays(-1);
            var fechaNominaActual = fechaNomina.AddMonths(1).AddDays(-1);
            if (novedadPeriodicaMpp != null)
            {
                // The same day-5 rule: on or before the 5th, the entry ends on the previous
                // month's last day, otherwise on the current month's last day.
                if (DateTime.Now.Day <= 5)
                {
                    novedadPeriodicaMpp.FECHAFIN = fechaNominaAnterior;
                }
                else
                {
                    novedadPeriodicaMpp.FECHAFIN = fechaNominaActual;
                }
                // Saving happens only inside this branch, so when no matching entry exists nothing
                // is written.
                _contexto.SaveChanges();
            }
        }

    }
}
