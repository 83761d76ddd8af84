/*
 * Builds the embargo payment records for a pension schedule from the previous per-novelty payment
 * rows. It reads the matching embargo claimants from the FM engine, then pairs them with the rows
 * in memory. It stops on the first claimant with incomplete payment data. Otherwise it sums the
 * values into one record per payroll, claimant document and account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.FM.BD.Contexto;

namespace EvbeLio.FM.BD
{
    public partial class CronogramaPensionadoBD
    {
        /// <summary>
        /// Pagos a los demandantes de los embargos de la nómina de pensionados (FM AsignacionPagoPensionadoEmbargoPrc):
        /// cada novedad periódica de la lista previa (CargarParaAsignarEmbargoListaPrevia) se busca en el motor FM dado como
        /// novedad de embargo (NOVPERIODICA_TFM con CODORIGEN 2, DETORIGEN = EMBARGO_TFM.CODEMBARGO) cuya cuenta del
        /// demandante sea de un tipo del cronograma; los valores se suman por nómina, documento y cuenta del demandante
        /// (la llave de PAGOPENSIONADOEMBARGO_TFM). Un demandante sin documento, cuenta o banco detiene la carga, como las
        /// cooperativas en CargarParaAsignarCooperativaLista.
        /// </summary>
        public List<FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM> CargarParaAsignarEmbargoLista(List<EvbeLio.FM.Modelo.PagoPensionadoEmbargoPrevio_M> listaPrevia, decimal codCronograma, string[] codCuentaTipoCronogramaLista, EVROLIN.HG.BD.Motor motorFM)
        {
            // A null or empty list returns an empty result without opening a context on the
            // engine.
            if (listaPrevia == null || !listaPrevia.Any())
                return new List<FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM>();

            // Distinct only shortens the list sent to the query. Duplicate CODNOVPERIODICA rows in
            // listaPrevia are still each paired in the join further down.
            List<decimal> codNovPeriodicaLista = listaPrevia.Select(x => x.CODNOVPERIODICA).Distinct().ToList();
            List<string> cuentaTipoLista = codCuentaTipoCronogramaLista.ToList();

            using (FMContexto contexto = new FMContexto(motorFM))
            {
                // ToList brings the embargo rows into memory, so the join with listaPrevia below
                // runs in memory and not in the database. The cast to decimal? lets the nullable
                // DETORIGEN be compared with CODEMBARGO, so rows with a null DETORIGEN never
                // match.
                var embargos = (from np in contexto.NovPeriodica_MFM
                                join e in contexto.Embargo_MFM on np.DETORIGEN equals (decimal?)e.CODEMBARGO
                                where np.CODORIGEN == 2
                                && codNovPeriodicaLista.Contains(np.CODNOVPERIODICA)
                                && cuentaTipoLista.Contains(e.TIPOCUENTA)
                                select new
                                {
                                    np.CODNOVPERIODICA,
                                    e.DEMANDANTETIPO,
                                    e.NUMDOCDEMANDANTE,
                                    e.NOMBRESDEMANDANTE,
                                    e.APELLIDOSDEMANDANTE,
                                    e.TIPOCUENTA,
                                    e.NUMEROCUENTA,
                                    e.CODBANCO
                                }).ToList();

                // This is an inner join, so a previous row whose novelty has no qualifying embargo
                // is left out. A novelty that matches two embargoes gives two pairs.
                var pagos = from p in listaPrevia
                            join e in embargos on p.CODNOVPERIODICA equals e.CODNOVPERIODICA
                            select new { p, e };

                foreach (var item in pagos)
                {
                    // This check must run before the grouping, because the grouping key reads
                    // DEMANDANTETIPO.Value.
                    if (item.e.DEMANDANTETIPO == null || string.IsNullOrWhiteSpace(item.e.NUMDOCDEMANDANTE) || string.IsNullOrWhiteSpace(item.e.TIPOCUENTA)
                        || string.IsNullOrWhiteSpace(item.e.NUMEROCUENTA) || item.e.CODBANCO == null)
                    {
                        // The first incomplete claimant aborts the whole load, and no records are
                        // returned.
                        throw new ApplicationException(string.Format("El demandante con documento {0} de nombre {1} {2} no tiene los datos completos para ser asignado", item.e.NUMDOCDEMANDANTE, item.e.NOMBRESDEMANDANTE, item.e.APELLIDOSDEMANDANTE));
                    }
                }

                // For example, two rows of payroll "01" with values 100 and 250 for the same
                // claimant document and account give one record with VALOR 350. The name and bank
                // come from the group's first pair, and the branch is always 0.
                return pagos.GroupBy(x => new { x.p.CODNOMINA, CODTIPODOCUMENTO = x.e.DEMANDANTETIPO.Value, x.e.NUMDOCDEMANDANTE, x.e.TIPOCUENTA, x.e.NUMEROCUENTA })
                    .Select(g => new FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM()
                    {
                        CODNOMINA = g.Key.CODNOMINA,
                        CODTIPODOCUMENTO = g.Key.CODTIPODOCUMENTO,
                        NUMERODOCUMENTO = g.Key.NUMDOCDEMANDANTE,
                        NOMBRECOMPLETO = (g.First().e.NOMBRESDEMANDANTE + " " + g.First().e.APELLIDOSDEMANDANTE).Trim(),
                        CODTIPOCUENTA = g.Key.TIPOCUENTA,
                        NUMEROCUENTA = g.Key.NUMEROCUENTA,
                        CODBANCO = g.First().e.CODBANCO.GetValueOrDefault(),
                        CODBANCOSUCURSAL = 0,
                        VALOR = g.Sum(x => x.p.VALOR),
                        CODCRONOGRAMA = codCronograma,
                        ESTADO = "A",
                        FECHAASIGNACION = DateTime.Now,
                        FECHAREPORTADO = null,
                        RESPUESTA = null
                    }).ToList();
            }
        }
    }
}
