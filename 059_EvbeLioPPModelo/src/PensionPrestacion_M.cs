namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Prestación de la pensión consultada (PensionadoConsultaApiResponse_M, PensionadoConsultaPrc).
    /// Sus llamadores no leen ningún miembro.
    /// </summary>
    public class PensionPrestacion_M
    {
    }
}
