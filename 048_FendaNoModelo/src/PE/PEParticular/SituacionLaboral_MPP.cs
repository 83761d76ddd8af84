/*
 * Holds code, text, type and SIGLA for one CODSITUACIONLABORAL, the same code carried by
 * NovVinculacion_MPP and VinculacionDet_MPP.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class SituacionLaboral_MPP
    {
        public decimal CODSITUACIONLABORAL { get; set; }

        public string SITUACIONLABORAL { get; set; }

        public decimal TIPOSITUACIONLABORAL { get; set; }

        public string SIGLA { get; set; }
    }
}
