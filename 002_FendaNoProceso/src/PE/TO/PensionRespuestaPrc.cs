/*
 * Passes a prestacion code straight to PensionRespuestaBD_TO.SeleccionarPensionRespuesta and
 * returns that result unchanged, using the Motor given to the constructor.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Proceso.PE.TO
{
    public class PensionRespuestaPrc : BasePrc
    {
        private readonly PensionRespuestaBD_TO _pensionRespuestaBD;

        public PensionRespuestaPrc(Motor motor) : base(motor)
        {
            this._pensionRespuestaBD = new PensionRespuestaBD_TO(motor);
        }

        public PensionRespuesta_MPE SeleccionarPensionRespuesta(decimal codPrestacion)
        {
            return this._pensionRespuestaBD.SeleccionarPensionRespuesta(codPrestacion);
        }
    }
}
