/*
 * Holds details tied to a CODPRESTACIONECONOMICA: CODTIPOVIVIENDA, MATRICULAINMOBILIARIA, the
 * owner's document and name, and VALOR. The four ES… conditions are strings rather than bools, and
 * NUMDOCUMENTO is a decimal, unlike the string document numbers in the employee records.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class InformacionVivienda_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPOVIVIENDA { get; set; }
        public string MATRICULAINMOBILIARIA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal NUMDOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string ESRESGUARDO { get; set; }
        public string ESLIBREEMBARGO { get; set; }
        public string ESVIVIENDAFAMILIAR { get; set; }
        public string ESPATRIMONIOFAMILIAR { get; set; }
        public decimal VALOR { get; set; }

        public InformacionVivienda_MPE_TO()
        {
        }
    }
}
