/*
 * Manages benefit formulas, keyed by factor, benefit type and official type, and stores both the
 * text entered by the user and its converted form. Insertar and Actualizar turn blank optional
 * text into DBNull. They then validate the source through ValidarFormula, which hands the
 * conversion to LiquidacionFactorDetallePrc.InfixToPostfix, and write only when that step reports
 * success. Seleccionar loads one row into the public properties and sets Existe.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    public class FormulaPrestacionPrc : IDisposable
    {
        private Motor motor;
        private ClasesGeneralesPrc prcClasesGenerales;
        private FormulaPrestacionBD bdFormulaPrestacion;

        //Atributos que se usan para validar la existencia de una formula prestación
        public bool Existe { get; set; }

        // Atributos de FormulaPrestacion
        public string CodFactor { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodTipoFuncionario { get; set; }
        public decimal Prioridad { get; set; }
        public string FormulaFuente { get; set; }
        public string Formula { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// Records whether the column was null, because Observaciones is assigned only when it is
        /// not.
        /// </summary>
        public bool IsObservacionesNull { get; set; }
        public decimal CodTipoPromedio { get; set; }
        /// <summary>
        /// Null when the column is null; otherwise it holds the stored discount priority.
        /// </summary>
        public decimal? PrioridadDescuento { get; set; }

        // Constructor de la clase
        public FormulaPrestacionPrc(Motor motor)
        {
            this.motor = motor;
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdFormulaPrestacion = new FormulaPrestacionBD(motor);
        }

        //Métodos
        public void Seleccionar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario)
        {
            bdFormulaPrestacion.Seleccionar(codFactor, codTipoPrestacion, codTipoFuncionario, true);
            //Extrayendo la datasource del objeto bdFormulaPrestacion
            FormulaPrestacionDs.FormulaPrestacion_TPEDataTable dt = (FormulaPrestacionDs.FormulaPrestacion_TPEDataTable)bdFormulaPrestacion.DataSource;

            // Only a single returned row counts as a match.
            if (dt.Rows.Count == 1)
            {
                FormulaPrestacionDs.FormulaPrestacion_TPERow dr = (FormulaPrestacionDs.FormulaPrestacion_TPERow)dt.Rows[0];

                CodFactor = dr.CodFactor;
                CodTipoPrestacion = dr.CodTipoPrestacion;
                CodTipoFuncionario = dr.CodTipoFuncionario;
                Prioridad = dr.Prioridad;
                FormulaFuente = dr.FormulaFuente;
                Formula = dr.Formula;
                IsObservacionesNull = dr.IsObservacionesNull();
                if (!IsObservacionesNull) Observaciones = dr.Observaciones;
                CodTipoPromedio = dr.CodTipoPromedio;
                PrioridadDescuento = dr.IsPrioridadDescuentoNull() ? null : (decimal?)dr.PrioridadDescuento;

                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Each filter becomes DBNull.Value when it is not given. The benefit type is converted
        /// only when Validar.EsNumero accepts it, so "abc" is simply dropped. The official type
        /// goes through decimal.Parse whenever it is not blank, so "abc" there throws a
        /// FormatException.
        /// </summary>
        public IDbCommand CargarFiltro(string codFactor, string codTipoPrestacion, string codTipoFuncionario)
        {
            object pCodFactor = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(codFactor)) pCodFactor = codFactor;

            object pCodTipoPrestacion = DBNull.Value;
            if (Validar.EsNumero(codTipoPrestacion)) pCodTipoPrestacion = Convert.ToDecimal(codTipoPrestacion);

            object pCodTipoFuncionario = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(codTipoFuncionario)) pCodTipoFuncionario = decimal.Parse(codTipoFuncionario);

            return bdFormulaPrestacion.CargarFiltro(pCodFactor, pCodTipoPrestacion, pCodTipoFuncionario);
        }

        public void Insertar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario, decimal prioridad
          , string formulaFuente, string observaciones, decimal codTipoPromedio, string prioridadDescuento)
        {
            // Blank or whitespace-only text is stored as a database null. A non-blank priority
            // goes through Convert.ToDecimal, so "2" becomes 2, and non-numeric text throws before
            // the formula is even checked.
            object pObservaciones = DBNull.Value;
            object pPrioridadDescuento = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(observaciones)) pObservaciones = observaciones;
            if (!string.IsNullOrWhiteSpace(prioridadDescuento)) pPrioridadDescuento = Convert.ToDecimal(prioridadDescuento);

            string formula = string.Empty;
            string errMsg = string.Empty;
            bool esValida = false;
            // The converted formula comes back through the ref argument; when conversion fails,
            // the parser's message is thrown and nothing is written.
            ValidarFormula(formulaFuente, ref formula, ref errMsg, ref esValida);
            if (!esValida)
                throw new ApplicationException(errMsg);

            // Both the source text and its converted form are saved.
            bdFormulaPrestacion.Insertar(codFactor, codTipoPrestacion, codTipoFuncionario, prioridad, formulaFuente, formula
              , pObservaciones, codTipoPromedio, pPrioridadDescuento);
        }

        /// <summary>
        /// Prepares and validates in the same way as Insertar; neither method checks for an
        /// existing row.
        /// </summary>
        public void Actualizar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario, decimal prioridad
          , string formulaFuente, string observaciones, decimal codTipoPromedio, string prioridadDescuento)
        {
            object pObservaciones = DBNull.Value;
            object pPrioridadDescuento = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(observaciones)) pObservaciones = observaciones;
            if (!string.IsNullOrWhiteSpace(prioridadDescuento)) pPrioridadDescuento = Convert.ToDecimal(prioridadDescuento);

            string formula = string.Empty;
            string errMsg = string.Empty;
            bool esValida = false;
            ValidarFormula(formulaFuente, ref formula, ref errMsg, ref esValida);
            if (!esValida)
                throw new ApplicationException(errMsg);

            bdFormulaPrestacion.Actualizar(codFactor, codTipoPrestacion, codTipoFuncionario, prioridad, formulaFuente, formula
              , pObservaciones, codTipoPromedio, pPrioridadDescuento);
        }

        /// <summary>
        /// Creates a new LiquidacionFactorDetallePrc on each call. A return code of zero or below
        /// counts as valid; a positive code is an error whose text comes from m_sErrMsg. formula is
        /// cleared first so the caller's earlier value is not passed in.
        /// </summary>
        public void ValidarFormula(string formulaFuente, ref string formula, ref string mensaje, ref bool esValida)
        {
            formula = string.Empty;
            using (LiquidacionFactorDetallePrc prcLiqFactDet = new LiquidacionFactorDetallePrc(motor))
            {
                var codigoExito = prcLiqFactDet.InfixToPostfix(formulaFuente, ref formula);
                mensaje = prcLiqFactDet.m_sErrMsg;
                esValida = codigoExito <= 0;
            }
        }

        public void Eliminar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario)
        {
            bdFormulaPrestacion.Eliminar(codFactor, codTipoPrestacion, codTipoFuncionario);
        }

        /// <summary>
        /// The data-access object is disposed only when the call comes from Dispose(), but the
        /// reference is cleared in both cases.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdFormulaPrestacion.Dispose();
            }
            bdFormulaPrestacion = null;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
