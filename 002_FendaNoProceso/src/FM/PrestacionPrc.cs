/*
 * Exposes one read, loading a PrestacionEncabezado_MPE header by its decimal code, by delegating
 * to a FendaNo.BD.FM.PrestacionBD built from the inherited Motor.
 */
using System;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.Modelo.FM;

namespace FendaNo.Proceso.FM
{
    public class PrestacionPrc : BasePrc
    {
        #region Atributos

        private readonly FendaNo.BD.FM.PrestacionBD _prestacionBD;

        #endregion

        #region Constructor

        public PrestacionPrc(Motor motor) : base(motor)
        {
            // Reads the inherited Motor member, which the base constructor has already run by this
            // point.
            _prestacionBD = new FendaNo.BD.FM.PrestacionBD(Motor);
        }

        #endregion

        #region GALBEDEX

        public async Task<PrestacionEncabezado_MPE> SeleccionarPrestacionEncabezadoAsync(decimal codPrestacionEconomica)
        {
            return await _prestacionBD.SeleccionarPrestacionEncabezadoAsync(codPrestacionEconomica);
        }

        #endregion
    }
}
