/*
 * Queries link (vinculación) records, contract-schema variables and collection concepts through
 * Entity Framework for the settlement logic. The link lookups work either by employee code or by
 * document type and number, which they resolve by joining Empleado_MPP on CODEMPLEADO. Each
 * single-record method returns null when no row matches, and the collection lookup returns an
 * empty list. Links and schema variables come from _PEPrestacionContexto, and collection concepts
 * come from _historiaLabConsolidadaContexto.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using EvbeLio.CL.Modelo;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// CLASE PARA CONTROL LA LÓGICA DE NEGOCIO 
    /// </summary>
    public partial class LiquidacionPrestacionProcesoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>Último detalle confirmado (TipoReg 1 o 2, con fecha de inicio) del empleado; null si no tiene</summary>
        public VinculacionDet_MPP SeleccionarUltimaVinculacionDet(decimal codEmpleado)
        {
            // Sorting by FECHAINI descending and taking the first row gives the detail with the
            // latest start date, and the filter runs in the database.
            return _PEPrestacionContexto.VinculacionDet_MPP.Where(vd => vd.CODEMPLEADO == codEmpleado && vd.FECHAINI.HasValue && (vd.TIPOREG == 1 || vd.TIPOREG == 2))
                .OrderByDescending(vd => vd.FECHAINI).FirstOrDefault();
        }

        /// <summary>
        /// Finds the same latest-start detail as the overload above, but by the employee's document
        /// instead of the employee code.
        /// </summary>
        public VinculacionDet_MPP SeleccionarUltimaVinculacionDet(decimal codTipoDocumento, string numDocumento)
        {

            // The rows are sorted ascending and loaded into memory, and the last element is then
            // the latest start date.
            var lista = (from vd in _PEPrestacionContexto.VinculacionDet_MPP
                         join e in _PEPrestacionContexto.Empleado_MPP on vd.CODEMPLEADO equals e.CODEMPLEADO
                         where e.CODTIPODOCUMENTO == codTipoDocumento && e.NUMDOCUMENTO == numDocumento && vd.FECHAINI.HasValue && (vd.TIPOREG == 1 || vd.TIPOREG == 2)
                         select vd).OrderBy(x => x.FECHAINI.Value).ToList();

            return lista?.LastOrDefault();
        }

        /// <summary>
        /// Returns the latest confirmed retirement (RETIROCONFIRMADO 'S', with a date) whose
        /// CODCAUSARETIRO is 5, or null, rather than a boolean.
        /// </summary>
        public Vinculacion_MPP EsPensionadoRetiradoXFallecimiento(decimal codTipoDocumento,
                                                                  string numDocumento)
        {
            var lista = (from vd in _PEPrestacionContexto.Vinculacion_MPP
                         join e in _PEPrestacionContexto.Empleado_MPP on vd.CODEMPLEADO equals e.CODEMPLEADO
                         where e.CODTIPODOCUMENTO == codTipoDocumento &&
                               e.NUMDOCUMENTO == numDocumento &&
                               vd.RETIROFECHA.HasValue &&
                               vd.RETIROCONFIRMADO == 'S' &&
                               vd.CODCAUSARETIRO == 5
                         select vd).OrderByDescending(x => x.RETIROFECHA).ToList();

            return lista.FirstOrDefault();
        }

        /// <summary>
        /// Método que devuelve la variable de un esquema de contrato vigente en una fecha de corte.
        /// </summary>
        /// <param name="codVariable"></param>
        /// <param name="codEsquema"></param>
        /// <param name="fechaCorte"></param>
        /// <returns></returns>
        public VariableEsquema_MCL SeleccionarVariableEsquema(string codVariable, decimal codEsquema, DateTime fechaCorte)
        {
            // A row with no CODESQUEMA applies to every schema. Both date bounds are inclusive and
            // an open FECHAFIN means the row is still in force, so for a cut-off date of
            // 2020-06-30 a row running 2020-01-01 to 2020-06-30 matches.
            return _PEPrestacionContexto.VariableEsquema_MCL
                .FirstOrDefault(x => x.CODVARIABLE == codVariable
                                      && (!x.CODESQUEMA.HasValue
                                          || x.CODESQUEMA.Value == codEsquema)
                                      && (x.FECHAINI <= fechaCorte
                                          && (!x.FECHAFIN.HasValue
                                              || x.FECHAFIN.Value >= fechaCorte)));
        }

        /// <summary>
        /// Método que devuelve una lista de los conceptos de una coleccion
        /// </summary>
        /// <param name="codColeccion"></param>
        /// <returns></returns>
        public List<ColeccionConcepto_MCL> SeleccionarColeccionConceptoLista(string codColeccion)
        {
            // Reads from the consolidated labour-history context and returns an empty list when
            // the collection code has no concepts.
            return _historiaLabConsolidadaContexto.ColeccionConcepto_MCL.Where(x => x.CODCOLECCION == codColeccion).ToList();
        }
    }
}
