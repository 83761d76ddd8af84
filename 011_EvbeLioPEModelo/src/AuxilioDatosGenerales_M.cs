/*
 * Bundles three related records into one object so they can be passed together; it has no logic,
 * and each reference is null until assigned.
 */
using FendaNo.Modelo.PE;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioDatosGenerales_M
    {
        public Auxilio_MPE Auxilio { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public TipoPrestacionAuxilio_MPE TipoPrestacionAuxilio { get; set; }
    }
}
