/*
 * A reduced employee record with name, document and contact fields. Because they are automatic
 * properties, strings start as null and decimals start as 0 until they are set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Empleado_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }

        public Empleado_TO()
        {
        }
    }
}
