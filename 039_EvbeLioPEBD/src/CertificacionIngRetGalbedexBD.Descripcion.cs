using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// BD Certificación de archivo IR-Galbedex
    /// </summary>
    public partial class CertificacionIngRetGalbedexBD : BaseBD
    {
    }
}
