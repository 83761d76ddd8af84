using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Modelo de la pantalla de edición del representante de un pensionado (PensionadoRepresentantePrc).
    /// </summary>
    public class PensionadoRepresentante_M
    {
        public PensionadoRepresentante_MPP PensionadoRepresentante { get; set; } = new PensionadoRepresentante_MPP();
    }
}
