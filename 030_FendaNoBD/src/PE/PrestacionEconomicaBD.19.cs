/*
 * Read-only async queries for economic benefits (prestaciones) and their related records, each
 * built as a LINQ query over the inherited `_contexto` and run with the Entity Framework Core
 * async operators. No method keeps state or writes data, so they can be called in any order.
 * Single-record lookups return null when nothing matches, and list lookups return an empty list.
 */
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Comun;
using Dapper;
using System;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;
namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD: BaseBD
    {
        #region CONSULTAS
        /// <summary>
        /// Each filter list is applied only when it has items, so an empty list means no filter on
        /// that column. For example, tipoPrestacionLista {3} with the other two lists empty returns
        /// type-3 benefits in any state and procedure type. The lists are read through Count, so
        /// pass an empty list rather than null.
        /// </summary>
        public async Task<List<FendaNo.Modelo.PE.PrestacionEconomica_M>> Consultar(decimal codEmpleado, List<decimal> tipoPrestacionLista, List<decimal> estadoLista, List<decimal> tipoTramiteLista)
        {
            // The join pairs the benefit's HOJAVIDA with the employee's CODEMPLEADO, but
            // codEmpleado is then compared to the employee's HOJAVIDA or HOJAVIDAREF, so matches
            // through either field are returned.
            var prestacion = _contexto.PrestacionEconomica_M
                                        .Join(_contexto.Empleado_M,
                                            x => x.HOJAVIDA,
                                            p => p.CODEMPLEADO,
                                            (x, p) => new { Prestacion = x, Empleado = p }
                                        )
                                        .Where(j =>
                                            (j.Empleado.HOJAVIDA == codEmpleado || j.Empleado.HOJAVIDAREF == codEmpleado)
                                            && (tipoPrestacionLista.Count == 0 || tipoPrestacionLista.Contains(j.Prestacion.CODTIPOPRESTACION))
                                            && (estadoLista.Count == 0 || estadoLista.Contains(j.Prestacion.CODESTADO))
                                            && (tipoTramiteLista.Count == 0 || tipoTramiteLista.Contains(j.Prestacion.TIPOTRAMITE))
                                        )
                                        .Select(j => j.Prestacion);
                                        

            // The query is only sent to the database here; the statements above just compose it.
            var lista = await prestacion.ToListAsync();

            return lista;
        }

        public async Task<List<FNA_MCL>> ObtenerAnexos(decimal codTipoDocumento, decimal numeroDocumento)
        {
            // Rows must match both document type and number.
            var anexos = await _contexto.FNA_MCL.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToListAsync();
            return anexos;
        }

        public async Task<PeticionArchivo_M> ObtenerArchivoPeticion(decimal codPeticion)
        {
            var designacion = await _contexto.PeticionArchivo_M.FirstOrDefaultAsync(x => x.CODPETICIONARCHIVO == codPeticion);
            return designacion;
        }

        public async Task<Prestacion_MPE> ObtenerPrestacion(decimal codPrestacion)
        {
            var documento = await _contexto.Prestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return documento;
        }

        public async Task<PrestacionEncabezado_MPE> ObtenerPrestacionEncabezado(decimal codPrestacionEconomica)
        {
            // With no ordering, the row returned when several share the code is not fixed by the
            // query.
            var estado = await _contexto.PrestacionEncabezado_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
            return estado;
        }

        public async Task<IList<ProcesoPrestacionPension_MPE>> ObtenerMovimientosPrestacion(decimal codPrestacion)
        {
            // Returns every movement row for the benefit, or an empty list if there are none.
            var movimientosPrestaciones = await _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
            return movimientosPrestaciones;
        }

        public async Task<List<FNADet_MCL>> ObtenerAnexosFNADet(decimal numeroDocumento)
        {
            // Filters by document number alone, with no document-type condition as in
            // ObtenerAnexos.
            var anexos = await _contexto.FNADet_MCL.Where(x => x.NUMERODOCUMENTO == numeroDocumento).ToListAsync();
            return anexos;
        }

        #endregion

        public async Task<RespuestaPrestacion_MPE> ObtenerRespuestaPrestacion(decimal codPrestacionEconomica)
        {
            // Returns null when the benefit has no response row.
            var respuesta = await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            return respuesta;
        }
        public async Task<ResultadoPrestacion_MPE> ObtenerResultadoPrestacion(decimal codResultadoPrestacion)
        {
            var documento = await _contexto.ResultadoPrestacion_MPE.FirstOrDefaultAsync(x => x.CODRESULTADOPRESTACION == codResultadoPrestacion);
            return documento;
        }

   
    }
}
