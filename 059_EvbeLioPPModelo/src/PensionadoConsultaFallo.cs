namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fallo vinculado a la prestación de un pensionado, respuesta de la consulta
    /// (PensionadoConsultaApiResponse_M, PensionadoConsultaPrc, PensionadoConsultaController).
    /// Sus llamadores no leen ningún miembro.
    /// </summary>
    public class PensionadoConsultaFallo
    {
    }
}
