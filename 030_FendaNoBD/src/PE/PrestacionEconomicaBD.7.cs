/*
 * Reads and updates economic benefit, severance payment, garnishment and payroll novelty data in
 * an Oracle database, and builds prescription records in memory from lists passed in by the
 * caller. Most methods build SQL text and run it through a DapperBD opened on
 * Motor.CadenaConexionFM inside a using block, so each call opens and disposes its own connection
 * and no state is kept between calls. Two methods read through the EF Core context _contexto
 * instead. DiasHabiles depends on DiasNoHabilesAsync, subtracting the calendar's non-working day
 * count from a plain day span.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Builds prescription records for the confirmed retirements in vinculaciones, in memory
        /// only. Benefits are first narrowed by pension type, concept and amount tolerance. Each
        /// binding is then left-joined to them by employee code, and benefits not requested after
        /// the retirement are swapped for a placeholder. A second join keeps bindings retired on or
        /// before the cutoff that either have no benefit under their employee code or have one
        /// whose request date equals the retirement date with a different entity or employee. A
        /// binding matched several times can yield several records.
        /// </summary>
        public List<EmpleadoPrescripcion_MPE> ObtenerPrescripcionesXEntidad(decimal CodEmpleado, List<EmpleadoEntidadActiva> vinculaciones, List<PrestacionEconomica_MPE> prestacionesEconomicas)
        {
            // Pension type codes the benefit filter accepts; any other CODTIPOPENSION is dropped.
            List<decimal> tiposPrestacion = new List<decimal>
            {
                5
                ,7
            };
            // Tolerance for the amount comparison below, read from configuration with a default of
            // 15; int.Parse throws if the stored value is not an integer. Example: VALORPAGARPEN
            // 100 and VALORAPROPIARSERVIDORP 110 differ by 10, which is within 15, so that benefit
            // is kept.
            int dias = int.Parse(Motor.LeerConfiguracion2("INTCES_DIASCONT", "15"));
            int meses = int.Parse(Motor.LeerConfiguracion2("PREECO_MESPRE", "36"));
            // Cutoff for the final filter: only retirements dated on or before this value produce
            // a record.
            DateTime fechaDefault = new DateTime(2000, 1, 1);
            var FNAPen = prestacionesEconomicas
                .Where(pe => tiposPrestacion.Contains(pe.CODTIPOPENSION) && pe.CODCONCEPTOPRESTACION.Equals(Constantes.SELNONOR_Fondo_EXCESO_Y_NO_VALE_ACCIONES))
                .Where(pe => Math.Abs((decimal)pe.VALORPAGARPEN - pe.VALORAPROPIARSERVIDORP) <= dias)
                .Select(pe => new { pe.CODENTIDAD, pe.CODEMPLEADO, pe.FECHASOLICITUD }).ToList();

            // Left join: each binding is paired with every filtered benefit of the same employee,
            // or with null when there is none. Bindings without a retirement date, or whose
            // retirement is not confirmed with "S", are dropped here.
            var vinculacionesPen = vinculaciones
                         .GroupJoin(FNAPen,
                                    v => v.CODEMPLEADO,
                                    pe => pe.CODEMPLEADO,
                                    (v, peGroup) => new { v, peGroup })
                         .SelectMany(a => a.peGroup.DefaultIfEmpty(),
                                     (a, pe) => new { a, pe })
                       .Where(a => a.a.v.RETIROFECHA.HasValue && a.a.v.RETIROCONFIRMADO == "S")
                       .Select(a =>
                       {
                           var v = a.a.v;
                           var pe = a.pe;

                           // A benefit is valid only when it was requested after the retirement; a
                           // missing benefit also counts as valid at this point.
                           var isValidPe = pe == null || pe.FECHASOLICITUD > v.RETIROFECHA;
                           // After ToList, any pairing without a valid benefit gets a placeholder
                           // with zero entity and employee codes and the current time. This keeps
                           // Pe non-null for every row and keeps the same anonymous type, so both
                           // lists can be joined again below.
                           return new { Vinculacion = v, Pe = pe, IsValidPe = isValidPe };
                       })
                       .ToList()
                       .Select(result => new
                       {
                           Vinculacion = result.Vinculacion,
                           Pe = result.IsValidPe && result.Pe != null ? result.Pe : new { CODENTIDAD = decimal.Zero, CODEMPLEADO = decimal.Zero, FECHASOLICITUD = DateTime.Now }
                       })
                       .ToList();

            // Joins every binding row, repeated once per pairing, against all Pe values by
            // employee code, then keeps only the rows that pass the cutoff and the entity/date
            // rule. Each survivor maps to a record with the caller's CodEmpleado, the binding's
            // entity and retirement date, zero amounts, and state and request dates set to the
            // current time.
            return vinculacionesPen.Select(x => x.Vinculacion).ToList()
                     .GroupJoin(vinculacionesPen.Select(x => x.Pe).ToList(),
                                v => v.CODEMPLEADO,
                                pe2 => pe2.CODEMPLEADO,
                                    (v, pe2) => new { v, pe2 })
                     .SelectMany(a => a.pe2.DefaultIfEmpty(),
                                     (a, pe) => new { a, pe })
                       .Where(a => a.a.v.RETIROCONFIRMADO == "S"
                       && a.a.v.RETIROFECHA.HasValue && a.a.v.RETIROFECHA <= fechaDefault
                       && ((a.pe != null && a.pe.FECHASOLICITUD == a.a.v.RETIROFECHA
                            && (a.pe.CODENTIDAD != a.a.v.CODENTIDAD || a.pe.CODEMPLEADO != a.a.v.CODEMPLEADO)) || a.pe == null))
                       .Select(a => new EmpleadoPrescripcion_MPE
                       {
                           Entidad = string.Empty,
                           FechaRetiro = a.a.v.RETIROFECHA.Value,
                           CodTipoPremisa = Constantes.PREM_PREESCRIPCION_CONSOLIDADO,
                           CodEmpleado = CodEmpleado,
                           CodEntidadPrescribe = a.a.v.CODENTIDAD,
                           ValorActualizacion = 0,
                           ValorAhorroFomentoEmpresarial = 0,
                           ValorInteresesAhorroFomentoEmpresarial = 0,
                           FechaEstado = DateTime.Now,
                           FechaSolicitud = DateTime.Now,
                       })
                       .ToList();
        }

        /// <summary>
        /// Adds months with DateTime.AddMonths, which clamps to the last day of the target month,
        /// so the 31st of January plus one month gives the 28th or 29th of February.
        /// DateTime.MinValue is rejected with ArgumentException before the addition.
        /// </summary>
        public DateTime AddMonths(DateTime dateTime, int months)
        {
            if (dateTime == DateTime.MinValue)
            {
                throw new ArgumentException("La fecha no puede ser DateTime.MinValue", nameof(dateTime));
            }
            // Realizar la suma de meses
            return dateTime.AddMonths(months);
        }

        /// <summary>
        /// Working days between two dates: the whole-day difference minus the non-working days the
        /// calendar lists in that range. Example: from the 1st to the 10th is 9 days, and with 2
        /// non-working days it returns 7. Returns null when the start date is missing, and waits
        /// synchronously on the async count through Result.
        /// </summary>
        private decimal? DiasHabiles(decimal codCalendario, DateTime? fechaIni, DateTime fechaFin)
        {
            if (!fechaIni.HasValue)
                return null; // Manejo de null si la fecha es indefinida

            var diasNoHabiles = DiasNoHabilesAsync(codCalendario, fechaIni, fechaFin);
            int totalDias = (fechaFin.Date - fechaIni.Value.Date).Days;
            int diasHabiles = totalDias - Convert.ToInt32(diasNoHabiles.Result);
            return (decimal)diasHabiles;
        }

        /// <summary>
        /// Counts the rows of CalendarioDet_TH for the calendar whose FECHANOHABIL lies between the
        /// two timestamps. Oracle BETWEEN includes both ends. FechaIni must have a value, because
        /// .Value throws InvalidOperationException otherwise.
        /// </summary>
        public async Task<decimal> DiasNoHabilesAsync(decimal CodCalendario, DateTime? FechaIni, DateTime FechaFin)
        {

            // HH gives a 24-hour value, matching the HH24 mask in TO_DATE.
            string fechaInicial = FechaIni.Value.ToString("yyyy-MM-dd HH:mm:ss");
            string fechaFinal = FechaFin.ToString("yyyy-MM-dd HH:mm:ss");

            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                string query = $@"SELECT COUNT(*) 
                            FROM CalendarioDet_TH
                            WHERE CODCALENDARIO = {CodCalendario}
                            AND FECHANOHABIL BETWEEN TO_DATE('{fechaInicial}', 'YYYY-MM-DD HH24:MI:SS')
                            AND TO_DATE('{fechaFinal}', 'YYYY-MM-DD HH24:MI:SS')";

                // COUNT(*) is read back as a decimal.
                return (await dapperBD.SeleccionarRegistro<decimal>(query));
            }
        }

        /// <summary>
        /// Moves the pending payroll contribution concepts of one benefit to their next payment
        /// state, but only after checking the benefit's two payroll dates.
        /// </summary>
        public async Task ActualizarEsatdoRegistrosFNA(decimal codPrestacion)
        {
            // Consulta para verificar si FECHANOMINAACTUAL y FECHANOMINAMOVIMIENTO son iguales
            var queryVerificar = $@"SELECT 
                                    CASE 
                                        WHEN FECHANOMINAACTUAL = FECHANOMINAMOVIMIENTO 
                                        THEN 1 
                                        ELSE 0 
                                    END AS SonIguales
                                FROM PENPRESTACIONECONOMICA 
                                WHERE CODPRESTACIONECONOMICA = @codPrestacion";

            // Filtra los conceptos que pagan 50% o 25%
            var porcentaje = string.Join(", ", Constantes.CONCEPTONOMINA_25, Constantes.CONCEPTONOMINA_50);

            // Subconsulta para contar conceptos no procesados para el 100%
            var subqueryConteo = $@"SELECT COUNT(*) AS CONTEO
                                FROM PENCONCEPTONOMINAAPORTE 
                                WHERE CODPRESTACIONECONOMICA = @codPrestacion 
                                    AND CODESTADOCPTONOMINA <> {Constantes.ESTADOPROCESADOCPTNOMINA} 
                                    AND CODESTADOPAGOCPTONOMINA = {Constantes.ESTADOPAGOCONCEPTONOMINA}";

            // Consulta principal para actualizar los estados de FNA
            var queryActualizar = $@"UPDATE PENCONCEPTONOMINAAPORTE 
                                SET CODESTADOPAGOCPTONOMINA = 
                                    CASE 
                                        WHEN CODCONCEPTONOMINA IN ({porcentaje}) THEN {Constantes.COUNT_DESCUENTO_FNA}
                                        WHEN CODCONCEPTONOMINA = {Constantes.CONCEPTONOMINA_100} THEN
                                            CASE WHEN ({subqueryConteo}) > 0 THEN 
                                                {Constantes.ESTADOPAGOCONCEPTONOMINA} 
                                            ELSE 
                                                {Constantes.ESTADOPAGOCPTNOMINARETIROCONTABILIZADO} -- Estado Contabilizado
                                            END
                                        ELSE CODESTADOPAGOCPTONOMINA
                                    END
                                WHERE 
                                    CODCONCEPTONOMINA IN ({Constantes.CONCEPTONOMINA_100}, {Constantes.CONCEPTONOMINA_50}, {Constantes.CONCEPTONOMINA_25}) 
                                    AND CODPRESTACIONECONOMICA = @codPrestacion 
                                    AND CODESTADOPAGOCPTONOMINA = {Constantes.ESTADOPAGOCONCEPTONOMINA}";


            // The update only touches the benefit's rows for the 100, 50 and 25 concepts that are
            // still in the pending payment state. The 25 and 50 concepts get COUNT_DESCUENTO_FNA.
            // The 100 concept stays pending while the subquery finds any row of the benefit that
            // is pending payment but not processed, including itself; otherwise it moves to the
            // accounted retirement state. Oracle evaluates that count against the table as it
            // stood before the statement.
            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                // The query returns 1 when FECHANOMINAACTUAL equals FECHANOMINAMOVIMIENTO and 0
                // otherwise, including when either date is null.
                var diferentesFechas = await dapperBD.SeleccionarRegistro<bool>(queryVerificar, new Dictionary<string, object>
                {
                    { "@codPrestacion", codPrestacion }
                });

                // Returning on true means the update runs only when the check yields 0.
                if (diferentesFechas) return;
                // Actualizar los estados en PENCONCEPTONOMINAAPORTE
                await dapperBD.Ejecutar(queryActualizar, new Dictionary<string, object> { { "@codPrestacion", codPrestacion } });
            }
        }

        /// <summary>
        /// Unpaid severance rows for the employee: CODTIPOVALORCESANTIA 1 and no payment state, the
        /// same three conditions ObtenerPagoCesantia applies through EF.
        /// </summary>
        public async Task<List<PagoCesantia_MCL>> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                string query = "SELECT * FROM SELNONOR_PAGOCESANTIA_MCL WHERE CODEMPLEADO = " + codEmpleado + " AND CODTIPOVALORCESANTIA = 1 AND CODESTADOPAGOCESANTIA IS NULL";

                return (await dapperBD.SeleccionarListaAsyncQuery<PagoCesantia_MCL>(query)).ToList();

            }
        }
        /// <summary>
        /// Widens the search to every PENEMPLEADO record that shares this employee's document type
        /// and number. Unpaid severance rows stored under other employee codes of the same person
        /// are therefore returned too, mapped to PagoCesantiaExt_MCL.
        /// </summary>
        public async Task<List<PagoCesantiaExt_MCL>> SeleccionarPagosCesantiasExternas(decimal codEmpleado)
        {
            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {

                string query = @"SELECT * FROM SELNONOR_PAGOCESANTIA_MCL WHERE CODEMPLEADO IN 
                                    (SELECT CODEMPLEADO FROM PENEMPLEADO WHERE 
                                    CODTIPODOCUMENTOACRE = (SELECT CODTIPODOCUMENTOACRE FROM PENEMPLEADO WHERE CODEMPLEADO=" + codEmpleado + @")
                                    AND NROSDOCUMENTO IN (SELECT NROSDOCUMENTO FROM PENEMPLEADO WHERE CODEMPLEADO=" + codEmpleado + @"))
                                    AND CODTIPOVALORCESANTIA = 1 AND CODESTADOPAGOCESANTIA IS NULL";

                return (await dapperBD.SeleccionarListaAsyncQuery<PagoCesantiaExt_MCL>(query)).ToList();
            }
        }

        /// <summary>
        /// Lists the garnishment amounts in ESTADO_VIGENTE state. Name and document come from the
        /// account employee (CODEMPLEADOCTA) when that join finds a row, and from the employee
        /// otherwise.
        /// </summary>
        public async Task<List<InformacionEmbargo>> CargarEmbargos(decimal codTipoDocumento, string numeroDocumento)
        {
            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                var query = @"SELECT 
                CASE WHEN EMP.CODEMPLEADO IS NULL THEN PEN.NOMBRECOMPLETO ELSE EMP.NOMBRECOMPLETO END AS NOMBRECOMPLETO,
                CASE WHEN EMP.CODEMPLEADO IS NULL THEN PEN.NROSDOCUMENTO ELSE EMP.NROSDOCUMENTO END AS NROSDOCUMENTO,
                MON.MONTOCESANTIA AS MONTOEMBARGADORETROACTIVO,
                MONITERES AS MONTOINTERESES, 
                MONACTUALIZACION AS MONTOACTUALIZACION,
                FECHAAPLICACIONEMBARGO AS FECHAAPLICACION,
                NUMEROORDEN,
                MON.CODMONTOSEMBARGOS
                FROM PENMONTOSEMBARGOS MON
                LEFT JOIN PENEMPLEADO PEN ON MON.CODEMPLEADO = PEN.CODEMPLEADO
                LEFT JOIN PENEMPLEADO EMP ON MON.CODEMPLEADOCTA = EMP.CODEMPLEADO
                WHERE MON.CODESTADOMONTOSEMBARGO = " + Constantes.ESTADO_VIGENTE + " AND ";

                // For this document type the number is matched numerically against either joined
                // employee.
                if (codTipoDocumento == Constantes.PEN_TIPO_DOCUMENTO_C)
                {
                    // A number that does not parse as long returns an empty list without running
                    // the query.
                    if (!long.TryParse(numeroDocumento, out var parsedNumeroDocumento))
                        return new List<InformacionEmbargo>();
                    // Appending the parsed value means only digits, with an optional sign, reach
                    // the SQL text.
                    query = query + "(PEN.NROSDOCUMENTO = " + parsedNumeroDocumento + " OR EMP.NROSDOCUMENTO =" + parsedNumeroDocumento + ")";
                }
                else
                    query = query + " NUMDOCEXTERNO = '" + numeroDocumento?.Replace("'", "''") + "'";

                return (await dapperBD.SeleccionarListaAsyncQuery<InformacionEmbargo>(query)).ToList();
            }
        }

        /// <summary>
        /// Same shape as CargarEmbargos, applied to current payroll detail rows whose liquidation
        /// has no economic benefit linked. The result carries the beneficiary, creditor, subsidy
        /// and other amounts.
        /// </summary>
        public async Task<List<InformacionNovedades>> CargarNovedades(decimal codTipoDocumento, string numeroDocumento)
        {
            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                var query = @"Select 
                CASE WHEN EMP.CODEMPLEADO IS NULL THEN PEN.NOMBRECOMPLETO ELSE EMP.NOMBRECOMPLETO END AS NOMBRECOMPLETO,
                CASE WHEN EMP.CODEMPLEADO IS NULL THEN PEN.NROSDOCUMENTO ELSE EMP.NROSDOCUMENTO END AS NROSDOCUMENTO, 
                MONTOBENEFICIARIO AS VALORBENEFICIARIO,
                MONTOACREEDOR AS VALORACREEDOR,
                MONTOSUBSIDIOALIMENTACION AS VALORSUBSIDIOALIMEN,
                MONTOTRANSPORTE AS VALORSUBSIDIOTRANS,
                MONTOOTROS AS VALOROTROS,
                FECHAAPLICACIONNOVEDAD AS FECHAAPLICACION,
                NUMEROORDEN,
                LND.CODLIQUIDACIONNOMINADET
                FROM PENLIQUIDACIONNOMINADET LND
                INNER JOIN PENLIQUIDACIONNOMINA LN ON LND.CODLIQUIDACIONNOMINA = LN.CODLIQUIDACIONNOMINA 
                LEFT JOIN PENEMPLEADO PEN ON LND.CODEMPLEADO = PEN.CODEMPLEADO
                LEFT JOIN PENEMPLEADO EMP ON LND.CODEMPLEADOCTA = EMP.CODEMPLEADO
                WHERE LND.CODESTADONOMINA = " + Constantes.ESTADO_VIGENTE +
                "AND LN.CODPRESTACIONECONOMICA IS NULL AND ";

                if (codTipoDocumento == Constantes.PEN_TIPO_DOCUMENTO_C)
                {
                    // Parsed as int here, so a number beyond Int32 range, such as 3000000000,
                    // gives an empty list.
                    if (!int.TryParse(numeroDocumento, out var parsedNumeroDocumento))
                        return new List<InformacionNovedades>(); 
                    query = query + "(PEN.NROSDOCUMENTO = " + parsedNumeroDocumento + " OR EMP.NROSDOCUMENTO = " + parsedNumeroDocumento + ") ";
                }
                else
                    query = query + " NUMDOCEXTERNO = '" + numeroDocumento?.Replace("'", "''") +"'";

                return (await dapperBD.SeleccionarListaAsyncQuery<InformacionNovedades>(query)).ToList();
            }
        }

        /// <summary>
        /// Loads one benefit with its pension type name, the employee's name, document, payroll
        /// date and retirement date, and the recognized spouse's data. The inner joins mean a
        /// benefit without a matching pension type or employee returns no row. The spouse join only
        /// accepts rows whose CONYUGUERECONOCIDO equals the catalog detail identified as 'si', and
        /// that scalar subquery must return a single row. With no spouse, the name and document
        /// come back empty and MOSTRARBOTONCONYUGUE is 'text-dark' instead of 'text-info'.
        /// </summary>
        public async Task<Prestacion_M> ObtenerPrestacionAsync(decimal codPrestacion)
        {
            using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                string query = @"SELECT PEN.*, 
                                  TPN.DESTIPOPENSION AS STRNOMBRETIPOPENSION, 
                                  TPE.NOMBRECOMPLETO AS STRNOMBRESERVIDOR,
                                  TPE.NROSDOCUMENTO AS STRNUMERODOCUMENTO,
                                  TPE.FECHANOMINAACTUAL AS FECHANOMINAACTUAL,
                                  (CASE
                                        WHEN (TPC.APECONYUGUEVIVO IS NULL OR TPC.PRINOMCONYUGUEVIVO IS NULL)
                                        THEN
                                        ''
                                        ELSE
                                            (TPC.PRINOMCONYUGUEVIVO||' '||TPC.SEGNOMCONYUGUEVIVO||' '||TPC.APECONYUGUEVIVO)
                                        END
                                    ) AS STRNOMBRECONYUGUEVIVO,
                                    (CASE
                                        WHEN (TPC.PRINOMCONYUGUEVIVO IS NULL OR TPC.APECONYUGUEVIVO IS NULL)
                                        THEN
                                        'text-dark'
                                        ELSE
                                        'text-info'
                                        END
                                    ) AS MOSTRARBOTONCONYUGUE,
                                    (CASE
                                        WHEN (TPC.NROSDOCUMENTO IS NULL)
                                        THEN
                                        ''
                                        ELSE
                                            (TPC.NROSDOCUMENTO)
                                        END
                                    ) AS STRNUMERODOCUMENTOCONYUGUE,
                                  TPE.FECHARETIRO AS FECHARETIRO
                                  FROM PEN_PRESTACIONECONOMICA_MPE PEN 
                                  INNER JOIN FIS_PENTIPOSPEN_M TPN ON TPN.CODTIPOPENSION = PEN.CODTIPOPENSION 
                                  INNER JOIN PEN_EMPLEADO_MPE TPE ON TPE.CODEMPLEADO = PEN.CODEMPLEADO
                                  LEFT JOIN PEN_CONYUGUEPENSIONADO_MCL TPC ON TPC.CODPENSIONADO = TPE.CODEMPLEADO
                                  AND TPC.CONYUGUERECONOCIDO = (SELECT CODCATALOGODET FROM CATALOGO_DET WHERE CODCATALOGOMAESTRO = " + Constantes.CATALOGO_SINO + " AND IDENTIDENTIFICADOR = 'si') " +
                                  " WHERE PEN.CODPRESTACIONECONOMICA = " + codPrestacion;
                return (await dapperBD.SeleccionarRegistro<Prestacion_M>(query));
            }
        }

        /// <summary>
        /// Synchronous EF read of unpaid severance rows with type 1 for one employee.
        /// </summary>
        public List<PagoCesantia_MCL> ObtenerPagoCesantia(decimal codEmpleado)
        {
            return _contexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOVALORCESANTIA == 1 && x.CODESTADOPAGOCESANTIA == null).ToList();
        }

        /// <summary>
        /// Loads every row of the auxiliary benefit state table, unfiltered.
        /// </summary>
        public async System.Threading.Tasks.Task<List<EstadoPrestacionAuxilio_MPE>> ObtenerListaEstadoPrestacionAuxilio()
        {
            return await _contexto.EstadoPrestacionAuxilio_MPE.ToListAsync();
        }

        /// <summary>
        /// Reads the retirement benefit code that the candidate table links to this benefit,
        /// aliased CODPRESTACIONREF so it maps onto PrestacionPrescripcionSXM. Candidate rows
        /// without a linked retirement benefit are ignored.
        /// </summary>
        public async Task<PrestacionPrescripcionSXM> ObtenerPrestacionEconomicaREF(decimal codPrestacionEconomica)
        {
            using (var context = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                return await context.SeleccionarRegistro<PrestacionPrescripcionSXM>(@"SELECT CODPRESTACIONPENRETIRO AS CODPRESTACIONREF
                                                                                    FROM PENPRESTACIONECONOMICA_CANDIDATO 
                                                                                    WHERE CODPRESTACIONPENRETIRO IS NOT NULL
                                                                                    AND CODPRESTACIONECONOMICA = " + codPrestacionEconomica);
            }
        }
    }
}
