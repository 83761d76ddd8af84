/*
 * Manages formula records keyed by three decimal codes and a factor code. Insertar and Actualizar
 * first run the entity's FORMULAFUENTE through ValidarFormula, write the converted text into
 * FORMULA on that same entity, and only then save it. ValidarFormula relies on InfixToPostfix in
 * LiquidacionPrestacionProcesoPrc, so a formula that fails conversion raises an exception and is
 * never saved.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Modelo.PE;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class PrestacionFormulaPrc : BasePrc
    {
        PrestacionFormulaBD _prestacionFormulaBD;
        /// <summary>
        /// Kept for the life of this instance; ValidarFormula reads its m_sErrMsg after each
        /// conversion, so the message belongs to the most recent call.
        /// </summary>
        LiquidacionPrestacionProcesoPrc _liquidacionPrestacionProcesoPrc;
        public PrestacionFormulaPrc(Motor motor) : base(motor)
        {
            _prestacionFormulaBD = new PrestacionFormulaBD(motor);
            _liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(motor);
        }

        public async Task CargarFiltro(PrestacionFormulaFiltro_M modelo)
        {
            modelo.FiltroLista = await _prestacionFormulaBD.CargarFiltro(modelo);
        }

        public PrestacionFormula_M SeleccionarParaEditar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            var prestacionFormula = _prestacionFormulaBD.Seleccionar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
            // The stored entity goes into the edit model whole instead of being copied field by
            // field.
            PrestacionFormula_M modelo = new PrestacionFormula_M
            {
                Modo = "U",
                PrestacionFormula = prestacionFormula
            };
            return modelo;
        }

        public void Insertar(PrestacionFormula_M modelo)
        {
            // If validation throws, the method exits before the data call, and FORMULA keeps its
            // earlier value.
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

        /// <summary>
        /// A return code of zero or less counts as valid and gives back the text written through
        /// the ref argument; a code of 1, for example, raises ApplicationException carrying the
        /// converter's message.
        /// </summary>
        public string ValidarFormula(string formulaFuente)
        {
            string sFormula = string.Empty;
            int iReturn = _liquidacionPrestacionProcesoPrc.InfixToPostfix(formulaFuente, ref sFormula);
            string errorMessage = _liquidacionPrestacionProcesoPrc.m_sErrMsg;
            bool esValido = iReturn <= 0;
            if (!esValido)
                throw new ApplicationException(errorMessage);
            return sFormula;
        }


    }
}
