/*
 * Reads, from the PE context, how many parameters a named function takes.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using System.Linq;

namespace FendaNo.BD.PE
{
    public class LiquidacionPrestacionProcesoBD : BaseBD
    {
        private readonly PEContexto _contexto;
        public LiquidacionPrestacionProcesoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Matches NOMBREFUNCION exactly. It returns -1 when no row exists, so a negative result
        /// means an unknown function, not zero parameters.
        /// </summary>
        public int INumeroParametros(string funcion)
        {
            NumeroParametro_MPE nro = _contexto.NumeroParametro_MPE.Where(n => n.NOMBREFUNCION == funcion).FirstOrDefault();
            if (nro != null) return nro.NUMPARAMETROS; else return -1;
        }
    }
}
