/*
 * A decimal code with NOMBRE and CONSULTA strings; no logic.
 */
namespace EvbeLio.FM.Modelo
{
    public class GestorConsulta_MFM
    {
        public decimal CODGESTORCONSULTA { get; set; }
        public string NOMBRE { get; set; }
        public string CONSULTA { get; set; }
    }
}
