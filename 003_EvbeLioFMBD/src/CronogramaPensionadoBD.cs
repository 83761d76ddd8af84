/*
 * Moves settlement process rows (LiquidacionBaseProceso_MCL) through schedule states and builds
 * the payment lists for a schedule, all through one PensionadoContexto that the class creates and
 * later disposes. A row starts with a null ESTADOENCRONOGRAMA, takes A with schedule text and date
 * on assignment, and takes R with a report date when its payment is reported. ReversarPagos
 * returns R rows to A for a NUMVINCULACION range, and RemoverCronogramaAPensionado clears a row
 * back to null. Each Cargar method lists the rows that one of these steps acts on, or computes net
 * values by subtracting RI concept rows, using LINQ or raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Data.Entity.Core.Objects;
using EvbeLio.FM.BD.Contexto;
using PensionadoContexto = EvbeLio.PE.BD.Contexto.PensionadoContexto;

namespace EvbeLio.FM.BD
{
    public partial class CronogramaPensionadoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Every method queries and saves through this one context, so SaveChanges in one method
        /// also writes any other pending changes tracked by it.
        /// </summary>
        private PensionadoContexto _pensionadoContexto;

        public CronogramaPensionadoBD(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            _pensionadoContexto = new PensionadoContexto(this.Motor);
        }

        /// <summary>
        /// The context is disposed only on an explicit dispose, but the reference is cleared on
        /// both paths before the base class is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._pensionadoContexto.Dispose();
            }
            this._pensionadoContexto = null;
            base.Dispose(disposing);
        }

        public List<EvbeLio.PE.Modelo.Banco_MPE> SeleccionarBancoLista()
        {
            // Loads the whole bank table with no filter.
            return _pensionadoContexto.Banco_MH.ToList();
        }

        /// <summary>
        /// Finds the row by NUMVINCULACION, CODNOMINA and CODPROCESO, then sets state A, the
        /// schedule text and the assignment time. It does not check the current state, so an R row
        /// would be overwritten. A missing row is skipped silently, with nothing saved.
        /// </summary>
        public void AsignarCronogramaAPensionado(FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {
            var lbp = _pensionadoContexto.LiquidacionBaseProceso_MCL
                .FirstOrDefault(x => x.NUMVINCULACION == cronogramaItemSeleccionado.NumVinculacion
                    && x.CODNOMINA == cronogramaItemSeleccionado.CodNomina
                    && x.CODPROCESO == cronogramaItemSeleccionado.CodProceso);

            if (lbp != null)
            {
                lbp.CODCRONOGRAMATEXTO = codCronogramaTexto;
                lbp.ESTADOENCRONOGRAMA = EvbeLio.FM.Modelo.EnumEstadoEnCronograma.A.ToString();
                lbp.FECHACRONOGRAMAASIGNADO = DateTime.Now;
                _pensionadoContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Lists the rows of the given bank not yet in a schedule (no state), the ones that
        /// AsignarCronogramaAPensionado can take.
        /// </summary>
        public List<FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M> CargarParaAsignarCronogramaAPensionado(string codNomina, decimal codProceso, decimal codBanco)
        {
            // Inner join on NUMVINCULACION and CODNOMINA only, so a process row with no
            // LiquidacionBase row is left out. The bank filter applies to the LiquidacionBase row.
            var result = from lbp in _pensionadoContexto.LiquidacionBaseProceso_MCL
                         join lb in _pensionadoContexto.LiquidacionBase_MCL
                         on new { lbp.NUMVINCULACION, lbp.CODNOMINA } equals new { lb.NUMVINCULACION, lb.CODNOMINA }
                         where lbp.CODNOMINA == codNomina
                         && lbp.CODPROCESO == codProceso
                         && lb.CODBANCO == codBanco
                         && lbp.ESTADOENCRONOGRAMA == null
                         select new FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M()
                         {
                             // CodTipoCuenta is filled here but not in the removal list.
                             NumVinculacion = lbp.NUMVINCULACION,
                             CodNomina = lbp.CODNOMINA,
                             CodProceso = lbp.CODPROCESO,
                             CodTipoCuenta = lb.TIPOCUENTA
                         };

            return result.ToList();
        }

        public List<FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M> CargarParaRemoverCronogramaAPensionado(string codNomina, decimal codProceso, decimal codBanco)
        {
            // Same join and filters as the assignment list, but it keeps state A rows, the ones
            // RemoverCronogramaAPensionado can clear.
            var result = from lbp in _pensionadoContexto.LiquidacionBaseProceso_MCL
                         join lb in _pensionadoContexto.LiquidacionBase_MCL
                         on new { lbp.NUMVINCULACION, lbp.CODNOMINA } equals new { lb.NUMVINCULACION, lb.CODNOMINA }
                         where lbp.CODNOMINA == codNomina
                         && lbp.CODPROCESO == codProceso
                         && lb.CODBANCO == codBanco
                         && lbp.ESTADOENCRONOGRAMA == EvbeLio.FM.Modelo.EnumEstadoEnCronograma.A.ToString()
                         select new FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M()
                         {
                             NumVinculacion = lbp.NUMVINCULACION,
                             CodNomina = lbp.CODNOMINA,
                             CodProceso = lbp.CODPROCESO
                         };

            return result.ToList();
        }

        /// <summary>
        /// Clears the schedule text, state and assignment date, which puts the row back in the
        /// assignment list. FECHACRONOGRAMAREPORTADO is left as it is, and a missing row is
        /// skipped.
        /// </summary>
        public void RemoverCronogramaAPensionado(FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M cronogramaItemSeleccionado)
        {
            var lbp = _pensionadoContexto.LiquidacionBaseProceso_MCL
                .FirstOrDefault(x => x.NUMVINCULACION == cronogramaItemSeleccionado.NumVinculacion
                    && x.CODNOMINA == cronogramaItemSeleccionado.CodNomina
                    && x.CODPROCESO == cronogramaItemSeleccionado.CodProceso);

            if (lbp != null)
            {
                lbp.CODCRONOGRAMATEXTO = null;
                lbp.ESTADOENCRONOGRAMA = null;
                lbp.FECHACRONOGRAMAASIGNADO = null;
                _pensionadoContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Bulk SQL update that puts R rows of one schedule back to A and clears their report date.
        /// BETWEEN is inclusive: with a range of 100 to 200, rows 100 and 200 are both reversed.
        /// The update goes straight to the database, so entities this context already loaded keep
        /// their old values.
        /// </summary>
        public void ReversarPagos(string codCronogramaTexto, decimal numVinculacionIni, decimal numVinculacionFin)
        {
            List<object> parametros = new List<object>();

            // Each value is added to parametros by CrearParamEF, and the returned text is placed
            // in the SQL.
            string sql = "UPDATE LIQUIDACIONBASEPROCESO_TCL " +
                "SET ESTADOENCRONOGRAMA = " + Motor.CrearParamEF(parametros, EvbeLio.FM.Modelo.EnumEstadoEnCronograma.A.ToString()) + ", " +
                    "FECHACRONOGRAMAREPORTADO = NULL " +
                "WHERE CODCRONOGRAMATEXTO = " + Motor.CrearParamEF(parametros, codCronogramaTexto) + " " +
                    "AND ESTADOENCRONOGRAMA = " + Motor.CrearParamEF(parametros, EvbeLio.FM.Modelo.EnumEstadoEnCronograma.R.ToString()) + " " +
                    "AND NUMVINCULACION BETWEEN " + Motor.CrearParamEF(parametros, numVinculacionIni) + " AND " + Motor.CrearParamEF(parametros, numVinculacionFin);

            _pensionadoContexto.Database.ExecuteSqlCommand(sql, parametros.ToArray());
        }

        /// <summary>
        /// Sets state R and the report time on one row without checking that it was A. A missing
        /// row is skipped, with nothing saved.
        /// </summary>
        public void ActualizarReportadoPago(decimal numVinculacion, string codNomina, decimal codProceso)
        {
            var lbp = _pensionadoContexto.LiquidacionBaseProceso_MCL
                .FirstOrDefault(x => x.NUMVINCULACION == numVinculacion
                    && x.CODNOMINA == codNomina
                    && x.CODPROCESO == codProceso);

            if (lbp != null)
            {
                lbp.ESTADOENCRONOGRAMA = EvbeLio.FM.Modelo.EnumEstadoEnCronograma.R.ToString();
                lbp.FECHACRONOGRAMAREPORTADO = DateTime.Now;
                _pensionadoContexto.SaveChanges();
            }
        }

        /// <summary>
        /// The pensions assigned (A) to the schedule, ordered by NUMVINCULACION (the batches report and reverse by
        /// NUMVINCULACION range): payee and account of the settled pension, its representative when it has one, and
        /// the net value, the sum of its LIQUIDACION_TCL rows with RI rows subtracted, as CargarParaAsignarCooperativaLista
        /// adds them.
        /// </summary>
        public List<EvbeLio.FM.Modelo.PagoPensionado_M> CargarParaPagoLista(string codCronogramaTexto)
        {
            // The state text is computed once, outside the query, and compared as a plain string.
            string estadoAsignado = EvbeLio.FM.Modelo.EnumEstadoEnCronograma.A.ToString();

            // Inner joins to LiquidacionBase, Vinculacion and Empleado drop any assigned row that
            // lacks one of them.
            var result = from lbp in _pensionadoContexto.LiquidacionBaseProceso_MCL
                         join lb in _pensionadoContexto.LiquidacionBase_MCL
                         on new { lbp.NUMVINCULACION, lbp.CODNOMINA } equals new { lb.NUMVINCULACION, lb.CODNOMINA }
                         join v in _pensionadoContexto.Vinculacion_MPP on lbp.NUMVINCULACION equals v.NUMVINCULACION
                         join e in _pensionadoContexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                         join r in _pensionadoContexto.PensionadoRepresentante_MPP on lbp.NUMVINCULACION equals r.NUMVINCULACION into representantes
                         from r in representantes.DefaultIfEmpty()
                         where lbp.CODCRONOGRAMATEXTO == codCronogramaTexto
                         && lbp.ESTADOENCRONOGRAMA == estadoAsignado
                         orderby lbp.NUMVINCULACION
                         select new
                         {
                             lbp.NUMVINCULACION, v.CODEMPLEADO, lbp.CODNOMINA, lbp.CODPROCESO,
                             e.CODTIPODOCUMENTO, e.NUMDOCUMENTO, e.NOMBRE1, e.NOMBRE2, e.APELLIDO1, e.APELLIDO2,
                             lb.CODBANCO, lb.CODBANCOSUCURSAL, lb.TIPOCUENTA, lb.NUMCUENTA,
                             Representante = r,
                             VALOR = _pensionadoContexto.Liquidacion_MCL
                                 .Where(l => l.NUMVINCULACION == lbp.NUMVINCULACION && l.CODNOMINA == lbp.CODNOMINA)
                                 .Sum(l => (decimal?)(l.VALOR * (l.CLASECONCEPTO == "RI" ? -1 : 1)))
                         };

            // ToList ends the database query, so the names are joined in memory. Blank or null
            // parts are skipped, so "Ana", null, "Ruiz", " " becomes "Ana Ruiz".
            return result.ToList().Select(x => new EvbeLio.FM.Modelo.PagoPensionado_M()
            {
                NumVinculacion = x.NUMVINCULACION,
                CodEmpleado = x.CODEMPLEADO,
                CodNomina = x.CODNOMINA,
                CodProceso = x.CODPROCESO,
                Valor = x.VALOR.GetValueOrDefault(),
                CodTipoDocumento = x.CODTIPODOCUMENTO,
                NumDocumento = x.NUMDOCUMENTO,
                NombreCompleto = string.Join(" ", new[] { x.NOMBRE1, x.NOMBRE2, x.APELLIDO1, x.APELLIDO2 }.Where(n => !string.IsNullOrWhiteSpace(n))),
                CodBanco = x.CODBANCO,
                CodBancoSucursal = x.CODBANCOSUCURSAL,
                CodTipoCuenta = x.TIPOCUENTA,
                NumCuenta = x.NUMCUENTA,
                PensionadoRepresentante = x.Representante == null ? null : new EvbeLio.FM.Modelo.PagoPensionadoRepresentante_M()
                {
                    CODTIPODOCUMENTO = x.Representante.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = x.Representante.NUMERODOCUMENTO,
                    NombreCompleto = string.Join(" ", new[] { x.Representante.NOMBRE1, x.Representante.NOMBRE2, x.Representante.APELLIDO1, x.Representante.APELLIDO2 }.Where(n => !string.IsNullOrWhiteSpace(n)))
                }
            }).ToList();
        }

        public List<EvbeLio.FM.Modelo.PagoPensionadoEmbargoPrevio_M> CargarParaAsignarEmbargoListaPrevia(string codNominaProceso, decimal codCronograma, string[] codCuentaTipoCronogramaLista)
        {
            // codNominaProceso must be "nomina-proceso". For "N1-3", codNomina is "N1" and
            // codProceso is 3. With no '-' the index fails, and a non-numeric second part makes
            // Convert.ToDecimal throw.
            string codNomina = codNominaProceso.Split('-')[0];
            decimal codProceso = Convert.ToDecimal(codNominaProceso.Split('-')[1]);

            // Only Liquidacion rows with a SECUENCIANOVPERIODICA are kept. Each NUMVINCULACION,
            // CODNOMINA and sequence becomes one row whose VALOR is the net sum, with RI rows
            // subtracted.
            var result = from lbp in _pensionadoContexto.LiquidacionBaseProceso_MCL
                         join l in _pensionadoContexto.Liquidacion_MCL
                         on new { lbp.NUMVINCULACION, lbp.CODNOMINA } equals new { l.NUMVINCULACION, l.CODNOMINA }
                         where lbp.CODNOMINA == codNomina
                         && lbp.CODPROCESO == codProceso
                         && l.SECUENCIANOVPERIODICA.HasValue
                         group new { l } by new { l.NUMVINCULACION, l.CODNOMINA, SECUENCIANOVPERIODICA = l.SECUENCIANOVPERIODICA.Value } into gr
                         select new EvbeLio.FM.Modelo.PagoPensionadoEmbargoPrevio_M
                         {
                             CODNOVPERIODICA = gr.Key.SECUENCIANOVPERIODICA,
                             NUMVINCULACION = gr.Key.NUMVINCULACION,
                             CODNOMINA = gr.Key.CODNOMINA,
                             VALOR = gr.Sum(x => x.l.VALOR * (x.l.CLASECONCEPTO == "RI" ? -1 : 1))
                         };

            return result.ToList();
        }

        public List<FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM> CargarParaAsignarCooperativaLista(string codNominaProceso, decimal codCronograma, string[] codCuentaTipoCronogramaLista, decimal codTipoCuenta)
        {
            // Same "nomina-proceso" split and failure cases as
            // CargarParaAsignarEmbargoListaPrevia.
            string codNomina = codNominaProceso.Split('-')[0];
            decimal codProceso = Convert.ToDecimal(codNominaProceso.Split('-')[1]);

            List<object> parametros = new List<object>();

            // Each account type becomes its own parameter inside IN. An empty list becomes IN
            // (''), which keeps the SQL valid and matches only an empty CUENTATIPO.
            string cuentaTipoLista = codCuentaTipoCronogramaLista.Length > 0
                ? string.Join(", ", codCuentaTipoCronogramaLista.Select(x => Motor.CrearParamEF(parametros, x)))
                : "''";

            // Sums the net value per third party and account, for rows of the nomina and process
            // whose third party has TIPO 'O', modality 1 and an allowed account type. The #n
            // markers survive string.Format and are replaced next.
            string sql = string.Format(
            @"
SELECT L.CODNOMINA, #1 CODTIPODOCUMENTO, T.NIT NUMERODOCUMENTO, T.TERCERO NOMBRECOMPLETO, T.CUENTATIPO CODTIPOCUENTA, T.NUMCUENTA NUMEROCUENTA, 
                        T.CODBANCO, T.CODBANCOSUCURSAL, SUM(L.VALOR * (CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) VALOR
FROM LIQUIDACIONBASEPROCESO_TCL LBP 
    INNER JOIN LIQUIDACION_TCL L ON LBP.NUMVINCULACION = L.NUMVINCULACION AND LBP.CODNOMINA = L.CODNOMINA 
    INNER JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
WHERE LBP.CODNOMINA = #2 AND LBP.CODPROCESO = #3
      AND L.CODTERCERO IS NOT NULL AND T.TIPO = 'O' AND T.CODTERCEROMODALIDAD = 1 AND T.CUENTATIPO IN ({0})
GROUP BY L.CODNOMINA, T.NIT, T.TERCERO, T.CUENTATIPO, T.NUMCUENTA, T.CODBANCO, T.CODBANCOSUCURSAL
", cuentaTipoLista);

            // #1 is written into the SQL as a number literal, while #2 and #3 become parameters
            // added after the account-type ones, all in the same parametros list passed to the
            // query.
            string sqlFormateado = sql.Replace("#1", Motor.Sql.Numero(codTipoCuenta))
                .Replace("#2", Motor.CrearParamEF(parametros, codNomina))
                .Replace("#3", Motor.CrearParamEF(parametros, codProceso));

            var lista = _pensionadoContexto.Database.SqlQuery<EvbeLio.FM.Modelo.PagoPensionadoCooperativa_M>(sqlFormateado, parametros.ToArray()).ToList();

            // The whole list is checked before mapping. The first third party missing account
            // type, account number or bank throws, and nothing is returned.
            foreach (var item in lista)
            {
                if (string.IsNullOrWhiteSpace(item.CODTIPOCUENTA) || string.IsNullOrWhiteSpace(item.NUMEROCUENTA) || item.CODBANCO == null)
                {
                    throw new ApplicationException(string.Format("La cooperativa con nit {0} de nombre {1} no tiene los datos completos para ser asignada", item.NUMERODOCUMENTO, item.NOMBRECOMPLETO));
                }
            }

            // Maps each row to a new state A cooperative assignment for codCronograma. The
            // document number is formatted as an integer with no decimals, and a null branch
            // becomes 0.
            var result = lista.Select(x => new FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM()
            {
                CODNOMINA = x.CODNOMINA,
                CODTIPODOCUMENTO = x.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = x.NUMERODOCUMENTO.ToString("#0"),
                NOMBRECOMPLETO = x.NOMBRECOMPLETO,
                CODTIPOCUENTA = x.CODTIPOCUENTA,
                NUMEROCUENTA = x.NUMEROCUENTA,
                CODBANCO = x.CODBANCO.GetValueOrDefault(),
                CODBANCOSUCURSAL = x.CODBANCOSUCURSAL.GetValueOrDefault(),
                VALOR = x.VALOR,
                CODCRONOGRAMA = codCronograma,
                ESTADO = "A",
                FECHAASIGNACION = DateTime.Now,
                FECHAREPORTADO = null,
                RESPUESTA = null
            }).ToList();

            return result;
        }
    }
}
