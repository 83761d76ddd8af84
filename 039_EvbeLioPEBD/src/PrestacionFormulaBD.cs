/*
 * Reads and maintains the formula rows of PRESTACIONFORMULA_TFM through raw SQL on a
 * PEPrestacionContexto that the constructor creates and Dispose releases. Each statement is built
 * as text, and each value goes through Motor.CrearParamEF into a parameter list that is executed
 * together with that text. Seleccionar, Actualizar and Eliminar share the four-column key
 * condition built by LlaveFormula. CargarFiltro adds optional filters in SQL, then joins the rows
 * in memory with lookup tables to attach display names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Fórmulas de liquidación por tipo de prestación, trámite y factor (PRESTACIONFORMULA_TFM); los nombres de los
    /// tipos y factores vienen de las tablas de PE.
    /// </summary>
    public class PrestacionFormulaBD : BaseBD
    {
        /// <summary>
        /// Owned by this instance and built from the same Motor as the base class; after Dispose it
        /// is null.
        /// </summary>
        private PEPrestacionContexto _contexto;

        /// <summary>
        /// Column list shared by CargarFiltro and Seleccionar; SqlQuery maps these column names
        /// onto the properties of PrestacionFormula_MFM, so they must keep matching.
        /// </summary>
        private const string SeleccionFormula = @"SELECT CODTIPOPRESTACIONLIQ, CODTIPOPRESTACION, CODTIPOTRAMITE, CODFACTOR, FORMULAFUENTE, FORMULA, PRIORIDAD, OBSERVACIONES
                FROM PRESTACIONFORMULA_TFM";

        public PrestacionFormulaBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null-conditional call lets a second Dispose pass harmlessly after the field
                // has been set to null.
                _contexto?.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fórmulas que cumplen el filtro (los criterios vacíos no filtran), con los nombres del tipo de liquidación, del
        /// tipo de prestación (pensión si la liquidación es 1, auxilio si es 2, si no otros trámites), del trámite (99: trámite normal) y del factor.
        /// </summary>
        public List<PrestacionFormulaItem_M> CargarFiltro(PrestacionFormulaFiltro_M modelo)
        {
            List<object> parametros = new List<object>();
            // "WHERE 1 = 1" lets every optional filter append " AND ..." without checking whether
            // it is the first condition. With no criteria set, all rows come back.
            string consulta = SeleccionFormula + " WHERE 1 = 1";
            if (modelo.CodTipoPrestacionLiq.HasValue)
                consulta += " AND CODTIPOPRESTACIONLIQ = " + Motor.CrearParamEF(parametros, modelo.CodTipoPrestacionLiq.Value);
            if (modelo.CodTipoPrestacion.HasValue)
                consulta += " AND CODTIPOPRESTACION = " + Motor.CrearParamEF(parametros, modelo.CodTipoPrestacion.Value);
            if (modelo.CodTipoTramite.HasValue)
                consulta += " AND CODTIPOTRAMITE = " + Motor.CrearParamEF(parametros, modelo.CodTipoTramite.Value);
            // The factor is a string, so both null and "" mean no filter here, unlike the nullable
            // numeric criteria above.
            if (!string.IsNullOrEmpty(modelo.CodFactor))
                consulta += " AND CODFACTOR = " + Motor.CrearParamEF(parametros, modelo.CodFactor);
            // The only filtered SQL query runs here; everything after it works on lists in memory.
            var formulaLista = _contexto.Database.SqlQuery<PrestacionFormula_MFM>(consulta, parametros.ToArray()).ToList();

            // Each lookup table is loaded whole, once per call, and then searched in memory for
            // every formula row.
            var factorLista = _contexto.PrestacionFactor_MPE.ToList();
            var tipoLiqLista = _contexto.TipoPrestacionLiq_MPE.ToList();
            var tipoPensionLista = _contexto.TipoPension_MPE.ToList();
            var tipoAuxilioLista = _contexto.TipoPrestacionAuxilio_MPE.ToList();
            var tipoOTLista = _contexto.TipoPrestacionOT_MPE.ToList();
            var tramiteOTLista = _contexto.TipoTramiteOT_MPE.ToList();

            // These are inner joins, so a formula whose factor or liquidation type has no row in
            // its lookup table is left out of the result.
            return (from pf in formulaLista
                    join f in factorLista on pf.CODFACTOR equals f.CODFACTOR
                    join tpl in tipoLiqLista on pf.CODTIPOPRESTACIONLIQ equals tpl.CODTIPOPRESTACIONLIQ
                    select new PrestacionFormulaItem_M
                    {
                        // The prestación name comes from a different table depending on the
                        // liquidation type. For example, type 1 searches TipoPension by
                        // CODTIPOPENSION, and type 3 falls to the OT types. Any missing match
                        // leaves the name null through ?., and trámite 99 gets fixed text without
                        // any lookup.
                        CodTipoPrestacionLiq = tpl.CODTIPOPRESTACIONLIQ,
                        TipoPrestacionLiq = tpl.TIPOPRESTACIONLIQ,
                        CodTipoPrestacion = pf.CODTIPOPRESTACION,
                        TipoPrestacion = tpl.CODTIPOPRESTACIONLIQ == 1 ? tipoPensionLista.FirstOrDefault(x => x.CODTIPOPENSION == pf.CODTIPOPRESTACION)?.TIPOPENSION
                            : tpl.CODTIPOPRESTACIONLIQ == 2 ? tipoAuxilioLista.FirstOrDefault(x => x.CODTIPOPRESTACION == pf.CODTIPOPRESTACION)?.TIPOPRESTACION
                            : tipoOTLista.FirstOrDefault(x => x.CODTIPOPRESTACION == pf.CODTIPOPRESTACION)?.TIPOPRESTACION,
                        CodTipoTramite = pf.CODTIPOTRAMITE,
                        TipoTramite = pf.CODTIPOTRAMITE == 99 ? "Tramite Normal" : tramiteOTLista.FirstOrDefault(x => x.CODTIPOTRAMITE == pf.CODTIPOTRAMITE)?.TIPOTRAMITE,
                        CodFactor = pf.CODFACTOR,
                        Factor = f.FACTOR,
                    }).ToList();
        }

        /// <summary>
        /// Null si ninguna fórmula tiene las cuatro partes de la llave.
        /// </summary>
        public PrestacionFormula_MFM Seleccionar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            List<object> parametros = new List<object>();
            // The key condition is appended straight after the FROM clause of SeleccionFormula,
            // and it adds its four parameters to this same list.
            string consulta = SeleccionFormula + LlaveFormula(parametros, codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
            return _contexto.Database.SqlQuery<PrestacionFormula_MFM>(consulta, parametros.ToArray()).FirstOrDefault();
        }

        public void Insertar(PrestacionFormula_MFM modelo)
        {
            List<object> parametros = new List<object>();
            // The CrearParamEF calls run in column order. A null OBSERVACIONES is sent as
            // DBNull.Value so the parameter carries SQL NULL; the cast to object lets ?? combine
            // string and DBNull.
            string consulta = @"INSERT INTO PRESTACIONFORMULA_TFM (CODTIPOPRESTACIONLIQ, CODTIPOPRESTACION, CODTIPOTRAMITE, CODFACTOR, FORMULAFUENTE, FORMULA, PRIORIDAD, OBSERVACIONES)
                VALUES (" + Motor.CrearParamEF(parametros, modelo.CODTIPOPRESTACIONLIQ)
                + ", " + Motor.CrearParamEF(parametros, modelo.CODTIPOPRESTACION)
                + ", " + Motor.CrearParamEF(parametros, modelo.CODTIPOTRAMITE)
                + ", " + Motor.CrearParamEF(parametros, modelo.CODFACTOR)
                + ", " + Motor.CrearParamEF(parametros, modelo.FORMULAFUENTE)
                + ", " + Motor.CrearParamEF(parametros, modelo.FORMULA)
                + ", " + Motor.CrearParamEF(parametros, modelo.PRIORIDAD)
                + ", " + Motor.CrearParamEF(parametros, (object)modelo.OBSERVACIONES ?? DBNull.Value) + ")";
            // Runs at once on the database, outside any change tracking; the affected-row count is
            // not used.
            _contexto.Database.ExecuteSqlCommand(consulta, parametros.ToArray());
        }

        /// <summary>
        /// Solo copia la fórmula, su fuente, la prioridad y las observaciones; la llave queda como está.
        /// </summary>
        public void Actualizar(PrestacionFormula_MFM modelo)
        {
            List<object> parametros = new List<object>();
            // The key is taken from the model itself. If it matches no row, nothing changes and no
            // error is raised, because the returned count is ignored.
            string consulta = @"UPDATE PRESTACIONFORMULA_TFM SET FORMULAFUENTE = " + Motor.CrearParamEF(parametros, modelo.FORMULAFUENTE)
                + ", FORMULA = " + Motor.CrearParamEF(parametros, modelo.FORMULA)
                + ", PRIORIDAD = " + Motor.CrearParamEF(parametros, modelo.PRIORIDAD)
                + ", OBSERVACIONES = " + Motor.CrearParamEF(parametros, (object)modelo.OBSERVACIONES ?? DBNull.Value)
                + LlaveFormula(parametros, modelo.CODTIPOPRESTACIONLIQ, modelo.CODTIPOPRESTACION, modelo.CODTIPOTRAMITE, modelo.CODFACTOR);
            _contexto.Database.ExecuteSqlCommand(consulta, parametros.ToArray());
        }

        public void Eliminar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            List<object> parametros = new List<object>();
            // All four key values are required, so only the rows matching the whole key are
            // deleted.
            string consulta = "DELETE FROM PRESTACIONFORMULA_TFM" + LlaveFormula(parametros, codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
            _contexto.Database.ExecuteSqlCommand(consulta, parametros.ToArray());
        }

        private string LlaveFormula(List<object> parametros, decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            // Starts with a space so it can follow a table name or a SET list directly. It appends
            // four parameters to the caller's list, so the text and that list must be executed
            // together.
            return " WHERE CODTIPOPRESTACIONLIQ = " + Motor.CrearParamEF(parametros, codTipoPrestacionLiq)
                + " AND CODTIPOPRESTACION = " + Motor.CrearParamEF(parametros, codTipoPrestacion)
                + " AND CODTIPOTRAMITE = " + Motor.CrearParamEF(parametros, codTipoTramite)
                + " AND CODFACTOR = " + Motor.CrearParamEF(parametros, codFactor);
        }
    }
}
