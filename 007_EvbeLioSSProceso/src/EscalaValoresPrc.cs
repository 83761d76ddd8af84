/*
 * Passes the scale-value filter to EscalaValoresBD on the base class engine and returns the
 * command that the data layer builds.
 */
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.SS.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.SS.Proceso
{
    public class EscalaValoresPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Constructor
        public EscalaValoresPrc(Motor MotorPrc)
            : base(MotorPrc) { }
        #endregion

        #region O Cargar Filtro Escala Valores
        public IDbCommand CargarFiltro(object EscalaValores, object CodMaestroEscala)
        {
            // Each call builds its own data-layer object. The scale value and the master scale
            // code go through unchanged.
            EscalaValoresBD oEscalaValoresBD = new EscalaValoresBD(this.Motor);
            return oEscalaValoresBD.CargarFiltro(EscalaValores, CodMaestroEscala);
        }
        #endregion
    }
}
