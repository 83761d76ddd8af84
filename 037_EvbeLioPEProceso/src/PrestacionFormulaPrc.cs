/*
 * Handles creating, reading, updating and deleting formula records keyed by four codes, passing
 * each request to a PrestacionFormulaBD created in the constructor and released in Dispose. Before
 * Insertar or Actualizar store a record, ValidarFormula runs its FORMULAFUENTE through
 * LiquidacionPrestacionProcesoPrc.InfixToPostfix and writes the resulting string into FORMULA, so
 * a source that fails stops the save with an ApplicationException.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

using EvbeLio.PE.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;

using EvbeLio.PP.Proceso;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Proceso
{
    public class PrestacionFormulaPrc : BasePrc
    {
        PrestacionFormulaBD _prestacionFormulaBD;

        public PrestacionFormulaPrc(Motor motor) : base(motor)
        {
            _prestacionFormulaBD = new PrestacionFormulaBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionFormulaBD.Dispose();
            }
            // The field is cleared even when disposing is false, so any later call on this
            // instance throws a NullReferenceException.
            _prestacionFormulaBD = null;

            base.Dispose(disposing);
        }


        public void CargarFiltro(PrestacionFormulaFiltro_M modelo)
        {
            modelo.FiltroLista = _prestacionFormulaBD.CargarFiltro(modelo);
        }

        public PrestacionFormula_M SeleccionarParaEditar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            PrestacionFormula_MFM prestacionFormula = _prestacionFormulaBD.Seleccionar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
            PrestacionFormula_M modelo = new PrestacionFormula_M() { Modo = "U", PrestacionFormula = prestacionFormula };

            return modelo;
        }

        public void Insertar(PrestacionFormula_M modelo)
        {
            // FORMULA is always rebuilt from FORMULAFUENTE, replacing whatever the caller set; if
            // validation throws, nothing is stored.
            modelo.PrestacionFormula.FORMULA = ValidarFormula(modelo.PrestacionFormula.FORMULAFUENTE);
            _prestacionFormulaBD.Insertar(modelo.PrestacionFormula);
        }

        public void Actualizar(PrestacionFormula_M modelo)
        {
            modelo.PrestacionFormula.FORMULA = ValidarFormula(modelo.PrestacionFormula.FORMULAFUENTE);
            _prestacionFormulaBD.Actualizar(modelo.PrestacionFormula);
        }

        public void Eliminar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            _prestacionFormulaBD.Eliminar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
        }

        public string ValidarFormula(string formulaFuente)
        {
            // A new helper is created per call and disposed when the block exits, including when
            // the exception below is thrown.
            using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
            {
                string formula = string.Empty;
                int valor = liquidacionPrestacionProcesoPrc.InfixToPostfix(formulaFuente, ref formula);
                string mensajeError = liquidacionPrestacionProcesoPrc.m_sErrMsg;

                // Any positive return counts as failure and carries the helper's m_sErrMsg; zero
                // or negative returns the string written into formula.
                if (valor > 0)
                    throw new ApplicationException(mensajeError);
                else
                    return formula;
            }
        }
    }
}
