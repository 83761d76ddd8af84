/*
 * Read-only pair of a short and a long name whose ToString joins them with " - ", so ("01",
 * "Activo") prints "01 - Activo".
 */
namespace EVROLIN.HG.Comun
{
    public class CodDesc
    {
        private string sNombreCorto;
        private string sNombreLargo;

        public CodDesc(string NombreCorto, string NombreLargo)
        {
            sNombreCorto = NombreCorto;
            sNombreLargo = NombreLargo;
        }

        public string NombreCorto
        {
            get
            {
                return sNombreCorto;
            }
        }

        public string NombreLargo
        {
            get
            {
                return sNombreLargo;
            }
        }

        public override string ToString()
        {
            return sNombreCorto + " - " + sNombreLargo;
        }
    }
}
