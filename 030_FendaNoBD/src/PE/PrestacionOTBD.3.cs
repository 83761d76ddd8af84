/*
 * Reads and updates the records of one prestación through the shared _contexto: document validity
 * flags, document criteria per phase, beneficiaries, liquidation headers and details, cuota parte
 * funds, the fallo record, the assigned process user and the cesantía catalogs. Most reads filter
 * by codPrestacion and return null or an empty list when nothing matches. Write methods call
 * SaveChanges right after changing one entity, so each change is committed on its own. Some reads
 * use Oracle raw SQL with a bound :CODPRESTACION parameter instead of LINQ.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // Finds the document row by the pair (prestación, document type) and writes the new
            // ESVALIDO flag. The entity is tracked, so SaveChanges persists only this change.
            var entidad = _contexto.PrestacionDocOT_MPE
                    .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                        && x.CODTIPODOCUMENTOPRE == codTipoDocumento);

            entidad.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        public async Task<List<PrestacionOTBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            // The inner join with AFILIACION_TIPOBENEFICIARIO drops any beneficiary whose
            // TIPOPARENTESCO has no matching TIPO_BENEFICIARIO, as well as those where it is null.
            // The whole query, projection included, runs as one SQL statement.
            var listaBeneficiarios = await (from beneficiario in _contexto.PrestacionOTBeneficiario_MPE
                                            join parentesco in _contexto.AFILIACION_TIPOBENEFICIARIO
                                            on beneficiario.TIPOPARENTESCO equals parentesco.TIPO_BENEFICIARIO
                                            where beneficiario.CODPRESTACION == codPrestacion
                                            && beneficiario.TIPOPARENTESCO != null
                                            select new PrestacionOTBeneficiario_L()
                                            {
                                                CodBeneficiario = beneficiario.CODBENEFICIARIO,
                                                CodPrestacion = beneficiario.CODPRESTACION,
                                                TipoParentesco = beneficiario.TIPOPARENTESCO,
                                                DescripcionParentesco = parentesco.DESCRIPCION,
                                                NumeroDocumento = beneficiario.NUMERODOCUMENTO,
                                                CodTipoDocumento = beneficiario.CODTIPODOCUMENTO == null ? null : (decimal)beneficiario.CODTIPODOCUMENTO,
                                                PrimerNombre = beneficiario.PRIMERNOMBRE,
                                                SegundoNombre = beneficiario.SEGUNDONOMBRE,
                                                PrimerApellido = beneficiario.PRIMERAPELLIDO,
                                                SegundoApellido = beneficiario.SEGUNDOAPELLIDO,
                                                FechaNacimiento = beneficiario.FECHANACIMIENTO,
                                                FechaDefuncion = beneficiario.FECHADEFUNCION,
                                                CodPais = beneficiario.CODPAIS == null ? null : (decimal)beneficiario.CODPAIS,
                                                CodDepartamento = beneficiario.CODDEPARTAMENTO == null ? null : (decimal)beneficiario.CODDEPARTAMENTO,
                                                CodMunicipio = beneficiario.CODMUNICIPIO == null ? null : (decimal)beneficiario.CODMUNICIPIO,
                                                CodSexo = beneficiario.CODSEXO,
                                                CodDiscapacitado = beneficiario.CODDISCAPACITADO,
                                                TipoBeneficiario = beneficiario.CODTIPOBENEFICIARIO,
                                                TipoBeneficiarioDescripcion = beneficiario.NOMBRETIPOBENEFICIARIO,
                                                CodCausaInvalidez = beneficiario.CODCAUSAINVALIDEZ == null ? null : (decimal)beneficiario.CODCAUSAINVALIDEZ,
                                                CausaInvalidez = beneficiario.DESCRIPCIONCAUSAINV,
                                                CodBeneficiarioMR = beneficiario.CODBENEFICIARIOMESADAREC == null ? null : (decimal)beneficiario.CODBENEFICIARIOMESADAREC,
                                                FechaBeneficiarioMR = beneficiario.FECHAMESADAREC == null ? null : (DateTime)beneficiario.FECHAMESADAREC
                                            })
                            .ToListAsync();

            return listaBeneficiarios;
        }

        public async Task<PrestacionOTBeneficiario_MPE> CargarBeneficiario(decimal codBeneficiario)
        {
            // Returns the tracked entity, so changes made by the caller can be saved with a later
            // SaveChanges. Returns null when the code does not exist.
            var beneficiario = await _contexto.PrestacionOTBeneficiario_MPE.FirstOrDefaultAsync(x => x.CODBENEFICIARIO == codBeneficiario);

            return beneficiario;
        }

        public bool ExisteDocumentoCriterioOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // Matches on the same four keys that ActualizarDocumentoCriterioOT uses. A caller can
            // therefore choose between updating an existing criterion row and inserting a new one.
            var resultado = _contexto.PresDocOTCriterio_MPE
                .Any(x => x.CODPRESTACION == codPrestacion
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && x.CODCRITERIODOCUMENTO == codCriterio
                    && x.FASE == fase);

            return resultado;
        }

        public void ActualizarDocumentoCriterioOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // Only CUMPLE changes; the four key columns that locate the row stay as they were.
            var entidad = _contexto.PresDocOTCriterio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && x.CODCRITERIODOCUMENTO == codCriterio
                    && x.FASE == fase);

            entidad.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        public void InsertarDocumentoCriterioOT(PresDocOTCriterio_MPE modelo)
        {
            // The model must carry all four key values, since ExisteDocumentoCriterioOT and
            // ActualizarDocumentoCriterioOT look the row up by them.
            _contexto.PresDocOTCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        // Liquidación
        public async Task<PrestacionLiquidacion_MPE> SeleccionarLiquidacionItemActual(decimal codPrestacion)
        {

            // The current liquidation is the row with the highest ITEM for the prestación. For
            // example, with ITEM 1, 2 and 3 it returns ITEM 3, and null when there are none.
            var itemActual = await _contexto.PrestacionLiquidacion_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.ITEM).FirstOrDefaultAsync();

            return itemActual;
        }
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetActual(decimal codPrestacion, List<string> codFactorLista)
        {
            // Takes two queries: first the current header, then its details.
            var liquidacionActual = await SeleccionarLiquidacionItemActual(codPrestacion);
            // Without a header there is no ITEM to filter by, so an empty list is returned instead
            // of null.
            if (liquidacionActual == null)
                return new List<PrestacionLiquidacionDet_MPE>();
            decimal? itemActual = liquidacionActual.ITEM;
            // codFactorLista.Contains becomes an SQL IN filter. If the list is empty, no detail
            // rows match.
            var itemDetActual = await _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.ITEM == itemActual && codFactorLista.Contains(x.CODFACTOR)).OrderBy(x => x.ITEM).ToListAsync();

            return itemDetActual;
        }

        // UltimoConsecutivoLiquidacion: merged with PrestacionOTBD.13.cs, whose copy (PreLiquidacion_H_MPE.CONSECUTIVO) its callers need

        public async Task<PreLiquidacion_H_MPE> SeleccionarLiquidacionItemAnterior(decimal codPrestacion)
        {

            // The previous liquidation is taken from the history table PreLiquidacion_H_MPE, again
            // by its highest ITEM.
            var itemActual = await _contexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.ITEM).FirstOrDefaultAsync();

            return itemActual;
        }
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetAnterior(decimal codPrestacion, List<string> codFactorLista)
        {
            var liquidacionAnterior = await SeleccionarLiquidacionItemAnterior(codPrestacion);
            if (liquidacionAnterior == null)
                return new List<PrestacionLiquidacionDet_MPE>();
            decimal? itemActual = liquidacionAnterior.ITEM;
            // The ITEM found in the history table is looked up in PrestacionLiquidacionDet_MPE,
            // the same detail table SeleccionarLiquidacionDetActual reads, with the same factor
            // filter.
            var itemDetActual = await _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.ITEM == itemActual && codFactorLista.Contains(x.CODFACTOR)).OrderBy(x => x.ITEM).ToListAsync();

            return itemDetActual;
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            // Returns the detail rows of every liquidation item of the prestación, grouped by
            // ascending ITEM, with no factor filter.
            var itemDetActual = await _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.ITEM).ToListAsync();

            return itemDetActual;
        }

        public async Task<PresOTRecurso_MPE> SeleccionarOTRecurso(decimal codRecurso)
        {
            // Returns null when no resource has that code.
            var modelo = await _contexto.PresOTRecurso_MPE.Where(x => x.CODOTRECURSO == codRecurso).FirstOrDefaultAsync();
            return modelo;
        }

        public async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            // The three tables are loaded with one query each and then joined in memory, instead
            // of querying once per fund row.
            string sql = @"SELECT * FROM PRESTACION_2 WHERE CODPRESTACION=:CODPRESTACION";

            var lista =
                await _contexto.CuotasPartes_M.FromSqlRaw(sql, new OracleParameter("CODPRESTACION", codPrestacion))
                .ToListAsync();

            string sql2 = "SELECT * FROM PRESTACION_2_REF WHERE CODPRESTACION=:CODPRESTACION";

            // The reference and payment rows are only read, so they are loaded without change
            // tracking. The main fund rows are still tracked.
            var listaRef = await _contexto.CuotaPartesRef_M.FromSqlRaw(sql2, new OracleParameter("CODPRESTACION", codPrestacion)).AsNoTracking().ToListAsync();

            string sql3 = "SELECT * FROM PRESTACION_2_PAGOS WHERE CODPRESTACION=:CODPRESTACION";

            var listaPagos = await _contexto.CuotaPartesPagos_M.FromSqlRaw(sql3, new OracleParameter("CODPRESTACION", codPrestacion)).AsNoTracking().ToListAsync();

            foreach (var item in lista)
            {
                // A fund's refrendación is the reference row whose ITEM equals the fund's ITEM2.
                // For example, a fund with ITEM2 = 2 gets the reference with ITEM 2, or null if
                // there is none.
                item.Refrendacion = listaRef.Where(x => x.CODPRESTACION == item.CODPRESTACION && x.ITEM == item.ITEM2).FirstOrDefault();

                // Pagos collects every payment with the same ITEM2. It is an empty list, not null,
                // when the fund has no payments.
                item.Pagos = listaPagos.Where(x => x.CODPRESTACION == item.CODPRESTACION && x.ITEM2 == item.ITEM2).ToList();
            }

            return lista;
        }

        public async Task<PrestacionOTFallo_M> SeleccionarOTFallo(decimal codPrestacion)
        {
            string sql = @"SELECT * FROM PRESTACION_5 WHERE CODPRESTACION=:CODPRESTACION";
            // All PRESTACION_5 rows of the prestación are loaded, and the first is then picked in
            // memory. The result is null when there are none.
            var lista =
                await _contexto.PrestacionOTFallo_M.FromSqlRaw(sql, new OracleParameter("CODPRESTACION", codPrestacion))
                .ToListAsync();

            var modelo = lista.FirstOrDefault();

            return modelo;
        }

        public async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            var itemPot = await _contexto.PrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            // Returns null at each step that can fail: no prestación row, no liquidation process
            // code, or no process with that code.
            if (itemPot == null)
                return null;

            if (itemPot.CODPROCESOLIQFOMAG == null)
                return null;

            var usuario = await _contexto.Proceso_MH.FirstOrDefaultAsync(x => x.CODPROCESO == itemPot.CODPROCESOLIQFOMAG);

            return usuario?.USUARIOASIGNADO;
        }

        public ProcesoLiqGalbedex_M SeleccionarProcesoLiqGalbedex(decimal codPrestacion)
        {
            // Unlike SelecionarUsuarioAsignado, this reads the process code from
            // PrestacionOTCes_MPE and runs synchronously. It returns the first joined process, or
            // null when none exists.
            var item = (from pot in _contexto.PrestacionOTCes_MPE
                        join p in _contexto.Proceso_MH on pot.CODPROCESOLIQFOMAG equals p.CODPROCESO
                        where pot.CODPRESTACION == codPrestacion && pot.CODPROCESOLIQFOMAG != null
                        select new ProcesoLiqGalbedex_M()
                        {
                            CodProceso = p.CODPROCESO,
                            Estado = p.ESTADO,
                            EstadoDescripcion = p.ESTADODESCRIPCION
                        }).FirstOrDefault();

            return item;
        }

        public async Task<List<PresOTTipoCes_TPE>> ObtenerListaTipoCesantia()
        {
            // Returns the whole catalog with no filter or ordering.
            return await _contexto.PresOTTipoCes_TPE.ToListAsync();
        }

        public async Task<List<PresOTCesMotivo_TPE>> ObtenerListaMotivoCesantia()
        {
            // Returns every cesantía reason in the catalog, in the order the database returns
            // them.
            return await _contexto.PresOTCesMotivo_TPE.ToListAsync();
        }

    }
}
