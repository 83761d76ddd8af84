/*
 * Bundles an Auxilio_MPE, a PrestacionInfo_MPE and a TipoPrestacionAuxilio_MPE so they can be
 * passed around as one value.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioDatosGenerales_M_TO
    {
        public Auxilio_MPE Auxilio { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public TipoPrestacionAuxilio_MPE TipoPrestacionAuxilio { get; set; }
    }
}
