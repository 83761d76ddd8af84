/*
 * Returns the TipoSolicitante_MPE_TO and TipoFallo_MPE_TO lists by passing each call straight to a
 * PrestacionFalloBD_TO built from the same Motor the base class receives.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE.TO;
using System.Collections.Generic;
using System.Runtime.Intrinsics.X86;

namespace FendaNo.Proceso.PE.TO
{
    public class PrestacionFalloPrc : BasePrc
    {
        private readonly BD.PE.TO.PrestacionFalloBD_TO _prestacionFalloBD;


        public PrestacionFalloPrc(Motor motor) : base(motor)
        {
            // Created once per instance, so both selection methods share this one database object.
            _prestacionFalloBD = new BD.PE.TO.PrestacionFalloBD_TO(motor);
        }


        public List<TipoSolicitante_MPE_TO> SeleccionarTipoSolicitante()
        {
            return _prestacionFalloBD.SeleccionarTipoSolicitante();

        }

        public List<TipoFallo_MPE_TO> SeleccionarTipoFallo()
        {
            return _prestacionFalloBD.SeleccionarTipoFallo();


        }







    }
}
