/*
 * Display row for an establishment pairing codes with names for dependency, type, zone and shift,
 * plus member count. CODESTABLECIMIENTOPADRE is decimal here but a string in
 * EstablecimientoEducativo_MEO.
 */
namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoEducativo_MUEO
    {
        public string CODDEPENDENCIA { get; set; }

        public string DEPENDENCIA { get; set; }

        public string CODTIPO { get; set; }

        public string TIPO { get; set; }

        public string CODZONA { get; set; }

        public string ZONA { get; set; }

        public decimal CODJORNADAEDUCATIVA { get; set; }

        public string JORNADA { get; set; }

        public decimal NUMEROINTEGRANTES { get; set; }

        public decimal CODESTABLECIMIENTOPADRE { get; set; }
    }
}
