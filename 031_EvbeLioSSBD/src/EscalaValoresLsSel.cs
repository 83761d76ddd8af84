using System;
using EVROLIN.HG.BD;
using EvbeLio.SS.Modelo;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// EvbeLio.SS.Modelo.EscalaValores: Control para seleccionar el Codigo en base a la Descripcion.
    /// </summary>
    #region Clase: EscalaValoresLsSel
    public class EscalaValoresLsSel : LsSel
    {
        #region Constructores
        /// <summary>
        /// Ties the selector to table EscalaValores_TSS, with code column CodEscalaValores and
        /// description column EscalaValores. The caller's AgregarItemNinguno is applied after the
        /// base constructor has run.
        /// </summary>
        public EscalaValoresLsSel(Motor MotorBD, Boolean AgregarItemNinguno)
            : base(MotorBD, "EscalaValores_TSS", "CodEscalaValores", "EscalaValores", false )
        {
            base.AgregarItemNinguno = AgregarItemNinguno;
        }
        #endregion
    }
    #endregion
}
