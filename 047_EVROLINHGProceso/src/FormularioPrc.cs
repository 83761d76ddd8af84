/*
 * Stores form formulas through one FormularioBD that is held for the object's lifetime and
 * released in Dispose. Before Insertar or Actualizar writes, a Formula that is not DBNull is
 * converted to postfix only to check its syntax. The result is discarded, and a bad formula throws
 * instead of being saved.
 */
using EVROLIN.HG.BD;
using System;

namespace EVROLIN.HG.Proceso
{
    public class FormularioPrc : BasePrc
    {
        private FormularioBD bdFormulario;

        public FormularioPrc(Motor MotorBD) : base(MotorBD)
        {
            bdFormulario = new FormularioBD(MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdFormulario.Dispose();
            }

            bdFormulario = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the postfix form of Formula. InfixToPostfix returns 0 on success; any other
        /// value is shown as the error position next to the evaluator's message.
        /// </summary>
        private string Posfijo(string Formula)
        {
            string sCadena = "";
            int err;

            MiniEvalPrc m = new MiniEvalPrc();

            err = m.InfixToPostfix(Formula, ref sCadena);
            if (err == 0)
            {
                return sCadena;
            }

            else
            {
                throw (new ApplicationException(m.m_sErrMsg + ". Posicion " + err.ToString()));
            }
        }

        public void Insertar(string CodFormulario, string FormularioTipo, string Param, string Estado, Object Formula, Object Formula2)
        {
            if (Formula != System.DBNull.Value) Posfijo((string)Formula);
            bdFormulario.Insertar(CodFormulario, FormularioTipo, Param, Estado, Formula, Formula2);
        }

        public void Actualizar(string CodFormulario, string FormularioTipo, string Param, string Estado, Object Formula, Object Formula2)
        {
            if (Formula != System.DBNull.Value)
            {
                string Frm = (string)Formula;

                // A formula of 500 characters or more is rejected before parsing; Formula2 is
                // passed through unchecked.
                if (Frm.Length >= 500) throw (new ApplicationException("Formula muy grande. Maximo 500 caracteres"));

                Posfijo(Frm);
            }
            bdFormulario.Actualizar(CodFormulario, FormularioTipo, Param, Estado, Formula, Formula2);
        }

        public void Borrar(string CodFormulario)
        {
            bdFormulario.Borrar(CodFormulario);
        }

        public System.Data.IDbCommand CargarFiltro(string CodFormulario)
        {
            // Uses its own FormularioBD rather than the shared field.
            FormularioBD Datos = new FormularioBD(Motor);
            return Datos.CargarFiltro(CodFormulario);
        }
    }
}
